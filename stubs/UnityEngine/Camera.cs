// Stand-in for Unity's Camera: projection maths for screen points (1920x1080, or the target
// texture's size), perspective or orthographic, looking down the transform's +Z. Nothing is drawn.
using System;

namespace UnityEngine
{
	public enum TransparencySortMode { Default, Orthographic }

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public RenderTexture targetTexture;
		public TransparencySortMode transparencySortMode;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject root in Engine.RootObjects)
				{
					foreach (Camera camera in root.GetComponentsInChildren<Camera>())
					{
						if (camera.enabled && camera.gameObject.tag == "MainCamera") { return camera; }
					}
				}
				return null;
			}
		}

		public void Render() { }

		float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// Half the view height at this depth.
		float HalfHeight(float depth)
		{
			return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float half_height = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x / PixelWidth * 2f - 1f) * half_height * PixelWidth / PixelHeight,
			                            (position.y / PixelHeight * 2f - 1f) * half_height, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float half_height = HalfHeight(local.z);
			return new Vector3((local.x / (half_height * PixelWidth / PixelHeight) + 1f) / 2f * PixelWidth,
			                   (local.y / half_height + 1f) / 2f * PixelHeight, local.z);
		}

		// Starts on the near plane.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 further = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(start, further - start);
		}
	}
}
