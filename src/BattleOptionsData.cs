/*
 * Battle rules asset that holds separate hand options for the player and the opponent, a board
 * card limit for each side, and the spacing of the card slots.
 */
using UnityEngine;

[System.Serializable]
public class HandOptions
{
    /// <summary>
    /// When true, drawing goes on until the hand is full instead of stopping after DrawCardCount
    /// cards.
    /// </summary>
    public bool DrawCardsUntilHandIsFull = false;

    public int MaxCardsCount = 1;
    public int InitialDraftCardCount = 1;
    public int DrawCardCount = 1;
    public bool IsVisible = true;
}

public class BattleOptionsData : ScriptableObject
{
    [Header("Hands")]
    public HandOptions HandOptions;
    public HandOptions OpponentHandOptions;

    [Header("Board")]
    public int MaxCardsOnBoard = 5;
    public int OpponentMaxCardsOnBoard = 5;

    public float CardSlotHorizontalSpacing = 1.9f;
    public float HorizontalOffset = 0.15f;
}
