// Stand-in for Unity's EventSystems: the pointer event data and handler interfaces, and
// PointerInput (stand-in only), through which the host delivers pointer events to a given object
// the way ExecuteEvents does (the object, or its first ancestor with an active, enabled handler).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public int clickCount;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	// The pointer is where the host put the mouse (Input.SetMousePosition).
	public static class PointerInput
	{
		public static void Click(GameObject go, int clickCount = 1) { Execute<IPointerClickHandler>(go, h => h.OnPointerClick(new PointerEventData { clickCount = clickCount })); }
		public static void Enter(GameObject go) { Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(new PointerEventData())); }
		public static void Exit(GameObject go) { Execute<IPointerExitHandler>(go, h => h.OnPointerExit(new PointerEventData())); }
		public static void BeginDrag(GameObject go) { Execute<IBeginDragHandler>(go, h => h.OnBeginDrag(new PointerEventData())); }
		public static void Drag(GameObject go) { Execute<IDragHandler>(go, h => h.OnDrag(new PointerEventData())); }
		public static void EndDrag(GameObject go) { Execute<IEndDragHandler>(go, h => h.OnEndDrag(new PointerEventData())); }
		public static void Drop(GameObject target) { Execute<IDropHandler>(target, h => h.OnDrop(new PointerEventData())); }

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
