/*
 * Settings Deck reads; -1 in an invocation limit means no limit.
 */
using System;

[Serializable]
public class DeckOptions
{
    public bool Shuffle;
    public int MaxCardCount = 3;
    public int MaxInvocationPerTurn = -1;
    public int MaxInvocationTotal = -1;
}
