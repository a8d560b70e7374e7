// Stand-in for Unity's EventSystems: the pointer event data and handler interfaces, and ★
// PointerInput, through which the host delivers pointer events to a given object the way
// ExecuteEvents does (the object, or its first ancestor with an active, enabled handler).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }

		public Vector2 position;
		public Vector2 delta;
		public int clickCount;
		public InputButton button;
		public GameObject pointerEnter;
		public GameObject pointerDrag;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	// ★ Each call also moves the mouse (Input.mousePosition) to the event position.
	public static class PointerInput
	{
		static Vector2 last;

		public static void Click(GameObject go, int clickCount = 1)
		{
			PointerEventData data = Data(Input.mousePosition, go);
			data.clickCount = clickCount;
			Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
		}

		public static void Enter(GameObject go) { Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(Data(Input.mousePosition, go))); }
		public static void Exit(GameObject go) { Execute<IPointerExitHandler>(go, h => h.OnPointerExit(Data(Input.mousePosition, null))); }

		public static void BeginDrag(GameObject go, Vector2 pos)
		{
			PointerEventData data = Data(pos, go, go);
			Execute<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
		}

		public static void Drag(GameObject go, Vector2 pos)
		{
			PointerEventData data = Data(pos, go, go);
			Execute<IDragHandler>(go, h => h.OnDrag(data));
		}

		public static void EndDrag(GameObject go, Vector2 pos)
		{
			PointerEventData data = Data(pos, go, go);
			Execute<IEndDragHandler>(go, h => h.OnEndDrag(data));
		}

		public static void Drop(GameObject target, GameObject dragged, Vector2 pos)
		{
			PointerEventData data = Data(pos, target, dragged);
			Execute<IDropHandler>(target, h => h.OnDrop(data));
		}

		static PointerEventData Data(Vector3 position, GameObject enter, GameObject drag = null)
		{
			Input.SetMousePosition(position);
			Vector2 pos = new Vector2(position.x, position.y);
			PointerEventData data = new PointerEventData { position = pos, delta = pos - last, pointerEnter = enter, pointerDrag = drag, button = PointerEventData.InputButton.Left };
			last = pos;
			return data;
		}

		static void Execute<T>(GameObject go, Action<T> handle) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) { return; }
				List<T> handlers = new List<T>();
				foreach (Component c in t.GetComponents<Component>())
				{
					Behaviour behaviour = c as Behaviour;
					if (c is T && (behaviour == null || behaviour.enabled)) { handlers.Add(c as T); }
				}
				if (handlers.Count == 0) { continue; }
				foreach (T handler in handlers) { handle(handler); }
				return;
			}
		}
	}
}
