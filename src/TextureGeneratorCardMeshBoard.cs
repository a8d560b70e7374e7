/*
 * Board-card generator mesh. It sets the fixed frame, mask and taunt textures, then sets a taunt
 * switch to 1 or 0 from the parent card's current defense behaviour.
 */
using UnityEngine;
using System;

public class TextureGeneratorCardMeshBoard : TextureGeneratorCardMesh
{
	public Shader Shader;
	public Texture CardBackground;
	public Texture PortraitMask;
	public Texture BackgroundPortraitMask;
	public Texture CardTaunt;

	protected override void UpdateSpecificTextures(CardMeshVisibleFlags mesh_visible_flags)
	{
		// Equipment flags are rejected; TextureGenerator never renders a board texture for
		// Equipment cards.
		if (mesh_visible_flags == CardMeshVisibleFlags.Equipment)
		{
			throw new InvalidOperationException("A board card can't have equipment visible flags.");
		}

		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_CardBackground", CardBackground);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_BackgroundPortraitMask", BackgroundPortraitMask);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_PortraitMask", PortraitMask);
		BaseCardMesh.sharedMaterial.SetTexture("_Fixed_CardTaunt", CardTaunt);

		// The parent card must be a BoardCard; otherwise the cast gives null and reading Defense
		// throws.
		BoardCard board_card = ParentCard as BoardCard;

		bool hasTaunt = board_card.Defense.CurrentBehaviorData.Taunt;

		BaseCardMesh.sharedMaterial.SetInt("_ToUpdate_TauntSwitch", (hasTaunt ? 1 : 0));
	}

	protected override Shader GetShader()
	{
		return Shader;
	}
}
