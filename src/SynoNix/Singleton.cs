using UnityEngine;

namespace SynoNix
{
	/// <summary>
	/// A scene component reached through the static Instance. Instance is found in the scene when
	/// unset or destroyed, so it does not depend on Awake, which subclasses may override without
	/// calling it.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		public virtual void Awake()
		{
			instance = this as T;
		}
	}
}
