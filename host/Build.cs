using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Helpers to build scenes and prefabs in code, the part the Unity editor played.
public static class Build
{
	public static GameObject Root(string name, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (tag != null)
			go.tag = tag;
		return go;
	}

	// Scene roots built inactive, woken together by Wake() once their fields are set, as a scene load does.
	static List<GameObject> SleepingRoots = new List<GameObject>();

	public static GameObject SceneRoot(string name, string tag = null)
	{
		GameObject go = Root(name, tag);
		go.SetActive(false);
		SleepingRoots.Add(go);
		return go;
	}

	public static void Wake()
	{
		foreach (GameObject go in SleepingRoots)
			go.SetActive(true);
		SleepingRoots.Clear();
	}

	// A screen-space canvas: its children's positions are screen pixels, offsets from the centre.
	public static GameObject Canvas(string name)
	{
		GameObject go = SceneRoot(name);
		RectTransform rect = Add<RectTransform>(go);
		rect.sizeDelta = new Vector2(Screen.width, Screen.height);
		rect.localPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		return go;
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// A UI object: its transform a RectTransform of that size (pixels), at that offset from the parent's centre.
	public static GameObject UI(GameObject parent, string name, float width = 100, float height = 100, float x = 0, float y = 0)
	{
		GameObject go = Child(parent, name);
		RectTransform rect = Add<RectTransform>(go);
		rect.sizeDelta = new Vector2(width, height);
		rect.anchoredPosition = new Vector2(x, y);
		return go;
	}

	// The component of that type already there (added through [RequireComponent]), else a new one.
	public static T Add<T>(GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		return component != null ? component : go.AddComponent<T>();
	}

	public static TextMeshPro Text3D(GameObject parent, string name)
	{
		return Add<TextMeshPro>(Child(parent, name));
	}

	public static TextMeshProUGUI TextUI(GameObject parent, string name, string text = "")
	{
		TextMeshProUGUI tmp = Add<TextMeshProUGUI>(UI(parent, name));
		tmp.text = text;
		return tmp;
	}

	// A text whose authored content is a localization key, replaced by its translation on Awake.
	public static TextMeshProUGUI Label(GameObject parent, string name, string key)
	{
		TextMeshProUGUI text = TextUI(parent, name, key);
		Add<LocalizationTextUpdater>(text.gameObject);
		return text;
	}

	public static Button ButtonUI(GameObject parent, string name, string key, UnityEngine.Events.UnityAction onClick)
	{
		Button button = ButtonUI(parent, name, onClick);
		Label(button.gameObject, "Label", key);
		return button;
	}

	public static Button ButtonUI(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		Button button = Add<Button>(UI(parent, name));
		button.onClick.AddListener(onClick);
		return button;
	}

	public static BoxCollider Box(GameObject go, Vector3 size)
	{
		BoxCollider box = Add<BoxCollider>(go);
		box.size = size;
		return box;
	}
}
