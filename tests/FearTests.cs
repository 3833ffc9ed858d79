// Fear, the player, sound and pause on the example's game scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using L = SanityManager.SanityLevel;

/// <summary>
/// Checks fear, movement, sound, the GUI and pause on scene 2. Timed checks go through Wait, which
/// also fails on any logged exception.
/// </summary>
public class FearTests
{
	static SanityManager San { get { return SanityManager.Instance; } }
	static PlayerController Player { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>(); } }
	static void Game() { TestGame.Start(2); TestGame.Frames(2); }
	static void Wait(float s) { TestGame.Do("wait " + s); Assert.False(TestGame.Logged("Exception:")); }
	static int Count(string text) { return TestGame.Log.Count(l => l.Contains(text)); }
	/// <summary>
	/// DeltaAngle folds the camera's roll into -180..180 before taking its size; for example, 359°
	/// gives 1°.
	/// </summary>
	static float Roll() { return Mathf.Abs(Mathf.DeltaAngle(0f, Camera.main.transform.localEulerAngles.z)); }
	static GameObject[] Live(string name) { return Engine.LiveObjects().Where(g => g.name == name).ToArray(); }
	// How far the player walks forward in a second.
	static float Walked()
	{
		TestGame.Do("axis Vertical 1");
		float z = Player.transform.position.z;
		Wait(1f);
		z = Player.transform.position.z - z;
		// Letting go of the axis keeps the walk from running on into the following waits.
		TestGame.Do("axis Vertical 0");
		return z;
	}
	/// <summary>
	/// GUI.Lines holds the text of each draw; textures show up as "{texture name …}" entries.
	/// </summary>
	static bool Drawn(string text) { return GUI.Lines.Any(l => l.Contains(text)); }

	[Fact]
	public void AChaseStingsAndShakesAndAScarePassesAfterEightSeconds()
	{
		Game();
		San.ScareCharacter(SanityManager.ScareType.Chase);
		Assert.True(Player.BeingChased);
		Wait(1.2f);
		Assert.Equal(1, Count("Sound: chaseSting on Main Camera"));
		Assert.True(Roll() > 1f);
		Wait(8f);
		// Four stings by 9.2 s, one in the first 1.2 s, and the chase is over by then.
		Assert.Equal(4, Count("Sound: chaseSting"));
		Assert.False(Player.BeingChased);
		San.ScareCharacter(SanityManager.ScareType.Strong);
		Assert.Equal(L.Scared, San.CharacterSanityLevel);
		Wait(2f);
		// Two seconds after a strong scare the view is widened to 90°. Seven seconds later it is
		// easing back, between 70° and 89°.
		Assert.Equal(90f, Camera.main.fieldOfView, 1);
		Wait(7f);
		Assert.InRange(Camera.main.fieldOfView, 70f, 89f);

		// A chase lost while its stings still sound ends there, its volume back for the next one.
		San.ScareCharacter(SanityManager.ScareType.Chase);
		Wait(3.2f);
		San.StopChasing();
		Assert.False(Player.BeingChased);
		// Stopping mid-chase puts the sting source's volume back to the ChaseSFX setting.
		Assert.Equal(AudioManager.Instance.ChaseSFX.Volume, San.audio.volume);
	}

	[Fact]
	public void AScareClimbsOneLevelAndSnapsToItsThreshold()
	{
		Game();
		// 100 is too little for a weak scare to lift the player out of Sane.
		San._sanityValue = 100f;
		San.ScareCharacter(SanityManager.ScareType.Weak);
		Assert.Equal(L.Sane, San.CharacterSanityLevel);
		foreach (var level in new[] { L.Scared, L.Terrified, L.Insane })
		{
			// However high the value, one scare raises the level by one and sets the value to that
			// level's enum number, as the next assert shows.
			San._sanityValue = 5000f;
			San.ScareCharacter(SanityManager.ScareType.Weak);
			Assert.Equal(level, San.CharacterSanityLevel);
			Assert.Equal((float)level, San._sanityValue);
		}
		San.ObjectiveDone(SanityManager.ObjectiveType.Keys);
		// Starting from the Insane threshold the loop left, finding the keys brings the value to
		// 600.
		Assert.Equal(600f, San._sanityValue);
	}

	[Fact]
	public void InsaneShakesAndDarkensUntilTheFaintBringsScaredBack()
	{
		Game();
		// Three raises take Sane to Insane.
		for (int i = 0; i < 3; i++) San.IncreaseSanityLevel();
		Wait(2f);
		// Insane halves the walk: 1 unit a second here against 2 after the faint.
		Assert.Equal(1f, Walked(), 1);
		Assert.InRange(Player.getFaintProgress(), 0.1f, 0.2f);
		Assert.True(Roll() > 0.1f);
		Assert.InRange(Camera.main.fieldOfView, 100f, 110f);
		Assert.True(Drawn("{texture vignette alpha 0.9"));
		Wait(2.2f);
		Assert.True(TestGame.Logged("Sound: fallDown on AudioManager"));
		Assert.Equal(L.Scared, San.CharacterSanityLevel);
		// The faint leaves the value just above 150, back in Scared.
		Assert.InRange(San._sanityValue, 150f, 151f);
		Assert.Equal(0f, Player.getFaintProgress());
		Assert.True(Roll() < 0.01f);
		Assert.Equal(2f, Walked(), 1);
	}

	[Fact]
	public void EachLevelAddsItsLayerAndRescalesTheOthersAndTheTopTwoGoAtScared()
	{
		Game();
		// Row n gives the expected volume of every layer after n raises: two layers at 0.8, then
		// three at 0.6, then four at 0.4.
		var expected = new[] { new[] { 0.8f, 0.8f }, new[] { 0.6f, 0.6f, 0.6f }, new[] { 0.4f, 0.4f, 0.4f, 0.4f } };
		foreach (var volumes in expected)
		{
			San.IncreaseSanityLevel();
			Wait(3.2f);
			for (int i = 0; i < volumes.Length; i++) Assert.Equal(volumes[i], Live("InsanityLevel" + (i + 1)).Single().audio.volume, 3);
		}
		// Five more seconds at Insane bring the faint, as the test above shows. Back at Scared,
		// layers 1 and 2 return to 0.8 and layers 3 and 4 are removed.
		Wait(5f);
		Assert.Equal(0.8f, Live("InsanityLevel1").Single().audio.volume, 3);
		Assert.Equal(0.8f, Live("InsanityLevel2").Single().audio.volume, 3);
		Assert.Empty(Live("InsanityLevel3").Concat(Live("InsanityLevel4")));
	}

	[Fact]
	public void TheAmbienceCrossfadesAndHandsItsLayerOverAndScaredBringsSoundsBehind()
	{
		Game();
		Wait(28f);
		// Two plays of each loop in 28 s.
		Assert.Equal(2, Count("Sound: base1 on Base1"));
		Assert.Equal(2, Count("Sound: insanity1 on InsanityLevel1"));
		San.IncreaseSanityLevel();
		Wait(31f);
		Assert.Equal(0.8f, Live("InsanityLevel1").Single().audio.volume, 3);
		Assert.True(TestGame.Logged("Sound: environment"));
		// The environment sound stands ten units straight behind the camera.
		var behind = Camera.main.transform.position - Camera.main.transform.forward * 10f;
		Assert.True(Vector3.Distance(behind, GameObject.Find("EnvironmentSound").transform.position) < 0.01f);
	}

	[Fact]
	public void TheDirtTunnelSoundLastsAcrossOverlappingTriggersAndFadesOnceAllAreLeft()
	{
		Game();
		Object.Instantiate(MapManager.Instance.tunnelBlocks.Find(b => b.name == "tunnelCorner"), new Vector3(60f, 0f, 0f), Quaternion.identity);
		// Both points lie in the corner block's overlapping triggers. Entering the second adds no
		// second sound object, and only one dirtTunnel sound is logged.
		foreach (var x in new[] { 57.5f, 61f })
		{
			TestGame.Do("move Player " + x + " 1 -2.5");
			Assert.Single(Live("DirtTunnel"));
		}
		Assert.Equal(1, Count("Sound: dirtTunnel"));
		TestGame.Do("move Player 62 1 2.5");
		Wait(1f);
		Assert.Single(Live("DirtTunnel"));
		TestGame.Do("move Player 30 1 0");
		// Far from every trigger, the sound object has faded out and is gone within 2.1 s.
		Wait(2.1f);
		Assert.Empty(Live("DirtTunnel"));
	}

	[Fact]
	public void RunningOutpacesTheWalkAndLettingGoLeavesThePlayerOutOfBreath()
	{
		Game();
		// Away from the map: a block drawn past the entrance may close the way, and walls stop the walk.
		TestGame.Do("move Player 0 1 100");
		Assert.Equal(2f, Walked(), 1);
		TestGame.Do("hold Run");
		// Holding Run doubles the walk, from 2 to 4 units a second.
		Assert.Equal(4f, Walked(), 1);
		Assert.Equal(0, Count("Sound: breathExhausted"));
		TestGame.Do("hold Run off");
		Assert.Equal(1, Count("Sound: breathExhausted1 on Breath"));
	}

	[Fact]
	public void TheMouseTurnsThePlayerAndTiltsTheCameraFurtherAtAHigherSensitivity()
	{
		float low = 0f;
		foreach (float sensitivity in new[] { 0.1f, 0.9f })
		{
			TestGame.Start(2);
			// Set before the scene reloads, so the new scene reads it.
			PlayerPrefs.SetFloat("_sensitivity", sensitivity);
			Engine.LoadScene(2);
			TestGame.Frames(2);
			TestGame.Do("axis Mouse X 1");
			TestGame.Do("axis Mouse X 0");
			TestGame.Do("axis Mouse Y 1");
			TestGame.Do("axis Mouse Y 0");
			float yaw = Player.transform.eulerAngles.y, pitch = Mathf.DeltaAngle(0f, Camera.main.transform.localEulerAngles.x);
			// Mouse Y tilts the camera up (negative pitch) by the same angle that Mouse X turned
			// the player.
			Assert.Equal(-yaw, pitch, 3);
			// low carries the yaw from the 0.1 run, so the 0.9 run must turn further.
			Assert.True(yaw > low);
			low = yaw;
		}
	}

	[Fact]
	public void BreathsRepeatPauseWhileRunningAndTriggeredOnesPushTheNextBack()
	{
		Game();
		Assert.Equal(1, Count("Sound: breathNormal"));
		TestGame.Do("hold Run");
		Wait(9f);
		// While running, no new normal breath starts; one follows within two frames of letting go.
		Assert.Equal(1, Count("Sound: breathNormal"));
		TestGame.Do("hold Run off");
		TestGame.Frames(2);
		Assert.Equal(2, Count("Sound: breathNormal"));
		BreathManager.Instance.PlayBreath(BreathType.Frighten);
		BreathManager.Instance.PlayBreath(BreathType.Relief);
		BreathManager.Instance.PlayBreath(BreathType.Relief);
		// Frighten plays first, and only one of the two Relief calls is heard.
		Assert.Equal(1, Count("Sound: breathRelief"));
		Wait(4.9f);
		// The triggered breaths push the next normal breath past these 4.9 s.
		Assert.Equal(2, Count("Sound: breathNormal"));
		San.IncreaseSanityLevel();
		Wait(5.2f);
		Assert.True(TestGame.Logged("Sound: breathScared"));
	}

	[Fact]
	public void TheBlindfoldLiftsAfterTheHintOrOnEnter()
	{
		Game();
		Assert.True(Drawn("{texture blindfold") && Drawn("Press Enter to skip"));
		// The blindfold is still drawn at 4.8 s and gone by 8.3 s.
		Wait(4.8f);
		Assert.True(Drawn("{texture blindfold"));
		Wait(3.5f);
		Assert.False(Drawn("{texture blindfold") || Drawn("Press Enter to skip"));
		Game();
		TestGame.Do("key Return");
		// The brightness overlay fades out as the blindfold slides off.
		Wait(1.5f);
		// The fourth space-separated token of the brightness line, without its '}', is parsed with
		// the invariant culture. A value between 0.3 and 0.7 means the overlay is mid-fade.
		Assert.InRange(float.Parse(GUI.Lines.Single(l => l.StartsWith("{texture brightness")).Split(' ')[3].TrimEnd('}'), System.Globalization.CultureInfo.InvariantCulture), 0.3f, 0.7f);
		Wait(1.6f);
		Assert.False(Drawn("{texture blindfold"));
	}

	[Fact]
	public void PauseStopsTimeCountsDownStepsQualityAndResumes()
	{
		Game();
		// This early, losing focus leaves time running; the same command after resuming (below)
		// pauses the game.
		TestGame.Do("focus off");
		Assert.Equal(1f, Time.timeScale);
		TestGame.Do("focus on");
		Wait(5f);
		TestGame.Do("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Screen.showCursor && !Player.enabled && Drawn("in 15 sec"));
		// A real-time sleep, because at time scale 0 only real seconds move the countdown, here
		// from 15 to 14.
		System.Threading.Thread.Sleep(1100);
		TestGame.Do("click <");
		TestGame.Frames(1);
		// The quality name drawn must match the level that the "<" click stepped to.
		Assert.True(Drawn("in 14 sec") && Drawn(QualitySettings.names[QualitySettings.GetQualityLevel()]));
		TestGame.Do("key Escape");
		Assert.True(Time.timeScale == 1f && Player.enabled && !Screen.showCursor);
		TestGame.Do("focus off");
		Assert.Equal(0f, Time.timeScale);
		TestGame.Do("click Main Menu");
		Assert.Equal(1, Application.loadedLevel);
		// Going to the main menu (level 1) restores the time scale.
		Assert.Equal(1f, Time.timeScale);
		// The game's audio stays behind: the next game has one again.
		Assert.Null(GameObject.FindGameObjectWithTag("Audio"));
		TestGame.Do("click Start game");
		TestGame.Do("click Proceed ->");
		// Exactly one audio object in the new game.
		Assert.Single(GameObject.FindGameObjectsWithTag("Audio"));
	}

	[Fact]
	public void SavedOptionsApplyAndScreenshotsSkipTakenNames()
	{
		// The screenshots are written to the working directory, so the test runs in a temporary
		// directory and restores the old one in finally.
		string home = Directory.GetCurrentDirectory(), dir = Directory.CreateTempSubdirectory("shots").FullName;
		try
		{
			Directory.SetCurrentDirectory(dir);
			// An empty screenshot1 is already there, so new shots must skip that name; its length
			// is still 0 afterwards.
			File.WriteAllText("screenshot1.png", "");
			TestGame.Start(2);
			PlayerPrefs.SetFloat("_gama", 0.3f);
			PlayerPrefs.SetFloat("_soundlevel", 0.5f);
			TestGame.Frames(1);
			Assert.Equal(0.3f, RenderSettings.ambientLight.g, 3);
			Assert.Equal(0.5f, AudioListener.volume, 3);
			TestGame.Do("key F11");
			TestGame.Do("key F12");
			Assert.Equal(0, new FileInfo("screenshot1.png").Length);
			Assert.True(File.Exists("screenshot2.png"));
			// Bytes 16..19 of a PNG are its big-endian width: 8 signature bytes, then the IHDR
			// chunk's length and type. The fold gives, for example, 00 00 07 80 → 1920. F12's shot
			// is twice the screen's width.
			Assert.Equal(Screen.width * 2, File.ReadAllBytes("screenshot3.png")[16..20].Aggregate(0, (v, b) => v << 8 | b));
		}
		finally
		{
			// The old directory is restored before the temporary one is deleted.
			Directory.SetCurrentDirectory(home);
			Directory.Delete(dir, true);
		}
	}
}
