/*
 * Reads a fixed-length letter-or-digit code typed on the keyboard while the panel is active, and
 * shows it as spaced characters padded with underscores. When the code reaches CodeLength
 * characters it is checked. A code in CodeTable unlocks the card at the same index of
 * CardToUnlockTable, provided that card's saved status is still -1. The unlock shows the card's
 * generated image and an effect, saves status 0 and hides the panel after three seconds. Any other
 * code plays an error sound and clears the input after a short delay, and enabling the panel
 * resets it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using TMPro;

public class MenuTransmediaPanel : MonoBehaviour
{
    public Image CardImageLink;
    public GameObject PanelLink;
	public GameObject InfoTextLink;
    public GameObject WinFxLink;
    public Button CancelButtonLink;
    public TextMeshProUGUI CodeTextLink;

	/// <summary>
	/// Parallel lists: the code at index i unlocks the card named at index i of CardToUnlockTable.
	/// </summary>
	public List<string> CodeTable = new List<string>();
	public List<string> CardToUnlockTable = new List<string>();

	public int CodeLength = 5;
    private string CodeText;
    private bool CardIsUnlocked;

    private MenuAudioBank MenuAudioBankLink;
    public AUDIO_MENU_SOUND_TYPE CardUnlockedClip;
	public AUDIO_MENU_SOUND_TYPE WrongCodeClip;

    private void Awake()
    {	
        // Requires an object tagged "AudioBank" with a MenuAudioBank component in the scene.
        MenuAudioBankLink = GameObject.FindWithTag("AudioBank").GetComponent<MenuAudioBank>();
    }

    void OnEnable()
    {
        Reset();
    }

    private void Update()
    {
        // Once a card is unlocked, typing is ignored until Reset clears the flag.
        if (!CardIsUnlocked)
        {
            string keyboardInput = Input.inputString;
            foreach (char character in keyboardInput)
            {
                // Backspace removes the last character, and nothing happens when the text is
                // empty.
                if (character == '\b')
                {
                    if(CodeText.Length != 0)
                    {
                        CodeText = CodeText.Substring(0, CodeText.Length - 1);
                        UpdateTextControl();
                    }
                }
                else
                {
                    if(CodeText.Length < CodeLength)
                    {
                        if(char.IsLetterOrDigit(character))
                        {
                            MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.SliderMove);
                            CodeText += character.ToString();
                            UpdateTextControl();
                            if (CodeText.Length >= CodeLength)
                            {
                                // Returning skips any characters still left in this frame's input
                                // after the check.
                                OnCheckCode();
                                return;
                            }
                        }
					}
                }
            }
        }
    }

    public void OnCancel()
    {
		MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.Cancel);
        Disable();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void Reset()
    {
        CancelButtonLink.interactable = true;
        PanelLink.SetActive(true);
		InfoTextLink.SetActive(true);
		WinFxLink.SetActive(false);
        CardImageLink.gameObject.SetActive(false);
        CardIsUnlocked = false;
        CodeText = string.Empty;
        UpdateTextControl();
    }

    private void UpdateTextControl()
    {
        // With CodeLength 5 and CodeText "AB", this builds "A B _ _ _".
        CodeTextLink.text = string.Empty;

        for (int i = 0; i < CodeLength; i++)
        {
            if(i < CodeText.Length)
            {
                CodeTextLink.text += CodeText[i];
            }
            else
            {
                CodeTextLink.text += "_";
            }

            if(i < CodeLength - 1)
            {
                CodeTextLink.text += " ";
            }
        }
    }

    private void OnCheckCode()
    {
        // Cancel stays disabled until Reset runs after a wrong code, or until the panel hides.
        CancelButtonLink.interactable = false;
        // A code whose card is already unlocked is treated like a wrong code.
        if (CodeTable.Contains(CodeText) && IsCardLocked(CardToUnlockTable[CodeTable.IndexOf(CodeText)]))  
		{
			CardIsUnlocked = true;
			InfoTextLink.SetActive(false);
			MenuAudioBankLink.PlaySound(CardUnlockedClip);
            // UnlockCard finds the card again from CodeText, which cannot change because input is
            // blocked meanwhile.
            Invoke("UnlockCard", 0.66f);
        }
		else
		{
			MenuAudioBankLink.PlaySound(WrongCodeClip);
			Invoke("Reset", 0.66f);
		}
    }

    private bool IsCardLocked(string name)
    {
        // A saved value of -1 means locked, and UnlockCard writes 0 to mark the card unlocked.
        return SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey(name)) == -1;
    }

    private void UnlockCard()
    {
        var cardName = CardToUnlockTable[CodeTable.IndexOf(CodeText)];
        MenuAudioBankLink.PlaySound(AUDIO_MENU_SOUND_TYPE.CardUnlocked);

        CardData data = Resources.Load<CardData>(CardData.GetCardResourceName(cardName));
        Texture2D cardTexture = TextureGenerator.Get.GenerateHandCardTexture(data);
        // The sprite spans the whole texture with its pivot at the bottom-left corner.
        CardImageLink.sprite = Sprite.Create(cardTexture, new Rect(0.0f, 0.0f, cardTexture.width, cardTexture.height), Vector2.zero);
        PanelLink.SetActive(false);
        WinFxLink.SetActive(true);
        CardImageLink.gameObject.SetActive(true);
        SaveManager.Instance.SaveValue(SaveManager.GetCardStatusKey(cardName), 0);
        Invoke("Disable", 3.0f);
    }
}
