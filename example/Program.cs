// The start: does Unity's part for the game. It registers the build's scenes, loads scene 0 and runs
// the frame loop on commands typed on standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Reads the flags, registers the scenes and loads scene 0. It then runs one command per input
	/// line until "quit", end of input or the engine's quit request, and returns 0 in every case.
	/// </summary>
	public static int Main(string[] args)
	{
		// A flag counts only when a value follows it, so a flag in last place is skipped; if a
		// flag is repeated, its last value wins.
		for (int i = 0; i + 1 < args.Length; i++)
		{
			// "--debug a, b" becomes ["a", "b"]: the value is split on commas and each part
			// trimmed.
			if (args[i] == "--debug") Scenes.DebugAreas = args[i + 1].Split(',').Select(a => a.Trim()).ToArray();
			if (args[i] == "--microphone") Microphone.SourceFile = args[i + 1];
		}
		// Register must come first, because LoadScene(0) starts the scene registered as 0, splash.
		Scenes.Register();
		Engine.LoadScene(0);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			// A value missing or unreadable is answered in a line, and the game goes on.
			try { Console.WriteLine(Run(line)); }
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException || e is InvalidCastException)
			{
				// ArgumentOutOfRangeException also counts as missing. For example, "axis
				// Horizontal" with no value calls Substring(0, -1) and is answered "axis: a value
				// is missing".
				bool missing = e is IndexOutOfRangeException || e is ArgumentOutOfRangeException;
				Console.WriteLine(line.Trim().Split(' ')[0] + ": " + (missing ? "a value is missing" : e.Message));
			}
			// The GUI's drawn lines are printed after every command, whether it answered or
			// failed.
			foreach (var drawn in UnityEngine.GUI.Lines) Console.WriteLine("  | " + drawn);
		}
		return 0;
	}

	/// <summary>
	/// Invariant culture makes a dot the decimal point in any locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Carries out one command; returns what it has to say (empty when nothing).
	public static string Run(string line)
	{
		// A null separator splits on any whitespace and drops empty words; rest is everything
		// after the command word.
		var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "wait":
				Engine.Run(F(words[1]));
				return string.Empty;
			case "click":
				int n = 1;
				var text = rest;
				int space = rest.LastIndexOf(' ');
				// A last word that parses as an integer is the click count, so "click Start Game
				// 2" clicks "Start Game" twice. A failed TryParse leaves n at 0, hence the reset
				// to 1.
				if (space > 0 && int.TryParse(rest.Substring(space + 1), out n)) text = rest.Substring(0, space);
				else n = 1;
				UnityEngine.GUI.Click(text, n);
				Engine.Frame();
				Engine.Frame(); // the frame that draws the click's answer
				return string.Empty;
			case "slide":
				UnityEngine.GUI.Slide(int.Parse(words[1]), F(words[2]));
				Engine.Frame();
				return string.Empty;
			case "key":
				// Key names match KeyCode members regardless of case; an unknown name throws
				// ArgumentException, which Main answers with its message.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Engine.Frame();
				return string.Empty;
			case "press":
				Input.PressButton(words[1]);
				Engine.Frame();
				return string.Empty;
			case "hold":
				// The button is held unless the third word is "off".
				Input.HoldButton(words[1], words.Length < 3 || words[2] != "off");
				Engine.Frame();
				return string.Empty;
			case "axis":
				// The axis name is everything between the command and the last word, so it may
				// contain spaces.
				Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')).Trim(), F(words[words.Length - 1]));
				Engine.Frame();
				return string.Empty;
			case "focus":
				Engine.SetFocus(words[1] == "on");
				Engine.Frame();
				return string.Empty;
			case "move":
			{
				var go = Find(words[1]);
				if (go == null) return "nothing named or tagged " + words[1];
				go.transform.position = new Vector3(F(words[2]), F(words[3]), F(words[4]));
				Engine.Frame();
				return string.Empty;
			}
			case "look":
			{
				var cam = Camera.main;
				if (cam == null) return "no main camera";
				var target = new Vector3(F(words[1]), F(words[2]), F(words[3]));
				cam.transform.rotation = Quaternion.LookRotation(target - cam.transform.position);
				Engine.Frame();
				return string.Empty;
			}
			case "drag":
			{
				var go = Find(words[1]);
				if (go == null || Camera.main == null) return "nothing named or tagged " + words[1];
				// The mouse is pressed over the object's screen point, moved to x y, then
				// released, one frame per step: three frames in all.
				Input.SetMousePosition(Camera.main.WorldToScreenPoint(go.transform.position));
				Input.SetMouseButton(0, true);
				Engine.Frame();
				Input.SetMousePosition(new Vector3(F(words[2]), F(words[3]), 0));
				Engine.Frame();
				Input.SetMouseButton(0, false);
				Engine.Frame();
				return string.Empty;
			}
			case "set":
			case "menu":
			{
				// The editor's part: a script's public field or property set, or its context-menu item run, on an object active or not.
				var go = Find(words[1], Engine.SceneObjects());
				if (go == null) return "nothing named or tagged " + words[1];
				// The script is looked up only when a member name follows it as well.
				var script = words.Length > 3 ? go.GetComponent(words[2]) : null;
				if (script == null) return "no script " + (words.Length > 2 ? words[2] : "") + " on " + words[1];
				var type = script.GetType();
				if (words[0] == "menu")
				{
					// Matches any instance method, public or not, whose ContextMenu item text
					// equals the fourth word; it is invoked with no arguments.
					var item = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == words[3]);
					if (item == null) return "no context menu item " + words[3] + " on " + words[2];
					item.Invoke(script, null);
				}
				else
				{
					// GetField and GetProperty without flags find public members only.
					var field = type.GetField(words[3]);
					var property = type.GetProperty(words[3]);
					var valueType = field != null ? field.FieldType : property != null ? property.PropertyType : null;
					if (valueType == null || words.Length < 5) return "no field or property " + words[3] + " on " + words[2];
					// The value is the single fifth word, converted in invariant culture; a
					// conversion that fails is answered by Main's catch.
					var value = Convert.ChangeType(words[4], valueType, CultureInfo.InvariantCulture);
					if (field != null) field.SetValue(script, value);
					else property.SetValue(script, value);
				}
				Engine.Frame();
				return string.Empty;
			}
			case "list":
				// Gives one "name [tag] position" line per live object whose tag or name equals
				// the second word, or for every object when no second word is given.
				return string.Join("\n", Engine.LiveObjects()
					.Where(g => words.Length < 2 || g.tag == words[1] || g.name == words[1])
					.Select(g => g.name + " [" + g.tag + "] " + g.transform.position));
			default:
				return "unknown command: " + words[0];
		}
	}

	static GameObject Find(string nameOrTag) { return Find(nameOrTag, Engine.LiveObjects()); }
	static GameObject Find(string nameOrTag, IEnumerable<GameObject> among)
	{
		// Tag matches are tried first, so a word that is both one object's tag and another's name
		// finds the tagged object.
		return among.FirstOrDefault(g => g.tag == nameOrTag) ?? among.FirstOrDefault(g => g.name == nameOrTag);
	}
}
