/*
 * Sets the attached Toggle from the cheat manager's auto-skip flag when it starts.
 */
using SynoNix;
using UnityEngine;
using UnityEngine.UI;

public class HUDAutoSkipToggle : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<Toggle>().isOn = Singleton<CheatManager>.Instance.AutoSkip;
	}
}
