/*
 * Keeps a TextMeshPro label showing a player's current health, coloured red while IsDamaged is
 * true and white otherwise.
 */
using TMPro;
using UnityEngine;

public class BoardLifeText : MonoBehaviour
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
        playerInfos.OnCurrentHealthChanged += OnHealthChanged;
        // Drawing once here makes the label correct before the first health change arrives.
        OnHealthChanged();
    }

    private void OnHealthChanged()
    {
        textMeshPro.text = playerInfos.CurrentHealth.ToString();
        textMeshPro.color = (playerInfos.IsDamaged) ? Color.red : Color.white;
    }
}
