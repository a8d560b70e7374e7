/// <summary>
/// None is value 0, the default of any field of this type.
/// </summary>
public enum EquipmentCardTarget
{
	None,
	Slot,
	Spell,
	BoardCard
}
