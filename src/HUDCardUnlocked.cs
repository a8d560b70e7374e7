using UnityEngine;
using UnityEngine.UI;

public class HUDCardUnlocked : MonoBehaviour {

	public Image ImageComponentLink;

	[HideInInspector]
	public string CardToUnlockName = "card_1001";

	/// <summary>
	/// Runs each time the popup is enabled, so CardToUnlockName must be set before activation.
	/// </summary>
	void OnEnable () {
        // Generate Card Texture
        Texture2D generated_texture;
        Sprite generated_sprite;
        CardData card_to_unlock = Resources.Load<CardData>(CardData.GetCardResourceName(CardToUnlockName));
        generated_texture = TextureGenerator.Get.GenerateHandCardTexture(card_to_unlock);
        generated_sprite = Sprite.Create(generated_texture, new Rect(0, 0, generated_texture.width, generated_texture.height), Vector2.zero);
        ImageComponentLink.sprite = generated_sprite;

        // Save unlocked card
        SaveManager.Instance.SaveValue(SaveManager.GetCardStatusKey(CardToUnlockName), 0);
    }

}
