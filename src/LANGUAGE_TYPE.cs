/// <summary>
/// Values are fixed explicitly, so English stays 0 and French 1.
/// </summary>
public enum LANGUAGE_TYPE
{
	English = 0,
	French = 1
}
