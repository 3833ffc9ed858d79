// Stand-in for Unity: immediate-mode GUI (GUI, GUILayout, styles, skins, Graphics.DrawTexture, Event), drawn as text lines.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12 }

	public class Event
	{
		/// <summary>
		/// Unity's Event.current is null outside OnGUI; here it is one shared object, reset to
		/// Repaint each frame.
		/// </summary>
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }
		public static implicit operator GUIStyle(string name) => new GUIStyle(name);
	}

	public class GUISkin
	{
		public string name = "";
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public static Color color = new Color(1f, 1f, 1f, 1f);
		public static int depth;
		public static GUISkin skin;

		static List<string> building = new List<string>();
		static IReadOnlyList<string> published = Array.Empty<string>();
		static readonly Dictionary<string, int> buttonCounts = new Dictionary<string, int>();
		static int sliderCount;
		static string clickText;
		static int clickN;
		static int slideN;
		static float slideValue;

		/// <summary>The last finished frame's lines, in draw order.</summary>
		public static IReadOnlyList<string> Lines => published;

		/// <summary>The n-th button drawn with this text (trimmed) answers true in the next OnGUI pass.</summary>
		public static void Click(string text, int n = 1) { clickText = (text ?? "").Trim(); clickN = n; }

		/// <summary>The n-th slider drawn in the next OnGUI pass returns value.</summary>
		public static void Slide(int n, float value) { slideN = n; slideValue = value; }

		internal static void BeginFrame()
		{
			building = new List<string>();
			buttonCounts.Clear();
			sliderCount = 0;
			Event.current.type = EventType.Repaint;
		}

		internal static void EndFrame()
		{
			foreach (var t in Engine.Live<GUIText>())
				if (t.enabled && !string.IsNullOrEmpty(t.text)) building.Add(t.text);
			foreach (var t in Engine.Live<GUITexture>())
				if (t.enabled && t.texture != null) building.Add("{texture " + t.texture.name + "}");
			published = building.ToArray();
			clickText = null; clickN = 0; slideN = 0;
		}

		internal static bool AddButton(string text)
		{
			text ??= "";
			building.Add("[" + text + "]");
			string key = text.Trim();
			buttonCounts.TryGetValue(key, out int count);
			buttonCounts[key] = ++count;
			return clickText != null && clickText == key && clickN == count;
		}

		internal static void AddLabel(string text) { building.Add(text ?? ""); }

		internal static float AddSlider(float value, float left, float right)
		{
			sliderCount++;
			if (slideN == sliderCount)
				value = Math.Clamp(slideValue, Math.Min(left, right), Math.Max(left, right));
			building.Add("<slider " + sliderCount + ": " + (value + 0f).ToString("F2", CultureInfo.InvariantCulture) + ">");
			return value;
		}

		internal static void AddTexture(Texture image, string part = "", float? alpha = null)
		{
			if (image == null) return;
			building.Add("{texture " + image.name + part + " alpha " + (alpha ?? color.a).ToString("F2", CultureInfo.InvariantCulture) + "}");
		}

		/// <summary>
		/// Position is ignored; the button becomes the line [text] and answers true only for a
		/// press queued by Click, where Unity reacts to the mouse.
		/// </summary>
		public static bool Button(Rect position, string text) => AddButton(text);
		public static void Label(Rect position, string text) => AddLabel(text);

		public static void Box(Rect position, string text)
		{
			string w = position.width.ToString("F0", CultureInfo.InvariantCulture);
			building.Add(string.IsNullOrEmpty(text) ? "[box width=" + w + "]" : "[box " + text + " width=" + w + "]");
		}

		public static void DrawTexture(Rect position, Texture image) => AddTexture(image);
		// A part of the texture shows its offset in texture coordinates: {texture NAME at U,V alpha A}.
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) => AddTexture(image, string.Format(CultureInfo.InvariantCulture, " at {0:F2},{1:F2}", texCoords.x, texCoords.y));
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => GUI.AddButton(text);
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.AddButton(text);
		public static void Label(string text, params GUILayoutOption[] options) => GUI.AddLabel(text);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.AddLabel(text);
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => GUI.AddSlider(value, leftValue, rightValue);
		/// <summary>
		/// Areas, groups and spaces do nothing here, where Unity uses them to place the controls
		/// that follow.
		/// </summary>
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
	}

	public static class Graphics
	{
		// Drawn through a material, a texture shows the alpha of that material's tint.
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) => GUI.AddTexture(texture, "", mat?.GetColor("_TintColor").a);
		/// <summary>
		/// Source rect, borders, color and material are ignored here; Unity draws the chosen part
		/// with them.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat = null) => GUI.AddTexture(texture);
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color, Material mat = null) => GUI.AddTexture(texture);
	}
}
