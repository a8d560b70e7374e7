/// <summary>
/// Saved as an int; None (-1) is what a missing save key reads as.
/// </summary>
public enum MAP_ELEMENT_STATE
{
	None = -1,
	Locked = 0,
	Unlocked = 1,
	Completed = 2,
	FullyCompleted = 3
}
