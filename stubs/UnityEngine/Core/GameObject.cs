// Stand-in for Unity's GameObject: a named, tagged list of components under a Transform; scene
// objects get their messages from Engine, prefab assets (Engine.NewPrefab) get none.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool isAsset;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] internal bool active = true;

		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			components.Add(new Transform { gameObject = this });
			if (!asset)
				Engine.roots.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!require.m_Type0.IsAbstract && GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			if (type == typeof(RectTransform))
				return transform is RectTransform ? transform : transform.ReplaceWith(new RectTransform());
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Refresh(c as MonoBehaviour);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(this, false).ToArray(); }

		public T GetComponentInChildren<T>()
		{
			List<T> found = Collect<T>(this, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return Collect<T>(this, true).ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components)
						if (c is T && !c.destroyed)
							return (T)(object)c;
			return default(T);
		}

		// Children: active objects only.
		static List<T> Collect<T>(GameObject go, bool children, List<T> found = null)
		{
			found = found ?? new List<T>();
			if (children && !go.activeInHierarchy)
				return found;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					found.Add((T)(object)c);
			if (children)
				foreach (Transform child in go.transform.children)
					Collect(child.gameObject, true, found);
			return found;
		}

		// Calls the parameterless method of that name on every MonoBehaviour of the object; none is no error.
		public void SendMessage(string methodName)
		{
			// With no receiver nothing happens here; Unity's SendMessage by default logs an error
			// when no component has the method.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Send(c, methodName);
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined just gives an empty result here; Unity throws an exception
			// for an undefined tag.
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects(false))
				if (go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}
}
