/// <summary>
/// Which card mesh set to show: board card (0) or equipment (1).
/// </summary>
public enum CardMeshVisibleFlags
{
	BoardCard,
	Equipment
}
