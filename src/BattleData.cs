/*
 * Asset that bundles one battle's settings: the player deck data, the opponent pattern deck and
 * its file path, battle options, both portraits, the board material and each side's info-panel
 * prefab.
 */
using UnityEngine;

public class BattleData : ScriptableObject
{
    public string CardToUnlockName = "card_001";
    public string Name;

    [HideInInspector]
    public DeckCardsData PlayerDeckCardData;

    [HideInInspector]
    public CardPatternDeck OpponentCardPatternDeck;
    public FilePath OpponentCardPatternDeckFilename;

    public BattleOptionsData BattleOptions;

    public Sprite PlayerSprite;
    public Sprite OpponentSprite;

    public Material BoardBackgroundMaterial;

    [Header("Player Infos Prefabs")]
    public GameObject PlayerInfosPrefab;
    public GameObject OpponentInfosPrefab;
}
