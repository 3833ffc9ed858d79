// Stand-in for Unity: Input (keys, virtual buttons, axes, mouse) fed by the driver, and the KeyCode enum.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, LeftCommand = 310, LeftWindows = 311, RightCommand = 309, RightWindows = 312,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}

	public static class Input
	{
		// One set of states per kind of input: down/up only in the frame after the change, held while held.
		class States<T>
		{
			readonly HashSet<T> down = new HashSet<T>(), held = new HashSet<T>(), up = new HashSet<T>(), tapped = new HashSet<T>();
			public bool Down(T k) => down.Contains(k);
			public bool Held(T k) => held.Contains(k);
			public bool Up(T k) => up.Contains(k);
			public void Press(T k) { down.Add(k); held.Add(k); tapped.Add(k); }
			public void Hold(T k, bool on)
			{
				if (on && held.Add(k)) down.Add(k);
				else if (!on && held.Remove(k)) up.Add(k);
				tapped.Remove(k);
			}
			public void EndFrame()
			{
				down.Clear(); up.Clear();
				foreach (var k in tapped) { held.Remove(k); up.Add(k); }
				tapped.Clear();
			}
		}

		static readonly States<KeyCode> keys = new States<KeyCode>();
		static readonly States<string> buttons = new States<string>();
		static readonly States<int> mouse = new States<int>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) => keys.Down(key);
		/// <summary>
		/// Any button name is accepted here, and one never pressed reads false; Unity throws for a
		/// button not set up in the input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => buttons.Down(buttonName);
		public static bool GetButton(string buttonName) => buttons.Held(buttonName);
		/// <summary>
		/// An axis reads exactly the value given to SetAxis, or 0 if never set, with no smoothing;
		/// Unity smooths axes and throws for an axis not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
		public static bool GetMouseButtonDown(int button) => mouse.Down(button);
		public static bool GetMouseButton(int button) => mouse.Held(button);
		public static bool GetMouseButtonUp(int button) => mouse.Up(button);

		/// <summary>Driver: key down in the next frame (held that frame), up in the frame after.</summary>
		public static void PressKey(KeyCode key) => keys.Press(key);
		/// <summary>Driver: a virtual button ("Use", "Run", "Jump"...) pressed like PressKey.</summary>
		public static void PressButton(string buttonName) => buttons.Press(buttonName);
		/// <summary>Driver: a virtual button held from the next frame until released.</summary>
		public static void HoldButton(string buttonName, bool held) => buttons.Hold(buttonName, held);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void SetMousePosition(Vector3 position) => mousePosition = position;
		public static void SetMouseButton(int button, bool held) => mouse.Hold(button, held);

		internal static void EndFrame() { keys.EndFrame(); buttons.EndFrame(); mouse.EndFrame(); }
	}
}
