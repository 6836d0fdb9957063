// Stand-in for UnityEngine's immediate-mode GUI (not Unity's code): nothing is drawn.
namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool stretchWidth { get; set; }
	}

	public class GUISkin : Object
	{
		public GUIStyle label { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption { }

	public class GUI
	{
		static readonly GUISkin s_Skin = new GUISkin();
		public static GUISkin skin { get { return s_Skin; } }
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
	}

	public class GUILayout
	{
		/// <summary>
		/// expand is ignored; Unity's option carries that flag to the layout.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
	}
}
