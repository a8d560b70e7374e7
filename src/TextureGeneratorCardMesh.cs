/*
 * Base class for the offscreen generator meshes. On initialization it puts the subclass's shader
 * on the shared material and loads the card's portrait and portrait background from Resources
 * under Cards/<name>/. It then passes the card's visible flags to the subclass so it can set its
 * own textures.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public abstract class TextureGeneratorCardMesh : CardMesh
{
	protected abstract void UpdateSpecificTextures(CardMeshVisibleFlags mesh_visible_flags);

	protected abstract Shader GetShader();

	protected override void InitializeInternal()
	{
		BaseCardMesh.sharedMaterial.shader = GetShader();
		string base_path = "Cards/" + ParentCard.CardData.Name + "/";

		string foreground_path = base_path + ParentCard.CardData.Name + "_fg";
		Texture card_portrait = Resources.Load<Texture>(foreground_path);
		// A missing portrait falls back to a default card's foreground, while a missing background
		// is set as null.
		if (card_portrait == null)
		{
			// Fallback when non existing
			card_portrait = Resources.Load<Texture>(@"Cards/Card_0/card_0_fg");
		}

		string background_path = base_path + ParentCard.CardData.Name + "_bg";
		Texture card_background = Resources.Load<Texture>(background_path);

		BaseCardMesh.sharedMaterial.SetTexture("_ToUpdate_PortraitBackground", card_background);
		BaseCardMesh.sharedMaterial.SetTexture("_ToUpdate_Portrait", card_portrait);

		UpdateSpecificTextures(ParentCard.CardMeshVisibleFlag);
	}
}
