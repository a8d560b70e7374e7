/*
 * Hand-card generator mesh. It picks shader data by card type, using the Equipment set for
 * Equipment and the minion set for every other type. It then sets the frame textures and fills the
 * name, type and description text from localization. Text keys use the card name cut to eight
 * characters, so "Knight_of_Ash" gives "Knight_o_name" and "Knight_o_desc".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class TextureGeneratorCardMeshHand : TextureGeneratorCardMesh
{
	[Serializable]
	public class ShaderData
	{
		public Shader Shader;
		public Texture CardBackground;
		public Texture CardBackgroundColorOverlayMask;
		public Texture RarityMask;
		public Texture PortraitMask;
	}

	public ShaderData EquipmentShaderData;
	public ShaderData MinionShaderData;
	public ShaderData GuildShaderData;

	public Texture TextureSexNone;

	public Texture[] MinionLevelTextures;

	public Texture GuildFuryCost;

	public float MinionsLevelTextPositionX = -0.513f;
	public float GuildLevelTextPositionX = -0.378f;

	TextMeshPro descriptionText;
	TextMeshPro nameText;
	TextMeshPro TypeText;

	/// <summary>
	/// The three text meshes are found by child name once here; those children must exist before
	/// any texture update assigns their text.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		descriptionText = transform.Find("DescriptionText").GetComponent<TextMeshPro>();
		nameText = transform.Find("NameText").GetComponent<TextMeshPro>();
		TypeText = transform.Find("TypeText").GetComponent<TextMeshPro>();
	}

	protected override void UpdateSpecificTextures(CardMeshVisibleFlags mesh_visible_flags)
	{
		ShaderData shader_data = GetShaderData();

		// The sex slot always gets TextureSexNone, whatever the card's Sex is.
		BaseCardMesh.sharedMaterial.SetTexture("_ToUpdate_Sex", TextureSexNone);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_CardBackground", shader_data.CardBackground);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_BackgroundColorOverlayMask", shader_data.CardBackgroundColorOverlayMask);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_RarityMask", shader_data.RarityMask);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_PortraitMask", shader_data.PortraitMask);

		string name_id = string.Format("{0}_name", GetNonDuplicatedCardName(ParentCard.CardData.Name));
		nameText.text = LocalizationManager.GetLocalizedText(name_id);
		// When the name has no translation (the id comes back, or an empty text), the truncated
		// raw card name is shown in its place.
		if (string.IsNullOrEmpty(nameText.text) || nameText.text == name_id)
		{
			nameText.text = GetNonDuplicatedCardName(ParentCard.CardData.Name);
		}

		// The key is built from the Sex enum's name, and unlike the card name it has no fallback
		// when untranslated.
		TypeText.text = LocalizationManager.GetLocalizedText(string.Format("card_type_{0}", ParentCard.CardData.Sex));

		FillDescription();
	}

	protected override Shader GetShader()
	{
		return GetShaderData().Shader;
	}

	void FillDescription()
	{
		CardDescriptionBuilder description_builder = new CardDescriptionBuilder();

		ParentCard.FillDescriptionBuilder(description_builder);

		// The description is set from the localized desc key alone, with no fallback for a missing
		// translation.
		descriptionText.text = LocalizationManager.GetLocalizedText(string.Format("{0}_desc", GetNonDuplicatedCardName(ParentCard.CardData.Name)));
	}

	ShaderData GetShaderData()
	{
		CARD_TYPE card_type = ParentCard.Type;
		if (card_type == CARD_TYPE.Equipment)
		{
			return EquipmentShaderData;
		}
		return MinionShaderData;
	}

	/// <summary>
	/// Names of eight or more characters are cut to their first eight; shorter ones such as "Ogre"
	/// come back unchanged.
	/// </summary>
	string GetNonDuplicatedCardName(string full_card_name)
	{
		if (full_card_name.Length >= 8)
		{
			return full_card_name.Substring(0, 8);
		}
		else
		{
			return full_card_name;
		}
	}
}
