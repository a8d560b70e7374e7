/// <summary>
/// Anything that contributes a line to a card's description.
/// </summary>
public interface ICardDescriptor
{
	string GetDescription(CardDescriptionBuilder.Formatter formatter);
}
