/*
 * Keeps a TextMeshPro label showing a player's current mana, redrawn on each mana-changed event
 * and once when Initialize subscribes.
 */
using TMPro;
using UnityEngine;

public class BoardManaText : MonoBehaviour
{
    private PlayerInfos playerInfos;
    private TextMeshPro textMeshPro;

    public void Awake()
    {
        textMeshPro = GetComponent<TextMeshPro>();
    }

    public void Initialize(PLAYER_TYPE player_type)
    {
        playerInfos = BattleManager.Get.GetPlayerInfos(player_type);
        playerInfos.OnCurrentManaChanged += OnManaChanged;
        OnManaChanged();
    }

    private void OnManaChanged()
    {
        textMeshPro.text = playerInfos.CurrentMana.ToString();
    }
}
