/*
 * Renders cards offscreen into textures. For each card it turns on a hand-card generator mesh and,
 * unless the card is Equipment, a board-card mesh, then renders it through a disabled camera into
 * a RenderTexture. The pixels are copied into Texture2Ds cached per card instance and attached to
 * the card as GeneratedTextures. Awake publishes the instance through Get and hides the meshes,
 * camera and light. Cards can be rendered at once or, through a coroutine, at the end of the
 * frame.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextureGenerator : MonoBehaviour
{
	public bool SaveToPNG;
	public RenderTexture RenderTextureHandCard;
	public RenderTexture RenderTextureBoardCard;
	public float CardMeshHandCameraSize = 1.55f;
	public float CardMeshBoardCameraSize = 1.0f;
	public Camera RenderCamera;
	public Light DirectionalLight;

	TextureGeneratorCardMeshHand cardMeshHandInstance;
	TextureGeneratorCardMeshBoard cardMeshBoardInstance;

	Dictionary<string, CardTextures> cardTextureMap = new Dictionary<string, CardTextures>();

	public static TextureGenerator Get
	{
		get;
		private set;
	}

	void Awake()
	{
		Get = this;
		Initialize();
	}

	public void Initialize()
	{
		// With the camera disabled it draws only when RenderCard calls Render, never on its own
		// each frame.
		RenderCamera.enabled = false;

		if (cardMeshHandInstance == null)
		{
			cardMeshHandInstance = transform.Find("CardMeshHandAttach/CardMeshHandGenerator").GetComponent<TextureGeneratorCardMeshHand>();
			cardMeshHandInstance.gameObject.SetActive(false);
		}
		if (cardMeshBoardInstance == null)
		{
			cardMeshBoardInstance = transform.Find("CardMeshBoardAttach/CardMeshBoardGenerator").GetComponent<TextureGeneratorCardMeshBoard>();
			cardMeshBoardInstance.gameObject.SetActive(false);
		}
		DirectionalLight.gameObject.SetActive(false);
	}

	public Texture2D GenerateHandCardTexture(CardData card_data)
	{
		Card card_instance = card_data.InstantiateCard(1);

		GenerateCardTextures(card_instance);
		return card_instance.GeneratedTextures.HandCardTexture;
	}

	public void GenerateCardTextures(Card card, Action<Card> callback = null)
	{
		Render(card, callback);

		// RenderCard already hid the meshes and the light; only in the editor is the light
		// switched back on afterwards.
		if (Application.isEditor)
		{
			cardMeshHandInstance.gameObject.SetActive(false);
			cardMeshBoardInstance.gameObject.SetActive(false);
			DirectionalLight.gameObject.SetActive(true);
		}
	}

	public void GenerateCardTexturesDeferred(Card card)
	{
		StartCoroutine(RenderDeferred(card));
	}

	IEnumerator RenderDeferred(Card card)
	{
		// Waiting for the end of the frame lets the frame's own rendering finish before this
		// offscreen render and pixel read.
		yield return new WaitForEndOfFrame();

		Render(card, null);
	}

	void Render(Card card, Action<Card> callback = null)
	{
		CardTextures card_textures;
		// Because the key includes the instance ID, rendering the same card object again reuses
		// and overwrites its cached textures instead of allocating new ones.
		string card_instanceid = card.CardData.Name + "_" + card.Owner.ToString() + "_" + card.GetInstanceID().ToString();

		if (cardTextureMap.TryGetValue(card_instanceid, out card_textures) == false)
		{
			card_textures = new CardTextures();
			card_textures.BoardCardTexture = new Texture2D(RenderTextureBoardCard.width, RenderTextureBoardCard.height, TextureFormat.ARGB32, false);
			card_textures.HandCardTexture = new Texture2D(RenderTextureHandCard.width, RenderTextureHandCard.height, TextureFormat.ARGB32, false);

			cardTextureMap.Add(card_instanceid, card_textures);
		}

		RenderCard(card, cardMeshHandInstance, RenderTextureHandCard, card_textures.HandCardTexture, CardMeshHandCameraSize, true);

		// Equipment cards get only a hand texture; their BoardCardTexture is allocated but never
		// rendered into.
		if (card.Type != CARD_TYPE.Equipment)
		{
			RenderCard(card, cardMeshBoardInstance, RenderTextureBoardCard, card_textures.BoardCardTexture, CardMeshBoardCameraSize, false);
		}

		card.GeneratedTextures = card_textures;

		if (callback != null)
		{
			callback(card);
		}
	}

	void RenderCard(Card card, TextureGeneratorCardMesh card_mesh, RenderTexture render_texture, Texture2D output_texture, float camera_size, bool is_hand_card)
	{
		DirectionalLight.gameObject.SetActive(true);
		card_mesh.gameObject.SetActive(true);

		card.InitializeGeneratorCardMesh(card_mesh);

		// The active render texture is swapped so ReadPixels reads from this camera's target, then
		// restored so other rendering is left as it was.
		RenderTexture render_texture_saved = RenderTexture.active;
		RenderCamera.targetTexture = render_texture;
		RenderTexture.active = RenderCamera.targetTexture;

		RenderCamera.Render();

		output_texture.ReadPixels(new Rect(0, 0, render_texture.width, render_texture.height), 0, 0);
		output_texture.Apply();

		RenderTexture.active = render_texture_saved;

		card_mesh.gameObject.SetActive(false);
		DirectionalLight.gameObject.SetActive(false);

		// Each save goes to the project's data folder under the card name, owner and hand or
		// board. Rendering the same card again overwrites the file.
		if (SaveToPNG)
		{
			byte[] bytes = output_texture.EncodeToPNG();
			string save_filename = "SavedScreen_" + card.CardData.Name + "_" + card.Owner.ToString() + "_" + (is_hand_card ? "hand" : "board") + ".png";
			File.WriteAllBytes(Application.dataPath + "/" + save_filename, bytes);
		}
	}

	public class CardTextures
	{
		public Texture2D BoardCardTexture;
		public Texture2D HandCardTexture;
	}
}
