using UnityEngine;

/// <summary>
/// A card of the deck-builder library: its data, its picture, how many more copies the deck may
/// take, and its lock state, saved as "{card}_state": -1 (or missing) locked, 0 newly unlocked,
/// 1 unlocked and already handled in the builder.
/// </summary>
public class DeckBuilderCardData
{
	public const int MaxCopyCount = 3;

	public CardData Data;
	public int AvailableCount = MaxCopyCount;

	private Sprite cardSprite;

	public bool ItMustQuickZoom { get; set; }

	public DeckBuilderCardData(CardData card_data)
	{
		Data = card_data;
	}

	/// <summary>
	/// Rendered by the scene's TextureGenerator on first use.
	/// </summary>
	public Sprite CardSprite
	{
		get
		{
			if (cardSprite == null)
			{
				Texture2D card_texture = TextureGenerator.Get.GenerateHandCardTexture(Data);
				cardSprite = Sprite.Create(card_texture, new Rect(0, 0, card_texture.width, card_texture.height), Vector2.zero);
			}

			return cardSprite;
		}
	}

	public void Use()
	{
		AvailableCount--;
	}

	public void CancelUse()
	{
		AvailableCount++;
	}

	public void SetHasBeenClicked()
	{
		if (IsNewlyUnlocked())
		{
			SaveManager.Instance.SaveValue<int>(SaveManager.GetCardStatusKey(Data.name), 1);
		}
	}

	public int GetManaCost()
	{
		return Data.ManaData.Data.ManaCost;
	}

	public bool IsLocked()
	{
		return SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey(Data.name)) == -1;
	}

	public bool IsNewlyUnlocked()
	{
		return SaveManager.Instance.GetSavedInt(SaveManager.GetCardStatusKey(Data.name)) == 0;
	}

	public bool IsUnlocked()
	{
		return !IsLocked();
	}
}
