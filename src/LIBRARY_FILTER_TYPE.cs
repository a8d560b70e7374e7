/// <summary>
/// Mana is value 0, the default of any field of this type.
/// </summary>
public enum LIBRARY_FILTER_TYPE
{
	Mana,
	Attack,
	Health
}
