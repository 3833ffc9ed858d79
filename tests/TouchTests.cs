// The small scripts: hints and touches, the death drag, the decor and the debug tools.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TouchTests
{
	/// <summary>
	/// Exact match against a whole drawn GUI line.
	/// </summary>
	static bool Shown(string line) { return GUI.Lines.Contains(line); }
	static int Count(Func<string, bool> which) { return TestGame.Log.Count(which); }
	// One of the game's block prefabs, placed away from the map and named as the map names it.
	static GameObject Place(string block, float x, float z)
	{
		// Unlike the Place in ObjectiveTests, this runs no frame; the tests call TestGame.Frames
		// after placing.
		var placed = (GameObject)UnityEngine.Object.Instantiate(MapManager.Instance.normalBlocks.Find(b => b.name == block), new Vector3(x, 0f, z), Quaternion.identity);
		placed.name = block;
		return placed;
	}

	[Fact]
	public void CrouchHintShowsThreeSecondsOnce()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Assert.False(Shown("to Crouch"));
		// At z 2.3 in the entrance the hint shows with its key icon. It lasts between 2.9 and 3.1
		// s and does not come back on a second visit.
		TestGame.Do("move Player 0 1 2.3");
		Assert.True(Shown("{texture crouchKey alpha 1.00}") && Shown("to Crouch"));
		TestGame.Do("wait 2.9");
		Assert.True(Shown("to Crouch"));
		TestGame.Do("wait 0.2");
		Assert.False(Shown("to Crouch"));
		TestGame.Do("move Player 0 1 -1");
		TestGame.Do("move Player 0 1 2.3");
		Assert.False(Shown("to Crouch"));
	}

	[Fact]
	public void BarsRattleWhenFacedNeverOverAnother()
	{
		TestGame.Start(2);
		// Only the placed block's bars count: the map may draw another 3wayBarred back to back, its bars on the same spot.
		Place("3wayBarred", 0f, 60f).transform.FindChild("BarsRattle").name = "PlacedBars";
		TestGame.Frames(2);
		// Counts only sounds on the renamed bars; the suffix check leaves out any other block's
		// bars.
		Func<int> rattles = () => Count(l => l.StartsWith("Sound: bars") && l.EndsWith(" on PlacedBars"));
		// Coming within reach of the bars rattles them once.
		TestGame.Do("move Player 0 1 58");
		Assert.Equal(1, rattles());
		TestGame.Do("look 0 1 57");
		// A Use press right away adds no rattle and one after 1.5 s does. Facing away at z 70 adds
		// none, and leaving to z 55 and coming back rattles once more.
		TestGame.Do("press Use");
		Assert.Equal(1, rattles());
		TestGame.Do("wait 1.5");
		TestGame.Do("press Use");
		Assert.Equal(2, rattles());
		TestGame.Do("look 0 1 70");
		TestGame.Do("wait 1.5");
		TestGame.Do("press Use");
		Assert.Equal(2, rattles());
		TestGame.Do("move Player 0 1 55");
		TestGame.Do("move Player 0 1 58");
		Assert.Equal(3, rattles());
	}

	[Fact]
	public void FootstepsSoundOfTheFloorUnderfootAndOfConcreteOnceItIsLeft()
	{
		TestGame.Start(2);
		Place("straightTunnel", 0f, 60f);
		Place("waterPumpRoom", 30f, 60f);
		TestGame.Frames(2);
		foreach (var floor in new[] { "0 1 60 Dirt", "30 1 60 Water", "0 1 -1 Concrete" })
		{
			// Each entry is "x y z Floor": "0 1 60 Dirt" moves the player to 0 1 60 and expects
			// every step sound to start with "Sound: stepDirt".
			TestGame.Do("move Player " + floor.Substring(0, floor.LastIndexOf(' ')));
			// The log is cleared after the move, so only the steps of the one-second walk are
			// checked.
			TestGame.Log.Clear();
			TestGame.Do("axis Vertical 1");
			TestGame.Do("wait 1");
			TestGame.Do("axis Vertical 0");
			var steps = TestGame.Log.Where(l => l.StartsWith("Sound: step")).ToList();
			Assert.NotEmpty(steps);
			Assert.All(steps, s => Assert.StartsWith("Sound: step" + floor.Substring(floor.LastIndexOf(' ') + 1), s));
		}
	}

	[Fact]
	public void DeathDragsTwentyTimesThenMenuWithoutAudio()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		// Scene 3 is the death screen. The Audio object from the game scene is still there until
		// the screen moves on to the menu.
		Application.LoadLevel(3);
		TestGame.Frames(2);
		Assert.NotNull(GameObject.FindGameObjectWithTag("Audio"));
		Assert.True(Shown("[Retry]"));
		var cam = Camera.main.transform;
		var at = cam.position;
		// Frames run until the menu scene is logged; at keeps the camera position from the frame
		// before.
		while (!TestGame.Logged("Scene: 1 menu")) { TestGame.Frames(1); at = cam.position; }
		// Twenty drags done, each eased to within 0.05 of its unit.
		Assert.InRange(at.x, -20f, -19f);
		Assert.Equal(0.13f, at.y, 3);
		Assert.Null(GameObject.FindGameObjectWithTag("Audio"));
		// The assertion message dumps the whole log if any exception was logged.
		Assert.False(TestGame.Logged("Exception"), string.Join("\n", TestGame.Log));
	}

	[Fact]
	public void TheMenuPlaysItsTracksOneAfterAnotherUnderASpriteSheetOfNoise()
	{
		TestGame.Start(1);
		// Ten cells a second over 4 x 4 cells: the sixth, the seventh, then the sixth again after 1.6 s.
		TestGame.Frames(16);
		Assert.True(Shown("{texture noiseSheet at 0.25,0.50 alpha 1.00}"));
		TestGame.Frames(3);
		Assert.True(Shown("{texture noiseSheet at 0.50,0.50 alpha 1.00}"));
		TestGame.Frames(45);
		Assert.True(Shown("{texture noiseSheet at 0.25,0.50 alpha 1.00}"));
		// At this point one track has played on MenuMusic. After 60 more seconds, three menuTrack
		// sounds have been logged in all.
		Assert.Equal(1, Count(l => l.StartsWith("Sound: menuTrack") && l.EndsWith(" on MenuMusic")));
		TestGame.Do("wait 60");
		Assert.Equal(3, Count(l => l.StartsWith("Sound: menuTrack")));
	}

	[Fact]
	public void MaggotsKeepTheirNumberInTheDeadEndsBoxAndEachGoesAfterFourSeconds()
	{
		TestGame.Start(2);
		Place("deadEnd", 0f, 60f);
		var nest = GameObject.Find("Vexter").GetComponent<Vexter>();
		TestGame.Frames(6);
		var first = nest.maggots.ToList();
		Assert.Equal(5, first.Count);
		// The box spans z 61.5 to 62.5, which is 1.5 to 2.5 units into the block placed at z 60.
		Assert.All(first, m => { var p = m.transform.position; Assert.True(p.x >= -1f && p.x <= 1f && p.y >= 0f && p.y <= 0.2f && p.z >= 61.5f && p.z <= 62.5f); });
		Assert.True(TestGame.Logged("Animation: idle on Maggot(Clone)"));
		TestGame.Do("wait 3.7");
		Assert.All(first, m => Assert.True(m != null));
		// Over the next 60 frames each of the first maggots goes at its four seconds and is
		// replaced, the count never below 4. By the end none of the first five remain, and five
		// Spider objects are live.
		for (int i = 0; i < 60; i++)
		{
			TestGame.Frames(1);
			Assert.InRange(nest.maggots.Count, 4, 5);
		}
		Assert.All(first, m => Assert.True(m == null));
		Assert.Equal(5, Engine.LiveObjects().Count(o => o.GetComponent<Spider>() != null));
	}

	[Fact]
	public void TheCreaturesShadowWalksTwentyFourUnitsAndBackOnTheDeathScreen()
	{
		TestGame.Start(3);
		var shadow = GameObject.Find("CreatureShadow").transform;
		float min = 99f, max = -99f;
		// The first 200 of the 370 frames catch the far end near x -22 and the rest catch the
		// return near x 2, 24 units apart.
		for (int i = 0; i < 370; i++)
		{
			TestGame.Frames(1);
			if (i < 200) min = Mathf.Min(min, shadow.position.x); else max = Mathf.Max(max, shadow.position.x);
		}
		Assert.InRange(min, -22.05f, -21.95f);
		Assert.InRange(max, 1.95f, 2.05f);
		Assert.Equal(3f, shadow.animation["Floor_Walk"].speed);
		Assert.False(TestGame.Logged("Exception"));
	}

	[Fact]
	public void EditorFlagsPlayTheCreaturesBlendAndSpawnACubeOnce()
	{
		TestGame.Start(2);
		MapManager.Instance.CreatureGO.SetActive(true);
		TestGame.Frames(2);
		TestGame.Log.Clear();
		// The set command takes an object, a component, a member and a value. Setting reset and
		// then blend logs Idle then Walk, and blend reads false afterwards.
		TestGame.Do("set Creature AnimationBlend reset true");
		TestGame.Do("set Creature AnimationBlend blend true");
		Assert.Equal(new[] { "Animation: Idle on Creature", "Animation: Walk on Creature" }, TestGame.Log.Where(l => l.StartsWith("Animation:")));
		Assert.False(MapManager.Instance.CreatureGO.GetComponent<AnimationBlend>().blend);
		// spawn makes one unparented Cube at (0, 1.7, 1). A member name the component lacks comes
		// back as an error string.
		TestGame.Do("set MainCamera SpawnPos spawn true");
		TestGame.Frames(1);
		var cube = GameObject.Find("Cube").transform;
		Assert.Null(cube.parent);
		Assert.True(Vector3.Distance(new Vector3(0f, 1.7f, 1f), cube.position) < 0.001f);
		Assert.Single(Engine.LiveObjects(), o => o.name == "Cube");
		Assert.Equal("no field or property spawned on SpawnPos", TestGame.Do("set MainCamera SpawnPos spawned true"));
	}

	[Fact]
	public void DebugAreasLogOnlyWhenTickedAndErrorsAlways()
	{
		// With BlockSpawn ticked its messages are logged and other areas' are not. Unticked, they
		// stop, but CreatureDebugError still logs.
		TestGame.Start(2, "BlockSpawn");
		Assert.True(TestGame.Logged("BlockSpawn-> Spawned entrance block on game start"));
		Assert.False(TestGame.Logged("Player-> "));
		TestGame.Start(2);
		Assert.False(TestGame.Logged("BlockSpawn-> "));
		DebugManager.Instance.CreatureDebugError("lost");
		Assert.True(TestGame.Logged("Error: Creature-> lost"));
	}

	[Fact]
	public void RayToolsLogWhatTheirRaysMeetOnceTurnedOn()
	{
		TestGame.Start(2);
		Place("3wayBarred", 0f, 60f);
		var creature = MapManager.Instance.CreatureGO;
		// The creature stands three units in front of the player at z -1, facing the same way as
		// the bars at z 60.
		creature.transform.position = new Vector3(0f, 1f, 2f);
		creature.SetActive(true);
		TestGame.Frames(2);
		// Contains here matches whole log lines, so before the tools are turned on neither name
		// has been logged as a line of its own.
		Assert.False(TestGame.Log.Contains("BarsRattle") || TestGame.Log.Contains("Player(Clone)"));
		TestGame.Do("set Creature RaycastTest _active true");
		Assert.Contains("Player(Clone)", TestGame.Log);
		TestGame.Do("set CreatureBarsEvent Ray2Test enabled true");
		// The first thing on the line behind the bars: the rattle's trigger sphere in front of them.
		Assert.Contains("BarsRattle", TestGame.Log);
		Assert.Equal(180f, GameObject.Find("CreatureBarsEvent").GetComponent<Ray2Test>().angle, 3);
		// Away from everything its ray meets nothing, and it goes on.
		TestGame.Do("move CreatureBarsEvent 500 1 500");
		TestGame.Frames(2);
		Assert.False(TestGame.Logged("Exception:"));
	}

	[Fact]
	public void MicroTestRecordsTheMicrophoneAndLogsItsLoudness()
	{
		TestGame.Start(2);
		// One second of a 440 Hz tone at half scale, PCM 16-bit mono at 8 kHz.
		var wav = new MemoryStream();
		var w = new BinaryWriter(wav);
		w.Write("RIFF".ToCharArray()); w.Write(36 + 16000); w.Write("WAVEfmt ".ToCharArray());
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
		w.Write("data".ToCharArray()); w.Write(16000);
		for (int i = 0; i < 8000; i++) w.Write((short)(16384 * Math.Sin(2 * Math.PI * 440 * i / 8000)));
		Microphone.SourceFile = Path.Combine(Path.GetTempPath(), "touch-tests-mic.wav");
		File.WriteAllBytes(Microphone.SourceFile, wav.ToArray());
		TestGame.Frames(2);
		TestGame.Do("menu Microphone MicroLoudness MicroTest");
		TestGame.Frames(2);
		// The mean of |sin| at half scale, times the sensitivity of 100.
		Assert.InRange(GameObject.Find("Microphone").GetComponent<MicroLoudness>().loudness, 30f, 34f);
		Assert.Contains(TestGame.Log, l => float.TryParse(l, out float v) && v > 1f);
		Microphone.SourceFile = "";
	}
}
