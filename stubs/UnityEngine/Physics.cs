// Stand-in for Unity's 3D physics queries: rays against the enabled BoxColliders of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	/// <summary>
	/// Only the collider and distance are kept, unlike Unity's RaycastHit, which also gives the hit
	/// point, normal and transform.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		// Unordered; a ray starting inside a box does not hit it (as Unity).
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject root in Engine.RootObjects)
			{
				foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>())
				{
					if (!box.enabled) { continue; }
					// Intersects in the box's local space; the ray parameter stays in world units.
					Vector3 local_origin = box.transform.InverseTransformPoint(ray.origin);
					Vector3 local_direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - local_origin;
					Vector3 o = local_origin - box.center;
					float[] origin = { o.x, o.y, o.z };
					float[] direction = { local_direction.x, local_direction.y, local_direction.z };
					float[] half = { Math.Abs(box.size.x) / 2f, Math.Abs(box.size.y) / 2f, Math.Abs(box.size.z) / 2f };
					float enter = float.MinValue, exit = float.MaxValue;
					for (int i = 0; i < 3; i++)
					{
						if (Math.Abs(direction[i]) < 1e-9f)
						{
							if (Math.Abs(origin[i]) > half[i]) { enter = float.MaxValue; }
							continue;
						}
						float t1 = (-half[i] - origin[i]) / direction[i];
						float t2 = (half[i] - origin[i]) / direction[i];
						enter = Math.Max(enter, Math.Min(t1, t2));
						exit = Math.Min(exit, Math.Max(t1, t2));
					}
					if (enter <= exit && enter >= 0f && enter <= maxDistance)
					{
						hits.Add(new RaycastHit { collider = box, distance = enter });
					}
				}
			}
			return hits.ToArray();
		}
	}
}
