// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIContent): what an OnGUI pass draws goes to the host, and the host's taps and typing come back from the controls.
namespace UnityEngine
{
	public class GUIStyle
	{
		public string name { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle { name = styleName }; }
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle box { get; set; } = "box";
		public GUIStyle button { get; set; } = "button";
		public GUIStyle label { get; set; } = "label";
		public GUIStyle textField { get; set; } = "textfield";
		public GUIStyle toggle { get; set; } = "toggle";
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		// What names the control: its text, else its image's name.
		internal string Name { get { return !string.IsNullOrEmpty(text) ? text : image != null ? image.name : ""; } }
	}

	// Controls report to the host (Host.GuiButton/GuiLabel/GuiTextField): a button or toggle is
	// named by its text, else its image's name, else "Button1", "Button2"... by its order in the pass.
	public static class GUI
	{
		static int unnamed, unnamedFrame = -1;

		public static GUISkin skin { get; set; } = new GUISkin();

		static string Named(GUIContent content)
		{
			if (unnamedFrame != Time.frameCount)
			{
				unnamedFrame = Time.frameCount;
				unnamed = 0;
			}
			string name = content.Name;
			return name != "" ? name : "Button" + ++unnamed;
		}

		public static void Label(Rect position, string text) { Host.GuiLabel(text); }
		public static void Label(Rect position, Texture image) { Host.GuiLabel(new GUIContent(image).Name); }
		public static void Label(Rect position, GUIContent content) { Host.GuiLabel(content.Name); }
		public static void Label(Rect position, string text, GUIStyle style) { Host.GuiLabel(text); }
		public static void Box(Rect position, string text) { Host.GuiLabel(text); }
		public static void Box(Rect position, Texture image) { Host.GuiLabel(new GUIContent(image).Name); }
		public static void Box(Rect position, GUIContent content) { Host.GuiLabel(content.Name); }

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, Texture image) { return Button(position, new GUIContent(image), skin.button); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Host.GuiButton(Named(content)); }

		// A tap flips it.
		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, new GUIContent(text), skin.toggle); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text), style); }
		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) { return Host.GuiButton(Named(content)) ? !value : value; }

		public static string TextField(Rect position, string text) { return Host.GuiTextField(text); }
		public static string TextField(Rect position, string text, int maxLength)
		{
			string t = Host.GuiTextField(text);
			return t.Length > maxLength ? t.Substring(0, maxLength) : t;
		}
		public static string TextField(Rect position, string text, GUIStyle style) { return Host.GuiTextField(text); }

		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, string text) { Host.GuiLabel(text); }
		public static void BeginGroup(Rect position, GUIContent content) { Host.GuiLabel(content.Name); }
		public static void EndGroup() { }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void EndScrollView(bool handleScrollWheel) { }
	}
}
