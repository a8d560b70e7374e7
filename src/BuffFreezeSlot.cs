/// <summary>
/// Freezes a board slot while the buff lasts: applying it plays the freeze sound and locks the slot
/// state, and termination unlocks it.
/// </summary>
public class BuffFreezeSlot : BuffSlot<BuffDataSlot>
{
    public override void FillDescriptionHintTable(System.Collections.Generic.List<HintType> hint_table)
    {
        hint_table.Add(HintType.Freeze);
    }

    public override string GetDescription(CardDescriptionBuilder.Formatter formatter)
    {
            return "Freezes any card on this slot.";
    }

    protected override void InitializeOnTargetInternal()
    {
        BattleManager.IngameAudioBankLink.PlaySound(AUDIO_INGAME_SOUND_TYPE.Freeze);
        Slot.LockSlotState( true );
    }

    protected override void TerminateInternal()
    {
        Slot.LockSlotState( false );
    }

    public override EquipmentCardTarget GetTarget()
    {
        return EquipmentCardTarget.Slot;
    }
}
