// The first screens: splash, first-run options, main menu, death and end screens, the game's start.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Exact match against a whole drawn GUI line, so part of a line never counts.
	/// </summary>
	static bool Drawn(string line) { return GUI.Lines.Contains(line); }
	/// <summary>
	/// World position of the named object; the name has to exist in the loaded scene, or Find
	/// returns null and this throws.
	/// </summary>
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

	// The desktop's mode in a window, as a fresh start finds the screen.
	static void Start(int scene) { Screen.SetResolution(1280, 720, false); TestGame.Start(scene); }

	[Fact]
	public void Splash_FadesIn_ThenSendsAFirstTimePlayerToTheOptions_SavingTheDesktopMode()
	{
		// Scene 0 is the splash. TestGame.Start wiped the prefs, so there is no _gama key and the
		// player counts as first-time.
		Start(0);
		TestGame.Do("wait 1");
		// One second in, the fade texture is drawn at alpha 0.70. Five seconds later the splash
		// has moved on to scene 5, the first-run options.
		Assert.Contains("{texture fadeBlack alpha 0.70}", GUI.Lines);
		TestGame.Do("wait 5");
		Assert.Equal(5, Engine.LoadedLevel);
		// Index 5 and fullscreen 1 are the desktop's mode, saved in place of the 1280x720 window
		// that Start set, and the screen itself goes fullscreen.
		Assert.Equal(5, PlayerPrefs.GetInt("_resolution"));
		Assert.Equal(1, PlayerPrefs.GetInt("_fullscreen"));
		Assert.True(Screen.fullScreen);
	}

	[Fact]
	public void AMistypedValueIsAnsweredAndTheNextCommandStillRuns()
	{
		Start(0);
		// Console output is captured and put back in the finally block, so a throwing Main still
		// leaves later tests writing to the real console.
		var output = new System.IO.StringWriter();
		var stdout = Console.Out;
		Console.SetOut(output);
		// Three commands on stdin: a bad number, an axis without its value, then a valid wait.
		// Main reports each error and keeps reading, and the final wait 6 still carries the splash
		// to scene 5.
		Console.SetIn(new System.IO.StringReader("wait abc\naxis Vertical\nwait 6\n"));
		try { Program.Main(new string[0]); }
		finally { Console.SetOut(stdout); }
		Assert.Contains("wait: The input string 'abc' was not in a correct format.", output.ToString());
		Assert.Contains("axis: a value is missing", output.ToString());
		Assert.Equal(5, Engine.LoadedLevel);
	}

	[Fact]
	public void Splash_SendsAReturningPlayerToTheMenu()
	{
		Start(0);
		// Any saved _gama marks a returning player: the splash then goes to the menu, scene 1, and
		// saves no resolution.
		PlayerPrefs.SetFloat("_gama", 0.5f);
		TestGame.Do("wait 6");
		Assert.Equal(1, Engine.LoadedLevel);
		Assert.False(PlayerPrefs.HasKey("_resolution"));
	}

	[Fact]
	public void FirstRunOptions_SlidersOpenAtSavedValues_DragLive_ContinueSavesAndMakesAReturningPlayer()
	{
		// The prefs are written after Start wiped them. Scene 5 is then loaded again so its
		// sliders read them on their first frame.
		Start(5);
		PlayerPrefs.SetFloat("_gama", 0.5f);
		PlayerPrefs.SetFloat("_soundlevel", 0.25f);
		PlayerPrefs.SetFloat("_sensitivity", 0.75f);
		Engine.LoadScene(5);
		TestGame.Frames(1);
		// Each handle opens at its saved value between the scene's start and end markers; only the
		// axis the slider runs along is checked.
		Assert.Equal(0f, At("BrightnessSlider").z, 3);
		Assert.Equal(0.5f, At("SoundSlider").z, 3);
		Assert.Equal(1.5f, At("SensitivitySlider").x, 3);
		Assert.Equal(0.25f, AudioListener.volume, 3);

		// Each drag moves a slider to a marker's screen point. The Replace calls turn
		// "BrightnessEnd" into "BrightnessSlider" and "SoundStart" into "SoundSlider". Invariant
		// formatting keeps a dot as the decimal point whatever the culture.
		foreach (var drag in new[] { "BrightnessEnd", "SoundStart", "SensitivityEnd" })
		{
			var p = Camera.main.WorldToScreenPoint(At(drag));
			TestGame.Do(FormattableString.Invariant($"drag {drag.Replace("End", "").Replace("Start", "")}Slider {p.x} {p.y}"));
		}
		// Dragging applies brightness and volume at once but saves nothing: the prefs keep 0.5,
		// 0.25 and 0.75 until Continue.
		Assert.Equal(1f, RenderSettings.ambientLight.r, 3);
		Assert.Equal(0f, AudioListener.volume, 3);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("_gama"), 3);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("_soundlevel"), 3);
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("_sensitivity"), 3);

		// Continue saves the dragged values (brightness 1, sound 0, sensitivity 1) and goes to the
		// menu. A second splash run then treats the player as returning.
		TestGame.Do("click Continue");
		Assert.Equal(1, Engine.LoadedLevel);
		Assert.Equal(1f, PlayerPrefs.GetFloat("_gama"), 3);
		Assert.Equal(0f, PlayerPrefs.GetFloat("_soundlevel"), 3);
		Assert.Equal(1f, PlayerPrefs.GetFloat("_sensitivity"), 3);
		Engine.LoadScene(0);
		TestGame.Do("wait 6");
		Assert.Equal(1, Engine.LoadedLevel);
		Assert.Equal(0, Engine.ExceptionCount);

		// Markers on the negative side of their axes: the handles open where a drag would read the saved values.
		PlayerPrefs.SetFloat("_soundlevel", 0.25f);
		PlayerPrefs.SetFloat("_sensitivity", 0.75f);
		Engine.LoadScene(5);
		// With the sound markers at z -1 and -3, a saved 0.25 gives -1 + 0.25 × (-3 - -1) = -1.5.
		GameObject.Find("SoundStart").transform.position = new Vector3(0f, 1f, -1f);
		GameObject.Find("SoundEnd").transform.position = new Vector3(0f, 1f, -3f);
		GameObject.Find("SensitivityStart").transform.position = new Vector3(-2f, -1f, -2f);
		TestGame.Frames(1);
		Assert.Equal(-1.5f, At("SoundSlider").z, 3);
		Assert.Equal(1f, At("SensitivitySlider").x, 3);
	}

	[Fact]
	public void MainMenu_StartShowsInstructions_ProceedPlaysAndLoadsTheGameBehindTheBar_ExitQuits()
	{
		Start(1);
		// Start game first shows the instructions fully opaque. Proceed then plays menuStart,
		// draws the loading bar at 100% across a 1920-wide box, and loads scene 2.
		TestGame.Do("click Start game");
		Assert.Contains("{texture instructions alpha 1.00}", GUI.Lines);
		TestGame.Do("click Proceed ->");
		Assert.True(TestGame.Logged("Sound: menuStart on MainMenu"));
		Assert.True(Drawn("100%") && Drawn("[box width=1920]"));
		Assert.Equal(2, Engine.LoadedLevel);

		// A fresh start, since the first part has left scene 2 loaded.
		Start(1);
		TestGame.Do("click Exit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TheKeysHintShowsInAFirstTimePlayersFirstGameOnly()
	{
		// The whole first-time path: splash to options, Continue to the menu, then into the game,
		// where the keys hint is drawn on the first frame.
		Start(0);
		TestGame.Do("wait 6");
		TestGame.Do("click Continue");
		TestGame.Do("click Start game");
		TestGame.Do("click Proceed ->");
		TestGame.Frames(1);
		Assert.Contains("{texture tutorialKeys}", GUI.Lines);
		// Scene 3 is the death screen. Retry reloads the game in the same session, and the hint is
		// no longer drawn.
		Application.LoadLevel(3);
		TestGame.Frames(1);
		TestGame.Do("click Retry");
		Assert.Equal(2, Engine.LoadedLevel);
		Assert.DoesNotContain("{texture tutorialKeys}", GUI.Lines);
	}

	[Fact]
	public void MainMenuOptions_ResolutionWrapsAroundBothWays_QualityStopsAtItsEnds()
	{
		Start(1);
		// Quality starts at level 5, Fantastic, the top of the list; the resolution list opens on
		// the desktop's 1920x1080.
		QualitySettings.SetQualityLevel(5);
		TestGame.Do("click Options");
		Assert.True(Drawn("1920x1080"));
		// Plain > steps the resolution and "> 2" steps the quality. Past the last mode the
		// resolution wraps to 800x600, while quality stays at Fantastic; < then wraps back to
		// 1920x1080.
		TestGame.Do("click >");
		TestGame.Do("click > 2");
		Assert.True(Drawn("800x600") && Drawn("Fantastic"));
		TestGame.Do("click <");
		Assert.True(Drawn("1920x1080"));
		// Six steps down from level 5 reach level 0, Fastest, the sixth click pressing against the
		// bottom end.
		for (int i = 0; i < 6; i++) TestGame.Do("click < 2");
		Assert.True(Drawn("Fastest"));
	}

	[Fact]
	public void MainMenuOptions_CancelPutsBackTheSavedValues_SaveKeepsThem()
	{
		Start(1);
		// Saved values are written and the menu reloaded so Options opens on brightness 0.2, sound
		// 0.9 and mode index 5 fullscreen.
		PlayerPrefs.SetFloat("_gama", 0.2f);
		PlayerPrefs.SetFloat("_soundlevel", 0.9f);
		PlayerPrefs.SetInt("_resolution", 5);
		PlayerPrefs.SetInt("_fullscreen", 1);
		Engine.LoadScene(1);
		TestGame.Do("click Options");
		// < moves from index 5 to 4, the 1600-wide mode. Sliders 1 and 2 are brightness and sound,
		// applied live.
		TestGame.Do("click <");
		TestGame.Do("slide 1 0.8");
		TestGame.Do("slide 2 0.3");
		Assert.Equal(0.8f, RenderSettings.ambientLight.r, 3);
		Assert.Equal(0.3f, AudioListener.volume, 3);
		// Apply switches the screen at once without saving. Cancel returns it to 1920 and the
		// sliders' effects to the saved 0.2 and 0.9, leaving the prefs untouched.
		TestGame.Do("click Apply");
		Assert.True(Screen.width == 1600 && Screen.fullScreen);
		TestGame.Do("click Cancel");
		Assert.Equal(0.2f, RenderSettings.ambientLight.r, 3);
		Assert.Equal(0.9f, AudioListener.volume, 3);
		Assert.Equal(1920, Screen.width);
		Assert.Equal(new[] { 0.2f, 0.9f }, new[] { PlayerPrefs.GetFloat("_gama"), PlayerPrefs.GetFloat("_soundlevel") });

		// This time Yes follows the mode change. Save then writes index 4 with fullscreen 0, the
		// screen stays windowed at 1600, and the Options menu is still drawn.
		TestGame.Do("click Options");
		TestGame.Do("click <");
		TestGame.Do("click Yes");
		TestGame.Do("slide 1 0.8");
		TestGame.Do("slide 2 0.3");
		TestGame.Do("click Save");
		Assert.Equal(new[] { 0.8f, 0.3f }, new[] { PlayerPrefs.GetFloat("_gama"), PlayerPrefs.GetFloat("_soundlevel") });
		Assert.Equal(new[] { 4, 0 }, new[] { PlayerPrefs.GetInt("_resolution"), PlayerPrefs.GetInt("_fullscreen") });
		Assert.True(Screen.width == 1600 && !Screen.fullScreen);
		Assert.True(Drawn("[Options]"));

		// A saved mode the display no longer lists gives way to the desktop's, on opening and on Cancel.
		PlayerPrefs.SetInt("_resolution", 9);
		// Index 9 is beyond the listed modes: Options shows 1920x1080 instead, and Cancel saves
		// index 5 without an exception.
		Engine.LoadScene(1);
		TestGame.Do("click Options");
		Assert.True(Drawn("1920x1080"));
		TestGame.Do("click Cancel");
		Assert.Equal(5, PlayerPrefs.GetInt("_resolution"));
		Assert.False(TestGame.Logged("Exception"));
	}

	// Each button first removes the audio object the game keeps across loads.
	[Theory]
	[InlineData(3, "Retry", 2)]
	[InlineData(3, "MAiN mEnu", 1)]
	[InlineData(4, "MAiN meNu", 1)]
	[InlineData(4, "exIT", 4)]
	public void DeathAndEndScreens_ButtonsRemoveTheGameAudio_ThenGoOn(int screen, string button, int next)
	{
		// The game scene creates the object tagged Audio, which is still there once the death
		// screen (3) or the end screen (4) is loaded.
		Start(2);
		var audio = GameObject.FindGameObjectWithTag("Audio");
		Application.LoadLevel(screen);
		TestGame.Frames(1);
		Assert.True(Screen.showCursor && !Screen.lockCursor);
		Assert.True(audio);
		TestGame.Do("click " + button);
		// A destroyed object converts to false, so this checks that the click destroyed the audio.
		// exIT quits instead of loading, so scene 4 stays loaded.
		Assert.False(audio);
		Assert.Equal(next, Engine.LoadedLevel);
		Assert.Equal(next == 4, Engine.QuitRequested);
	}

	[Fact]
	public void GameScene_Starts_PlayerAndEntrancePlaced_CursorLocked_BlindfoldDrawn()
	{
		Start(2);
		TestGame.Frames(2);
		// The player starts one unit up and one behind the entrance at the origin, with the cursor
		// locked and the blindfold fully opaque.
		Assert.Equal(new Vector3(0f, 1f, -1f), GameObject.FindGameObjectWithTag("Player").transform.position);
		Assert.Equal(Vector3.zero, GameObject.Find("entrance").transform.position);
		Assert.True(Screen.lockCursor && !Screen.showCursor);
		Assert.Contains("{texture blindfold alpha 1.00}", GUI.Lines);
		Assert.Equal(0, Engine.ExceptionCount);
	}
}
