/*
 * Makes a UI Image accept raycasts only where its sprite is not fully transparent. Each query maps
 * the screen point into the image rectangle, then into the sprite's texture pixels, and tests that
 * pixel's alpha. The sprite is read again on every call, so a swapped sprite is used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
	Image ImageLink;
	Sprite SpriteLink;

	void Start()
	{
		ImageLink = GetComponent<UnityEngine.UI.Image>();
	}

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		SpriteLink = ImageLink.sprite;

		RectTransform rect_transform = (RectTransform)transform;
		Vector2 localCursor;
		RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, sp, eventCamera, out localCursor);
		
		// Adding pivot times size moves the origin to the bottom-left corner; with width 100 and
		// pivot x 0.5, a local x of -50 becomes 0.
		Vector2 convert_pivot = new Vector2(localCursor.x + rect_transform.pivot.x * rect_transform.rect.width,
		                                    localCursor.y + rect_transform.pivot.y * rect_transform.rect.height);

		Rect sprite_rect = SpriteLink.textureRect;
		Rect image_rect = rect_transform.rect;
		
		int texture_x = 0;
		int texture_y = 0;

		switch (ImageLink.type)
		{
			case UnityEngine.UI.Image.Type.Simple:
				// Simple images scale the point proportionally across the sprite's texture
				// rectangle.
				texture_x = Mathf.FloorToInt(sprite_rect.x + sprite_rect.width * convert_pivot.x / image_rect.width);
				texture_y = Mathf.FloorToInt(sprite_rect.y + sprite_rect.height * convert_pivot.y / image_rect.height);
				break;
			case UnityEngine.UI.Image.Type.Sliced:
				Vector4 sprite_borders = SpriteLink.border;
				// Sliced images map the left and right borders (border x and z) one to one in
				// pixels and stretch only the middle part; the vertical pass below does the same
				// with the bottom and top borders (y and w).
				if (convert_pivot.x < sprite_borders.x) 
				{
					texture_x = Mathf.FloorToInt(sprite_rect.x + convert_pivot.x);
				}
				else if (convert_pivot.x > image_rect.width - sprite_borders.z) 
				{
					texture_x = Mathf.FloorToInt(sprite_rect.x + sprite_rect.width - (image_rect.width - convert_pivot.x));
				}
				else 
				{
					texture_x = Mathf.FloorToInt(sprite_rect.x + sprite_borders.x + (convert_pivot.x - sprite_borders.x) / (image_rect.width - sprite_borders.x - sprite_borders.z) * (sprite_rect.width - sprite_borders.x - sprite_borders.z));
				}
				
				if (convert_pivot.y < sprite_borders.y) 
				{
					texture_y = Mathf.FloorToInt(sprite_rect.y + convert_pivot.y);
				}
				else if (convert_pivot.y > image_rect.height - sprite_borders.w) 
				{
					texture_y = Mathf.FloorToInt(sprite_rect.y + sprite_rect.height - (image_rect.height - convert_pivot.y));
				}
				else 
				{
					texture_y = Mathf.FloorToInt(sprite_rect.y + sprite_borders.y + (convert_pivot.y - sprite_borders.y) / (image_rect.height - sprite_borders.y - sprite_borders.w) * (sprite_rect.height - sprite_borders.y - sprite_borders.w));
				}		
				break;	
		}
		
		try 
		{
			// GetPixel throws when the texture is not readable; the component then removes itself
			// and this query misses.
			Color tex_color = SpriteLink.texture.GetPixel(texture_x, texture_y);

			return tex_color.a > 0.0f;
		}
		catch (UnityException)
		{
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this);
			return false;
		}
	}
}
