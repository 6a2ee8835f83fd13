// Stand-in for the Unity engine: immediate-mode GUI and gizmos. Nothing is rendered: each call is
// recorded in Host.Draws (Host.Gizmos), and a click the host queued makes the first control under it
// answer; that control uses the click, and no later control answers it that frame.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Event
	{
		/// <summary>GUI coordinates: origin top left.</summary>
		public Vector2 mousePosition { get { return Host.mouseGui; } }
		/// <summary>
		/// Each read gives a fresh Event that carries only the host's mouse position, unlike Unity,
		/// which hands back the event being processed.
		/// </summary>
		public static Event current { get { return new Event(); } }
	}

	public static class GUI
	{
		internal static string focused = string.Empty, nextName = string.Empty;
		public static GUISkin skin;
		public static Color color = Color.white;
		public static int depth;

		internal static void Record(string kind, Rect r, string text, Texture texture)
		{
			Host.drawing.Add(new Draw { kind = kind, rect = r, text = text, texture = texture ? texture.name : null, color = color });
		}

		private static bool Clicked(Rect r)
		{
			if (!Host.mouseUp || Host.clickUsed || !r.Contains(Host.mouseGui)) return false;
			return Host.clickUsed = true;
		}

		public static void Label(Rect position, string text) { Record("label", position, text, null); }

		public static bool Button(Rect position, string text)
		{
			Record("button", position, text, null);
			return Clicked(position);
		}

		public static bool Button(Rect position, Texture image)
		{
			Record("button", position, null, image);
			return Clicked(position);
		}

		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, null, image); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			// The scale mode, alpha blending and aspect are ignored here, while Unity uses them to
			// fit and blend the image in the rectangle.
			Record("texture", position, null, image);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			Record("toggle", position, text, null);
			return Clicked(position) ? !value : value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Record("slider", position, value.ToString(), null);
			if (Host.slid == null) return value;
			float v = Mathf.Clamp(Host.slid.Value, leftValue, rightValue);
			Host.slid = null;
			return v;
		}

		public static string TextField(Rect position, string text)
		{
			Record("textfield", position, text, null);
			if (Host.typed == null) return text;
			string t = Host.typed;
			Host.typed = null;
			return t;
		}

		/// <summary>
		/// The name is stored but never tied to a control, so clicks don't move focus here as they
		/// do in Unity; only FocusControl changes it.
		/// </summary>
		public static void SetNextControlName(string name) { nextName = name; }
		public static string GetNameOfFocusedControl() { return focused; }
		public static void FocusControl(string name) { focused = name; }
	}

	/// <summary>Automatic layout: controls stack down the left edge in 200x22 slots, side by side
	/// inside a horizontal group.</summary>
	public static class GUILayout
	{
		private static float x, y, rowHeight;
		private static bool horizontal;

		internal static void Begin() { x = y = 0; horizontal = false; }

		private static Rect Next()
		{
			Rect r = new Rect(x, y, 200, 22);
			if (horizontal) { x += 204; rowHeight = 22; }
			else y += 26;
			return r;
		}

		public static void Label(string text) { GUI.Label(Next(), text); }
		public static bool Button(string text) { return GUI.Button(Next(), text); }

		public static void BeginHorizontal() { horizontal = true; rowHeight = 0; }

		public static void EndHorizontal()
		{
			horizontal = false;
			x = 0;
			y += rowHeight + 4;
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		private static void Record(string kind, Vector3 from, Vector3 to, float radius, string text)
		{
			Host.drawing.Add(new Draw { kind = kind, from = from, to = to, radius = radius, text = text, color = color });
		}

		public static void DrawLine(Vector3 from, Vector3 to) { Record("line", from, to, 0, null); }
		public static void DrawWireSphere(Vector3 center, float radius) { Record("wiresphere", center, center, radius, null); }
		public static void DrawSphere(Vector3 center, float radius) { Record("sphere", center, center, radius, null); }
		public static void DrawIcon(Vector3 center, string name) { Record("icon", center, center, 0, name); }
	}
}
