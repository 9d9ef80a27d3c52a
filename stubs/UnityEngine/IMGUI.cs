// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle): what an OnGUI pass draws goes to the host, and the host's taps and typing come back from the controls.
namespace UnityEngine
{
	public class GUIStyle
	{
		public Font font { get; set; }
		public int fontSize { get; set; }
		// Styles only change the look: a named one is a plain style here.
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle button { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle textField { get; } = new GUIStyle();
		public GUIStyle toggle { get; } = new GUIStyle();
	}

	// Controls report to the host (Host.GuiButton/GuiLabel/GuiTextField): a button or toggle is
	// named by its text, else its image's name, else "Button1", "Button2"... by its order in the pass.
	public static class GUI
	{
		static int unnamed, unnamedFrame = -1;

		public static GUISkin skin { get; } = new GUISkin();

		static string Named(string name)
		{
			if (unnamedFrame != Time.frameCount)
			{
				unnamedFrame = Time.frameCount;
				unnamed = 0;
			}
			return name != "" ? name : "Button" + ++unnamed;
		}
		static string NameOf(Texture image) { return image != null ? image.name : ""; }

		public static void Label(Rect position, string text) { Host.GuiLabel(text); }
		public static void Label(Rect position, Texture image) { Host.GuiLabel(NameOf(image)); }
		public static void Box(Rect position, string text) { Host.GuiLabel(text); }
		public static void Box(Rect position, Texture image) { Host.GuiLabel(NameOf(image)); }

		public static bool Button(Rect position, string text) { return Host.GuiButton(Named(text ?? "")); }
		public static bool Button(Rect position, Texture image) { return Host.GuiButton(Named(NameOf(image))); }

		// A tap flips it.
		public static bool Toggle(Rect position, bool value, string text) { return Host.GuiButton(Named(text ?? "")) ? !value : value; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, text); }

		public static string TextField(Rect position, string text) { return Host.GuiTextField(text); }

		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, string text) { Host.GuiLabel(text); }
		public static void EndGroup() { }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
