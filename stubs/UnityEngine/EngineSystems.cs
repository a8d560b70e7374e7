// Stand-in for the parts of Unity's player loop outside the core: input edges, mouse picking
// (OnMouseEnter/Exit/Over/Down/Up), animation events, DOTween updates, scene loads, and their reset.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		static GameObject hovered;
		static GameObject pressed;

		static partial void TickInput() { Input.Tick(); }

		// Like Unity's legacy mouse events: the nearest collider under the mouse gets Enter/Over,
		// the one it leaves gets Exit; Down on the press edge, Up on release to the one pressed.
		static partial void TickPicking()
		{
			GameObject hit = null;
			Camera camera = Camera.main;
			if (camera != null)
			{
				float best = float.MaxValue;
				foreach (RaycastHit h in Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition), camera.farClipPlane))
				{
					if (h.distance < best) { best = h.distance; hit = h.collider.gameObject; }
				}
			}
			if (hovered != hit)
			{
				if (hovered != null) { hovered.SendMessage("OnMouseExit"); }
				hovered = hit;
				if (hit != null) { hit.SendMessage("OnMouseEnter"); }
			}
			if (hit != null) { hit.SendMessage("OnMouseOver"); }
			if (hit != null && Input.GetMouseButtonDown(0)) { pressed = hit; hit.SendMessage("OnMouseDown"); }
			if (Input.GetMouseButtonUp(0) && pressed != null)
			{
				GameObject released = pressed;
				pressed = null;
				released.SendMessage("OnMouseUp");
			}
		}

		static partial void TickAnimators(float dt) { Animator.Tick(dt); }

		static partial void TickTweens(float dt) { DG.Tweening.DOTween.Tick(dt); }

		static partial void TickSceneLoad() { SceneManager.Tick(); }

		// Engine.Reset: forgets the mouse, pending animation events, tweens and a pending scene load.
		static partial void ResetSystems()
		{
			hovered = pressed = null;
			Input.Reset();
			Animator.Reset();
			DG.Tweening.DOTween.Reset();
			SceneManager.Reset();
		}
	}
}
