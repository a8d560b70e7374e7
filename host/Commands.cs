/*
 * Turns typed lines into simulated input for the running game: clicks, drags, hovers, slider
 * moves, typed text, waits, seeds, scene loads and hierarchy dumps. Objects are named by slash
 * paths that Find resolves from Engine.RootObjects. Objects with a collider get mouse position and
 * button input; others get PointerInput events. Each command advances the game with Program.Frames
 * so its effects land before the next line. A failing line prints an error and the loop goes on;
 * only quit returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Typed input: one command a line, each running the frames it needs.
public class Commands
{
	// Frames run after each input so handlers and the routines they start get going.
	const int SettleFrames = 5;
	/// <summary>
	/// A drag moves the pointer in 8 equal steps of one frame each; from x 0 to x 800, the pointer
	/// visits 100, 200 and so on up to 800.
	/// </summary>
	const int DragSteps = 8;

	/// <summary>
	/// The last UI object entered, so the next hover on another object can send it an exit first.
	/// </summary>
	GameObject Hovered;

	// False once the program must end.
	public bool Run(string line)
	{
		// Blank lines and lines starting with # are skipped and keep the program running.
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		// A null separator splits on whitespace. rest keeps the text after the command word with
		// its inner spaces, for type.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		try
		{
			switch (words[0])
			{
				case "click":
					// The click count is optional, defaults to 1, and only reaches the
					// PointerInput path.
					Click(Find(words[1]), words.Length > 2 ? int.Parse(words[2]) : 1);
					break;
				case "drag":
					Drag(Find(words[1]), Find(words[2]));
					break;
				case "hover":
					Hover(Find(words[1]));
					break;
				case "slide":
					// The slider's handle dragged to that value.
					GameObject slider = Find(words[1]);
					Visible(slider);
					// The value is set directly, after checking the slider is active.
					slider.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
					Program.Frames(SettleFrames);
					break;
				case "type":
					// "\b" stands for the backspace key.
					foreach (char c in rest.Replace("\\b", "\b"))
					{
						// One character per frame, so each frame's input string holds a single
						// key.
						Input.SetInputString(c.ToString());
						Program.Frames(1);
					}
					Program.Frames(SettleFrames);
					break;
				case "wait":
					// Seconds become whole frames: if FrameTime were 0.02, wait 1 would run 50
					// frames.
					Program.Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Program.FrameTime));
					break;
				case "seed":
					UnityEngine.Random.InitState(int.Parse(words[1]));
					break;
				case "load":
					SceneManager.LoadScene(words[1]);
					Program.Frames(SettleFrames);
					break;
				case "dump":
					if (words.Length > 1)
					{
						// The printed label is the path's last segment.
						Dump(Find(words[1]), words[1].Substring(words[1].LastIndexOf('/') + 1), 0);
					}
					else
					{
						DumpAll(Engine.RootObjects, 0);
					}
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("error: unknown command " + words[0]);
					break;
			}
		}
		catch (Exception e)
		{
			// Catches missing words, parse failures and unresolved paths alike.
			Console.WriteLine("error: " + line + ": " + e.Message);
		}
		return true;
	}

	// PATH: names from a root separated by '/', "Name#N" for the Nth (from 1) of same-named siblings.
	public static GameObject Find(string path)
	{
		// For example, "Canvas/Slot#3" takes the third child named Slot. A failed number parse
		// leaves index 0, and Skip(-1) skips nothing, so the first match is taken.
		IEnumerable<GameObject> candidates = Engine.RootObjects;
		GameObject found = null;
		foreach (string part in path.Split('/'))
		{
			string name = part;
			int index = 1;
			int hash = part.LastIndexOf('#');
			if (hash > 0 && int.TryParse(part.Substring(hash + 1), out index))
			{
				name = part.Substring(0, hash);
			}
			found = candidates.Where(go => go.name == name).Skip(index - 1).FirstOrDefault();
			if (found == null)
			{
				throw new ArgumentException("no object " + path);
			}
			candidates = Children(found);
		}
		return found;
	}

	static IEnumerable<GameObject> Children(GameObject go)
	{
		// Children are copied into a list in transform order, which is the order #N counts in.
		List<GameObject> children = new List<GameObject>();
		for (int i = 0; i < go.transform.childCount; i++)
		{
			children.Add(go.transform.GetChild(i).gameObject);
		}
		return children;
	}

	/// <summary>
	/// A collider needs the pointer in place for a frame, then press and release on separate
	/// frames; click_count is not used on this path.
	/// </summary>
	void Click(GameObject go, int click_count)
	{
		Visible(go);
		if (go.GetComponent<Collider>() != null)
		{
			Input.SetMousePosition(ScreenPoint(go));
			Program.Frames(1);
			Input.SetMouseButton(0, true);
			Program.Frames(1);
			Input.SetMouseButton(0, false);
		}
		else
		{
			PointerInput.Click(go, click_count);
		}
		Program.Frames(SettleFrames);
	}

	void Drag(GameObject from, GameObject to)
	{
		Visible(from);
		Visible(to);
		Vector3 start = ScreenPoint(from);
		Vector3 end = ScreenPoint(to);
		// Whether the drag uses mouse buttons or PointerInput depends on the source object only.
		bool physics = from.GetComponent<Collider>() != null;
		Input.SetMousePosition(start);
		Program.Frames(1);
		if (physics)
		{
			Input.SetMouseButton(0, true);
		}
		else
		{
			PointerInput.BeginDrag(from);
		}
		Program.Frames(1);
		for (int i = 1; i <= DragSteps; i++)
		{
			Input.SetMousePosition(Vector3.Lerp(start, end, (float)i / DragSteps));
			if (!physics)
			{
				PointerInput.Drag(from);
			}
			Program.Frames(1);
		}
		if (physics)
		{
			Input.SetMouseButton(0, false);
		}
		else
		{
			// Drop goes to the target before EndDrag goes to the source.
			PointerInput.Drop(to);
			PointerInput.EndDrag(from);
		}
		Program.Frames(SettleFrames);
	}

	void Hover(GameObject go)
	{
		Visible(go);
		Input.SetMousePosition(ScreenPoint(go));
		// Collider objects only get the mouse position; Hovered tracks UI objects only.
		if (go.GetComponent<Collider>() == null)
		{
			if (Hovered != null && Hovered != go)
			{
				PointerInput.Exit(Hovered);
			}
			PointerInput.Enter(go);
			Hovered = go;
		}
		Program.Frames(SettleFrames);
	}

	static void Visible(GameObject go)
	{
		if (!go.activeInHierarchy)
		{
			throw new ArgumentException(go.name + " is not active");
		}
	}

	// A collider's centre seen by the main camera; a UI object's own position (screen pixels).
	static Vector3 ScreenPoint(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box != null)
		{
			return Camera.main.WorldToScreenPoint(go.transform.TransformPoint(box.center));
		}
		if (go.GetComponent<Collider>() != null)
		{
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}
		// Under Build.Canvas, a UI object's position is already in screen pixels.
		return go.transform.position;
	}

	static void DumpAll(IEnumerable<GameObject> objects, int depth)
	{
		// Labels repeats the way Find reads them: the first sibling keeps its bare name, the
		// second becomes Name#2, so a dumped label works in a path.
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (GameObject go in objects)
		{
			int count;
			seen.TryGetValue(go.name, out count);
			seen[go.name] = ++count;
			Dump(go, count > 1 ? go.name + "#" + count : go.name, depth);
		}
	}

	static void Dump(GameObject go, string label, int depth)
	{
		// Two spaces of indent per depth level.
		StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(label);
		if (!go.activeSelf)
		{
			line.Append(" (inactive)");
		}
		foreach (TMP_Text text in go.GetComponents<TMP_Text>())
		{
			// Newlines are escaped so each object stays on one output line.
			line.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
		}
		foreach (Text text in go.GetComponents<Text>())
		{
			line.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
		}
		Console.WriteLine(line);
		DumpAll(Children(go), depth + 1);
	}
}
