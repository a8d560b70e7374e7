public static class CardLocationExtensions
{
    public static bool InDeck(this CARD_LOCATION location)
    { return location == CARD_LOCATION.Deck; }

    /// <summary>
    /// True from Hand to PlayHand2, the play-hand locations included.
    /// </summary>
    public static bool InHand(this CARD_LOCATION location)
    {
        return location >= CARD_LOCATION.Hand && location <= CARD_LOCATION.PlayHand2;
    }
}
