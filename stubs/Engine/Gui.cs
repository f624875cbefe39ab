// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine namespace). Nothing is drawn:
// GUI.TextField applies the frame's typed characters (Input.inputString, backspace included) to
// the text of the control that has keyboard focus; the rest is plain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextClipping { Overflow, Clip }
	public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public TextClipping clipping;
		public bool wordWrap;
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset border = new RectOffset();
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public float fixedWidth, fixedHeight;
		public bool stretchWidth, stretchHeight;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { font = other.font; fontSize = other.fontSize; alignment = other.alignment; clipping = other.clipping; }
	}

	public class GUISettings
	{
		public Color cursorColor;
	}

	public class GUISkin : Object
	{
		public GUISettings settings = new GUISettings();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public Font font;
	}

	public class TextEditor
	{
		public int pos;
		public int selectPos;
		public int cursorIndex { get { return pos; } set { pos = value; } }
		public int selectIndex { get { return selectPos; } set { selectPos = value; } }
		public string text = "";
	}

	public static class GUIUtility
	{
		static Dictionary<int, object> states = new Dictionary<int, object>();
		public static int keyboardControl;
		public static object GetStateObject(Type type, int controlID)
		{
			object o;
			if (!states.TryGetValue(controlID, out o) || !type.IsInstanceOfType(o)) states[controlID] = o = Activator.CreateInstance(type);
			return o;
		}
	}

	public static class GUI
	{
		static string nextName;
		static string focusedName;
		static int lastFrameTyped = -1;
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focusedName = name; }
		public static string GetNameOfFocusedControl() { return focusedName ?? ""; }
		public static string TextField(Rect position, string text) { return TextField(position, text, skin.textField); }
		public static string TextField(Rect position, string text, GUIStyle style)
		{
			string name = nextName;
			nextName = null;
			if (name == null || name != focusedName || lastFrameTyped == Time.frameCount) return text;
			lastFrameTyped = Time.frameCount;
			GUIUtility.keyboardControl = name.GetHashCode();
			text = text ?? "";
			foreach (char ch in Input.inputString)
			{
				if (ch == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
				else if (ch != '\n' && ch != '\r') text += ch;
			}
			return text;
		}
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			string t = TextField(position, text, style);
			return t.Length > maxLength ? t.Substring(0, maxLength) : t;
		}
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
