/// <summary>
/// Sound effects of the menus, one for each button, slider or unlock event.
/// </summary>
public enum AUDIO_MENU_SOUND_TYPE
{
	Start,
	Selection,
	Cancel,
	Disabled,
	Ok,
	StartNormalBattle,
	StartExpertBatttle,
	DefaultButton,
	GoToDeckBuilder,
	SliderMove,
	CardUnlocked
}
