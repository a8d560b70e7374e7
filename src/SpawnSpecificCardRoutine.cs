/// <summary>
/// Runs the normal, non-initial draw flow, but takes the card from the deck's SpawnSpecificCard by
/// its data name instead of drawing it.
/// </summary>
public class SpawnSpecificCardRoutine : DrawCardRoutine
{
    private readonly string CardDataName;

    public SpawnSpecificCardRoutine(Deck deck_used, string card_data_name) : base(deck_used, false)
    {
        CardDataName = card_data_name;
    }

    public override Card GetActiveCard()
    {
        return CurrentDeck.SpawnSpecificCard(CardDataName);
    }

    public override string ToString()
    {
        return "SpawnSpecificCardRoutine : " + CurrentDeck.Owner.ToString() + " - " + CurrentDeck.Location.ToString();
    }
}
