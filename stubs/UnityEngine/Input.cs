// Stand-in for Unity's Input, Screen, Cursor, GUI and Event: the host sets the mouse and typed text
// (setters, stand-in only), the position at once, buttons and text from the next frame. There is
// no display, so the cursor and GUI drawing show nothing.
namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] held = new bool[3];
		static readonly bool[] wasHeld = new bool[3];
		static readonly bool[] next = new bool[3];
		static string nextString = "";

		public static Vector3 mousePosition { get; private set; }
		public static string inputString { get; private set; } = "";

		// Mouse position in screen pixels.
		public static void SetMousePosition(Vector3 screenPixels) { mousePosition = screenPixels; }
		// The change becomes GetMouseButtonDown/Up in the next frame.
		public static void SetMouseButton(int button, bool pressed) { next[button] = pressed; }
		// Typed characters ('\b' = backspace), seen as inputString during the next frame only.
		public static void SetInputString(string s) { nextString = s; }

		public static bool GetMouseButtonDown(int button) { return held[button] && !wasHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return !held[button] && wasHeld[button]; }

		internal static void Reset()
		{
			for (int i = 0; i < held.Length; i++) { held[i] = wasHeld[i] = next[i] = false; }
			mousePosition = Vector3.zero;
			inputString = nextString = "";
		}

		internal static void Tick()
		{
			for (int i = 0; i < held.Length; i++) { wasHeld[i] = held[i]; held[i] = next[i]; }
			inputString = nextString;
			nextString = "";
		}
	}

	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static int depth;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public enum EventType { Repaint }

	// The stand-in sends OnGUI once a frame, for its repaint.
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}
}
