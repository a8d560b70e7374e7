/// <summary>
/// Six panel kinds; Exit is value 0, the default of any field of this type.
/// </summary>
public enum QUESTION_PANEL_TYPE
{
	Exit,
	Save,
	Clear,
	Reload,
	ChangeDeck,
	Warning
}
