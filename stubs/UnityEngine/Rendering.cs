// Stand-in for Unity's rendering holders (Renderer, Material, Shader, textures, Sprite, Light,
// ParticleSystem): there is no GPU, so they keep what is read back and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		[NonSerialized] bool ownsMaterial;

		// The first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownsMaterial && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); ownsMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
		}

		// Textures and colours only feed the drawing, so nothing keeps them; floats are tweened (DOFloat).
		public void SetTexture(string name, Texture value) { }
		public void SetColor(string name, Color value) { }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float value; return floats.TryGetValue(name, out value) ? value : 0f; }
		// Unity keeps integers as floats too.
		public void SetInt(string name, int value) { SetFloat(name, value); }
	}

	public enum TextureFormat { RGBA32, ARGB32 }

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			x = Math.Max(0, Math.Min(width - 1, x));
			y = Math.Max(0, Math.Min(height - 1, y));
			return pixels[y * width + x];
		}

		// Reads RenderTexture.active; nothing is ever drawn into it, so the pixels are left as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		// Not a real PNG: the raw RGBA bytes of the pixels.
		public byte[] EncodeToPNG()
		{
			byte[] bytes = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				bytes[i * 4] = (byte)(pixels[i].r * 255f);
				bytes[i * 4 + 1] = (byte)(pixels[i].g * 255f);
				bytes[i * 4 + 2] = (byte)(pixels[i].b * 255f);
				bytes[i * 4 + 3] = (byte)(pixels[i].a * 255f);
			}
			return bytes;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect textureRect;
		public Vector4 border;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, textureRect = rect };
		}
	}

	public class Light : Behaviour { }

	public class ParticleSystem : Component
	{
		// In radians.
		public float startRotation;
	}
}
