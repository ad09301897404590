// Stand-in for the Unity engine's immediate GUI, Screen and Input. Nothing is drawn: what each OnGUI
// draws is kept for a frame (text, rect, colour, drawing object), buttons and sliders answer the mouse
// and click that the host sets, and keys, axes and the mouse come from the host too.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	[Serializable]
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public float fixedWidth, fixedHeight;
	}

	public class GUISkin : Object
	{
		public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle(), horizontalSliderThumb = new GUIStyle();
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class GUI
	{
		public class Drawn
		{
			public Object owner;
			public string text;
			public Rect rect;
			public Color color;
		}

		// what was drawn in the last frame, in order
		public static List<Drawn> drawn = new List<Drawn>();
		// set by the host: the mouse in GUI pixels (from the top left), a click there for one frame, and
		// whether it is held down there
		public static Vector2 mouse;
		public static bool click, down;
		public static Color color = Color.white;
		public static int depth;
		internal static MonoBehaviour drawing;
		static List<Drawn> drawing_list = new List<Drawn>();
		static Vector2 offset;
		static Stack<Vector2> offsets = new Stack<Vector2>();
		static GUISkin default_skin = new GUISkin(), current_skin;

		public static GUISkin skin { get { return current_skin ? current_skin : default_skin; } set { current_skin = value; } }

		internal static void Begin()
		{
			drawing_list = new List<Drawn>();
			offsets.Clear();
			offset = Vector2.zero;
			color = Color.white;
		}

		internal static void End()
		{
			drawn = drawing_list;
			click = false;
		}

		static Rect Record(Rect rect, string text, GUIStyle style)
		{
			Rect r = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
			drawing_list.Add(new Drawn { owner = drawing, text = text, rect = r, color = style == null ? color : color * style.normal.textColor });
			return r;
		}

		static bool Hit(Rect rect, string text, GUIStyle style, bool held = false)
		{
			Rect r = Record(rect, text, style);
			return (click || held && down) && r.Contains(mouse);
		}

		public static void Label(Rect rect, string text) { Record(rect, text, null); }
		public static void Label(Rect rect, string text, GUIStyle style) { Record(rect, text, style); }
		public static void DrawTexture(Rect rect, Texture image) { if (image) Record(rect, "[" + image.name + "]", null); }
		public static bool Button(Rect rect, string text) { return Hit(rect, text, null); }
		public static bool Button(Rect rect, string text, GUIStyle style) { return Hit(rect, text, style); }
		// true while the mouse is held down on it, and in the frame of a click
		public static bool RepeatButton(Rect rect, string text, GUIStyle style) { return Hit(rect, text, style, true); }

		public static float HorizontalSlider(Rect rect, float value, float left, float right)
		{
			Rect r = Record(rect, "", null);
			if (click && r.Contains(mouse))
				value = left + (mouse.x - r.x) / r.width * (right - left);
			return value;
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view)
		{
			offsets.Push(offset);
			offset = new Vector2(offset.x + position.x - scroll.x, offset.y + position.y - scroll.y);
			return scroll;
		}

		public static void EndScrollView() { offset = offsets.Pop(); }
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input
	{
		// set by the host: keys held, and mouse movement and wheel for the next frame
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static Vector2 mouse_delta;
		public static float scroll;
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static Vector2 delta;
		static float wheel;

		internal static void Begin()
		{
			before = now;
			now = new HashSet<KeyCode>(held);
			delta = mouse_delta;
			wheel = scroll;
			mouse_delta = Vector2.zero;
			scroll = 0;
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		public static Vector3 mousePosition { get { return new Vector3(GUI.mouse.x, Screen.height - GUI.mouse.y, 0); } }

		static float Pair(KeyCode plus, KeyCode minus) { return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0); }

		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Vertical": return Pair(KeyCode.W, KeyCode.S);
				case "Horizontal": return Pair(KeyCode.D, KeyCode.A);
				case "Mouse X": return delta.x;
				case "Mouse Y": return delta.y;
				case "Mouse ScrollWheel": return wheel;
			}
			return 0;
		}
	}
}
