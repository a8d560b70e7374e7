/*
 * Tracks a card's current mana cost. InitializeInternal copies the buffed ManaCost into it, and
 * each write notifies OnManaValueChanged and, in play mode, schedules a texture refresh so the
 * ManaText on the generated mesh follows.
 */
using System.Collections.Generic;

public class BoardCardBehaviourMana : CardBehaviour<CardBehaviourManaData, ManaData>
{
    public OnValueChanged OnManaValueChanged = null;

    private int currentMana;

    public int CurrentMana
    {
        get { return currentMana; }
        private set
        {
            bool value_has_changed = true;

            currentMana = value;
            if (OnManaValueChanged != null)
                OnManaValueChanged(currentMana);

            if (value_has_changed && UnityEngine.Application.isPlaying)
            {
                TextureGenerator.Get.GenerateCardTexturesDeferred(ParentCard);
            }
        }
    }

    public override void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
    {
        TMPro.TextMeshPro mana_text = GetTextMesh(card_mesh, "ManaText");
        mana_text.text = CurrentMana.ToString();
    }

    protected override void InitializeInternal()
    {
        CurrentMana = CurrentBehaviorData.ManaCost;
    }

    protected override ManaData GetDataFromBuff(BuffDataBoardCardAttribute buff_data)
    {
        return buff_data.Mana;
    }

    protected override ManaData GetBuffedData(IEnumerable<ManaData> data_table)
    {
        return new ManaData(data_table);
    }

    /// <summary>
    /// Nothing happens here, so a buff refresh after initialization leaves CurrentMana unchanged;
    /// only InitializeInternal copies ManaCost into it.
    /// </summary>
    protected override void PostRefreshBuffedData()
    {
    }
}
