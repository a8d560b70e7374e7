using UnityEngine;

namespace SynoNix
{
	public static class TransformExtensions
	{
		/// <summary>
		/// Reparents keeping the world pose, then resets the local position and/or rotation to the
		/// parent's when asked ((true, true) snaps onto the parent; scale keeps its world size).
		/// </summary>
		public static void SetParent(this Component component, Transform parent, bool reset_local_position, bool reset_local_rotation)
		{
			Transform transform = component.transform;

			transform.SetParent(parent);

			if (reset_local_position)
			{
				transform.localPosition = Vector3.zero;
			}

			if (reset_local_rotation)
			{
				transform.localRotation = Quaternion.identity;
			}
		}

		public static void SetParent(this GameObject game_object, Transform parent, bool reset_local_position, bool reset_local_rotation)
		{
			game_object.transform.SetParent(parent, reset_local_position, reset_local_rotation);
		}

		public static void SetLocalZ(this Transform transform, float z)
		{
			Vector3 local_position = transform.localPosition;
			local_position.z = z;
			transform.localPosition = local_position;
		}

		/// <summary>
		/// Moves and turns the transform onto the source (world position and rotation).
		/// </summary>
		public static void CopyTransform(this Transform transform, Transform source)
		{
			transform.position = source.position;
			transform.rotation = source.rotation;
		}
	}
}
