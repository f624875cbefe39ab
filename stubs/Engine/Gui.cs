// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine namespace). Nothing is drawn:
// GUI.TextField applies the frame's typed characters (Input.inputString, backspace included) to
// the text of the control that has keyboard focus; the rest is plain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextClipping { Overflow, Clip }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyleState
	{
	}

	[Serializable]
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public TextClipping clipping;
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset border = new RectOffset();
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyle() { }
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
	}

	public class TextEditor
	{
		public int pos;
		public int selectPos;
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
		public static bool enabled = true;

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focusedName = name; }
		public static string TextField(Rect position, string text) { return TextField(position, text, skin.textField); }
		public static string TextField(Rect position, string text, GUIStyle style)
		{
			string name = nextName;
			nextName = null;
			// Text is only added or removed at its end, and focus comes only from FocusControl. In
			// Unity the caret can sit anywhere and a click focuses the field.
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
	}
}
