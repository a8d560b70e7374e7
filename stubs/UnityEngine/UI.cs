// Stand-in for Unity's UI (UnityEngine.UI: graphics, selectables, scroll rect, canvas group) and
// RectTransformUtility for a screen-space-overlay canvas, where world units are screen pixels.
// Nothing is drawn; Button and Toggle answer clicks delivered by PointerInput (stand-in only).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	public static class RectTransformUtility
	{
		// Overlay canvas (camera null): the screen point is taken on the rect's plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			Vector2 local;
			ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out local);
			Rect r = rect.rect;
			return local.x >= r.x && local.x <= r.x + r.width && local.y >= r.y && local.y <= r.y + r.height;
		}
	}

	public class CanvasGroup : Behaviour
	{
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Filled }

		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public struct ColorBlock
	{
		public Color highlightedColor;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public ColorBlock colors = new ColorBlock { highlightedColor = Color.white };
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable) { onClick.Invoke(); }
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		[SerializeField] bool m_IsOn;

		// Setting a new value raises onValueChanged.
		public bool isOn
		{
			get { return m_IsOn; }
			set { if (m_IsOn == value) { return; } m_IsOn = value; onValueChanged.Invoke(value); }
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable) { isOn = !isOn; }
		}
	}

	public class Slider : Selectable
	{
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		public float maxValue = 1f;
		[SerializeField] float m_Value;

		// Clamped to [0, maxValue]; a new value raises onValueChanged.
		public float value
		{
			get { return m_Value; }
			set
			{
				float clamped = Mathf.Clamp(value, 0f, maxValue);
				if (m_Value == clamped) { return; }
				m_Value = clamped;
				onValueChanged.Invoke(clamped);
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition;
	}
}
