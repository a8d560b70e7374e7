public static class CardSpecificTargetTypeExtensions
{
	/// <summary>
	/// NONE accepts every card and any entry not listed below rejects every card.
	/// </summary>
	public static bool ValidateCard(this CARD_TARGET_TYPE specific_type, Card card)
	{
		switch (specific_type)
		{
			case CARD_TARGET_TYPE.NONE:
				return true;
			default:
				return false;
			case CARD_TARGET_TYPE.Type01:
			case CARD_TARGET_TYPE.Type02:
			case CARD_TARGET_TYPE.Type03:
			case CARD_TARGET_TYPE.Type04:
			case CARD_TARGET_TYPE.Type05:
				// A kind matches when the card's Sex and this enum share the same integer value;
				// only the five typed entries reach this comparison.
				return (int) card.CardData.Sex - 1 == (int) specific_type - 1;
		}
	}
}
