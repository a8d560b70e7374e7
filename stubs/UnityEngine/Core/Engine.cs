// Stand-in for Unity's player loop (no Unity counterpart as an API): Engine.Step runs one frame,
// sends the script messages by name, runs coroutines and Invoke timers, applies Destroy, and
// copies hierarchies for Object.Instantiate. The other engine systems hook in through the
// partial Tick methods (stubs/UnityEngine/EngineSystems.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal class PendingInvoke { public MonoBehaviour target; public string method; public float time; }

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<MonoBehaviour> awakening = new List<MonoBehaviour>();

		static partial void TickInput();
		static partial void TickPicking();
		static partial void TickAnimators(float dt);
		static partial void TickTweens(float dt);
		static partial void TickSceneLoad();
		static partial void ResetSystems();

		// All live root objects in creation order, DontDestroyOnLoad ones included.
		public static IEnumerable<GameObject> RootObjects { get { return roots.ToArray(); } }

		// An object outside the scene, like a prefab asset: no messages, not found, never unloaded.
		public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

		public static void Step(float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			TickInput();
			TickPicking();
			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour b in behaviours)
				if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					IEnumerator routine = Send(b, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(b, routine);
				}
			SendToAll(behaviours, "Update");
			TickCoroutines(false);
			foreach (PendingInvoke invoke in invokes.ToArray())
				if (invoke.time <= Time.time && invokes.Remove(invoke) && invoke.target != null)
					Send(invoke.target, invoke.method);
			TickAnimators(dt);
			TickTweens(dt);
			SendToAll(Behaviours(), "LateUpdate");
			// OnGUI is sent once per Step with no event to handle; Unity calls it at least twice a
			// frame, for layout and repaint, and again for each input event.
			SendToAll(Behaviours(), "OnGUI");
			TickCoroutines(true);
			// Pending destroys are applied here, after LateUpdate, OnGUI and the WaitForEndOfFrame
			// coroutines; Unity applies them before rendering, so its end-of-frame coroutines
			// already find those objects gone.
			foreach (KeyValuePair<Object, float> pending in pendingDestroys.ToArray())
				if (pending.Value <= Time.time && pendingDestroys.Remove(pending))
					DestroyNow(pending.Key);
			TickSceneLoad();
		}

		internal static void DestroyAllExceptDontDestroyOnLoad()
		{
			foreach (GameObject go in roots.ToArray())
				if (!go.dontDestroyOnLoad)
					DestroyNow(go);
		}

		// Destroys every scene object and forgets timers; registered Resources stay.
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
				DestroyNow(go);
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			Time.time = Time.deltaTime = 0f;
			Time.frameCount = 0;
			PlayerPrefs.Reload();
			ResetSystems();
		}

		// Scene objects depth first, in sibling order; inactive subtrees skipped unless asked.
		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
		{
			Stack<Transform> todo = new Stack<Transform>();
			for (int i = roots.Count - 1; i >= 0; i--)
				todo.Push(roots[i].transform);
			while (todo.Count > 0)
			{
				Transform t = todo.Pop();
				if (t.destroyed || (!includeInactive && !t.gameObject.activeSelf))
					continue;
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--)
					todo.Push(t.children[i]);
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects(false))
				foreach (Component c in go.components)
					if (c is MonoBehaviour)
						found.Add((MonoBehaviour)c);
			return found;
		}

		static void SendToAll(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
				if (!b.destroyed && b.started && b.isActiveAndEnabled)
					Send(b, message);
		}

		// The most derived parameterless method of that name, whatever its access.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return methods[(type, name)] = found;
		}

		// Calls a message; an exception is logged and the frame goes on, as in Unity.
		internal static object Send(Component target, string message)
		{
			MethodInfo method = FindMethod(target.GetType(), message);
			try
			{
				return method == null ? null : method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// Brings Awake/OnEnable/OnDisable of a scene subtree in line with its active and enabled state.
		internal static void Refresh(GameObject go)
		{
			if (go.isAsset || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
				Refresh(c as MonoBehaviour);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		// OnEnable waits for the end of the behaviour's own Awake.
		internal static void Refresh(MonoBehaviour b)
		{
			if (b == null || b.destroyed || b.gameObject.isAsset || awakening.Contains(b))
				return;
			bool active = b.gameObject.activeInHierarchy;
			if (!b.awoken && active)
			{
				b.awoken = true;
				awakening.Add(b);
				Send(b, "Awake");
				awakening.Remove(b);
			}
			bool enable = b.awoken && !b.destroyed && b.isActiveAndEnabled;
			if (enable != b.enableSent)
			{
				b.enableSent = enable;
				Send(b, enable ? "OnEnable" : "OnDisable");
			}
		}

		internal static void MarkAsset(GameObject go, bool asset = true)
		{
			go.isAsset = asset;
			foreach (Transform child in go.transform.children)
				MarkAsset(child.gameObject, asset);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj != null)
				pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			// Destroying a Transform is silently ignored here; Unity refuses it too but logs an
			// error saying to destroy the GameObject instead.
			if (obj == null || obj is Transform)
				return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = obj as Component;
				if (c != null)
				{
					SendDestroyMessages(c);
					c.gameObject.components.Remove(c);
				}
				obj.destroyed = true;
				return;
			}
			SendDestroyMessages(go);
			Transform parent = go.transform.parent;
			if (parent != null)
				parent.children.Remove(go.transform);
			roots.Remove(go);
			MarkDestroyed(go);
		}

		static void SendDestroyMessages(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				SendDestroyMessages(c);
			foreach (Transform child in go.transform.children.ToArray())
				SendDestroyMessages(child.gameObject);
		}

		static void SendDestroyMessages(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed)
				return;
			if (b.enableSent)
			{
				b.enableSent = false;
				Send(b, "OnDisable");
			}
			if (b.awoken)
				Send(b, "OnDestroy");
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				MarkDestroyed(child.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.FindAll(match))
				c.done = true;
			coroutines.RemoveAll(match);
		}

		// Runs a coroutine to its next yield: null, a number or anything else waits one frame.
		static void Advance(Coroutine c)
		{
			c.resumeTime = 0f;
			c.endOfFrame = false;
			c.waitFor = null;
			c.frame = Time.frameCount;
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more)
				{
					c.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					c.stack.Push((IEnumerator)yielded);
					continue;
				}
				if (yielded is WaitForSeconds)
					c.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
				c.endOfFrame = yielded is WaitForEndOfFrame;
				c.waitFor = yielded as Coroutine;
				return;
			}
			c.done = true;
			coroutines.Remove(c);
		}

		static void TickCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					coroutines.Remove(c);
				}
				else if (c.endOfFrame == endOfFrame && (endOfFrame || c.frame != Time.frameCount) && (c.waitFor == null || c.waitFor.done) && c.resumeTime <= Time.time)
					Advance(c);
			}
		}

		// Copies a GameObject hierarchy (or the one holding a component) with its components'
		// serialized fields; references into the original hierarchy point at the copies.
		internal static Object Instantiate(Object original, Transform parent, bool withParent)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObjects(source, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Transform)
					((Transform)pair.Value).CopyFrom((Transform)pair.Key);
				else if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";
			MarkAsset(root, false);
			roots.Add(root);
			if (withParent)
				root.transform.SetParent(parent, false);
			else
			{
				root.transform.SetPositionAndRotation(source.transform.position, source.transform.rotation);
				Refresh(root);
			}
			return (Object)map[original];
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.active = source.activeSelf;
			if (source.transform is RectTransform)
				copy.transform.ReplaceWith(new RectTransform());
			copy.transform.m_Parent = parent;
			if (parent != null)
				parent.children.Add(copy.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = copy;
					copy.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in source.transform.children)
				CloneObjects(child.gameObject, copy.transform, map);
			return copy;
		}

		// Serialized fields: public or [SerializeField] of a serializable type in scripts; every
		// field not [NonSerialized] in the engine's own types.
		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (f.DeclaringType.Assembly == typeof(Object).Assembly)
				return true;
			return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray)
				return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			// Any struct counts here, with or without [Serializable]; Unity's serializer skips a
			// user-defined struct lacking that attribute, so in Unity such a field would keep its
			// initializer on the clone instead of being copied.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (IsSerialized(f))
						yield return f;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			object copy;
			// A null stays null on the clone here; Unity serializes a null field of a
			// [Serializable] class as a new instance with default values.
			if (value == null)
				return null;
			if (map.TryGetValue(value, out copy))
				return copy;
			Type t = value.GetType();
			if (value is Object || value is Delegate || value is string || t.IsValueType)
				return value;
			if (value is Array)
			{
				Array source = (Array)value, array = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					array.SetValue(CopyValue(source.GetValue(i), map), i);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (!IsSerializable(t))
				return value;
			copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			// Recording the copy before filling it keeps shared references shared and stops
			// cycles, so two fields holding one instance get one copy; Unity's plain serialization
			// copies such a class inline per field and would give two separate copies.
			map[value] = copy;
			CopyFields(value, copy, map);
			return copy;
		}
	}
}
