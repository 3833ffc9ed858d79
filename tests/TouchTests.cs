// The small scripts: hints and touches, the death drag, the decor and the debug tools.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TouchTests
{
	// An object of a test's own scene, its fields set before Awake.
	static GameObject Make(string name, Vector3 at, Action<GameObject> setup)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		setup(go);
		go.SetActive(true);
		return go;
	}
	static bool Shown(string line) { return GUI.Lines.Contains(line); }
	static int Count(Func<string, bool> which) { return TestGame.Log.Count(which); }
	// One of the game's block prefabs, placed away from the map.
	static void Place(string block, float x, float z)
	{
		UnityEngine.Object.Instantiate(MapManager.Instance.normalBlocks.Find(b => b.name == block), new Vector3(x, 0f, z), Quaternion.identity);
	}

	[Fact]
	public void CrouchHintShowsThreeSecondsOnce()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Assert.False(Shown("to Crouch"));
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
		Place("3wayBarred", 0f, 60f);
		TestGame.Frames(2);
		Func<int> rattles = () => Count(l => l.StartsWith("Sound: bars") && l.EndsWith(" on BarsRattle"));
		TestGame.Do("move Player 0 1 58");
		Assert.Equal(1, rattles());
		TestGame.Do("look 0 1 57");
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
			TestGame.Do("move Player " + floor.Substring(0, floor.LastIndexOf(' ')));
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
		Application.LoadLevel(3);
		TestGame.Frames(2);
		Assert.NotNull(GameObject.FindGameObjectWithTag("Audio"));
		Assert.True(Shown("[Retry]"));
		var cam = Camera.main.transform;
		var at = cam.position;
		while (!TestGame.Logged("Scene: 1 menu")) { TestGame.Frames(1); at = cam.position; }
		// Nineteen drags done (each eases to within 0.05 of its unit) and the twentieth begun.
		Assert.InRange(at.x, -19f, -18f);
		Assert.Equal(0.13f, at.y, 3);
		Assert.Null(GameObject.FindGameObjectWithTag("Audio"));
		Assert.False(TestGame.Logged("Exception"), string.Join("\n", TestGame.Log));
	}

	[Fact]
	public void SpriteSheetStepsThroughItsCellsAndTheTintFlickers()
	{
		TestGame.Start(4);
		UnityEngine.Random.seed = 5;
		Make("Sheet", Vector3.zero, g => g.AddComponent<AnimatedTexture>().texture = new Texture2D("sheet"));
		var tint = Make("Lamp", Vector3.zero, g =>
		{
			g.AddComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f));
			g.AddComponent<screenFlicker>();
		}).renderer.material;
		// Ten cells a second over 4 x 4 cells: the sixth, the seventh, then the sixth again after 1.6 s.
		TestGame.Frames(17);
		Assert.True(Shown("{texture sheet at 0.25,0.50 alpha 1.00}"));
		TestGame.Frames(3);
		Assert.True(Shown("{texture sheet at 0.50,0.50 alpha 1.00}"));
		TestGame.Frames(45);
		Assert.True(Shown("{texture sheet at 0.25,0.50 alpha 1.00}"));
		int flickers = 0;
		for (int i = 0; i < 300; i++)
		{
			var before = tint.GetColor("_TintColor");
			TestGame.Frames(1);
			var now = tint.GetColor("_TintColor");
			if (now != before) flickers++;
			Assert.InRange(now.r, 0.1f, 0.6f);
		}
		Assert.InRange(flickers, 60, 120);
	}

	[Fact]
	public void MaggotsKeepTheirNumberInTheBoxAndEachGoesAfterFourSeconds()
	{
		TestGame.Start(4);
		GameObject prefab;
		using (Engine.Prefabs())
		{
			prefab = new GameObject("Maggot");
			prefab.AddComponent<Animation>().clip = new AnimationClip("idle", 1f);
			prefab.AddComponent<Spider>();
		}
		var nest = Make("Vexter", Vector3.zero, g =>
		{
			Scenes.Obj("Corner", g.transform, new Vector3(-1f, 0f, -2f));
			Scenes.Obj("Corner", g.transform, new Vector3(2f, 1f, 3f));
			var v = g.AddComponent<Vexter>();
			v.maggotPrefab = prefab;
			v.maxMaggots = 5;
			v.maggots = new List<GameObject>();
		}).GetComponent<Vexter>();
		TestGame.Frames(6);
		var first = nest.maggots.ToList();
		Assert.Equal(5, first.Count);
		Assert.All(first, m => { var p = m.transform.position; Assert.True(p.x >= -1f && p.x <= 2f && p.y >= 0f && p.y <= 1f && p.z >= -2f && p.z <= 3f); });
		TestGame.Do("wait 3.7");
		Assert.All(first, m => Assert.True(m != null));
		for (int i = 0; i < 60; i++)
		{
			TestGame.Frames(1);
			Assert.InRange(nest.maggots.Count, 4, 5);
		}
		Assert.All(first, m => Assert.True(m == null));
		Assert.Equal(5, Engine.LiveObjects().Count(o => o.GetComponent<Spider>() != null));
	}

	[Fact]
	public void SpidersComeInBatchesAndWalkForward()
	{
		TestGame.Start(4);
		GameObject prefab;
		using (Engine.Prefabs()) prefab = new GameObject("Spider", typeof(Forward));
		var nest = Make("Spiders", Vector3.zero, g => g.AddComponent<SpiderSpawn>().spiderPrefab = prefab).transform;
		TestGame.Do("wait 4.9");
		Assert.Equal(0, nest.childCount);
		TestGame.Do("wait 0.2");
		int batch = nest.childCount;
		Assert.InRange(batch, 2, 8);
		var spider = nest.GetChild(0);
		var from = spider.position;
		TestGame.Do("wait 1");
		Assert.True(nest.childCount > batch);
		Assert.Equal(1f, Vector3.Dot(spider.position - from, spider.forward), 3);
		Assert.Equal(1f, (spider.position - from).magnitude, 3);
	}

	[Fact]
	public void ShadowWalksTwentyFourUnitsAndBack()
	{
		TestGame.Start(4);
		var shadow = Make("Shadow", new Vector3(10f, 0.1f, 0f), g =>
		{
			g.AddComponent<Animation>().clip = new AnimationClip("Floor_Walk", 1f);
			g.AddComponent<CreatureShadow>();
		}).transform;
		float min = 99f, max = -99f;
		for (int i = 0; i < 370; i++)
		{
			TestGame.Frames(1);
			if (i < 200) min = Mathf.Min(min, shadow.position.x); else max = Mathf.Max(max, shadow.position.x);
		}
		Assert.InRange(min, -14.05f, -13.95f);
		Assert.InRange(max, 9.95f, 10.05f);
		Assert.Equal(3f, shadow.animation["Floor_Walk"].speed);
		Assert.False(TestGame.Logged("Exception"));
	}

	[Fact]
	public void FlagsPlayBlendAndSpawnOnce()
	{
		TestGame.Start(4);
		var clips = new[] { new AnimationClip("idle", 1f), new AnimationClip("walk", 1f) };
		var blend = Make("Blend", Vector3.zero, g =>
		{
			var a = g.AddComponent<Animation>();
			foreach (var c in clips) a.AddClip(c, c.name);
			var b = g.AddComponent<AnimationBlend>();
			b.anim1 = clips[0];
			b.anim2 = clips[1];
			b.blend = true;
		}).GetComponent<AnimationBlend>();
		var spawn = Make("SpawnPos", new Vector3(1f, 0f, 0f), g =>
		{
			g.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			g.AddComponent<SpawnPos>().posz = 2f;
		}).GetComponent<SpawnPos>();
		TestGame.Frames(2);
		Assert.False(TestGame.Logged("Animation:"));
		blend.reset = true;
		TestGame.Frames(2);
		blend.blend = true;
		spawn.spawn = true;
		TestGame.Frames(2);
		Assert.Equal(new[] { "Animation: idle on Blend", "Animation: walk on Blend" }, TestGame.Log.Where(l => l.StartsWith("Animation:")));
		var cube = GameObject.Find("Cube").transform;
		Assert.Null(cube.parent);
		Assert.True(Vector3.Distance(new Vector3(3f, 0f, 0f), cube.position) < 0.001f);
		Assert.Single(Engine.LiveObjects(), o => o.name == "Cube");
	}

	[Fact]
	public void TimedDecorGoesAndPlaylistPlaysOnAfterTheOther()
	{
		TestGame.Start(4);
		var text = Make("Text", Vector3.zero, g => g.AddComponent<TextTimer>()._delay = 2f);
		var shot = Make("Shot", Vector3.zero, g =>
		{
			g.AddComponent<AudioSource>();
			g.AddComponent<AudioSourceTTL>().sounds = new List<AudioClip> { Scenes.Clip("thud", 1f) };
		});
		Make("Playlist", Vector3.zero, g =>
		{
			g.AddComponent<AudioSource>();
			g.AddComponent<AudioPlaying>().clips = new List<AudioClip> { Scenes.Clip("songA", 1f), Scenes.Clip("songB", 1f) };
		});
		TestGame.Do("wait 0.9");
		Assert.True(text != null && shot != null);
		Assert.Equal(1, Count(l => l.StartsWith("Sound: song")));
		TestGame.Do("wait 1.6");
		Assert.True(text == null && shot == null);
		Assert.Equal(1, Count(l => l == "Sound: thud on Shot"));
		Assert.Equal(3, Count(l => l.StartsWith("Sound: song")));
	}

	[Fact]
	public void DebugAreasLogOnlyWhenTickedAndErrorsAlways()
	{
		TestGame.Start(2, "BlockSpawn");
		Assert.True(TestGame.Logged("BlockSpawn-> Spawned entrance block on game start"));
		Assert.False(TestGame.Logged("Player-> "));
		TestGame.Start(2);
		Assert.False(TestGame.Logged("BlockSpawn-> "));
		DebugManager.Instance.CreatureDebugError("lost");
		Assert.True(TestGame.Logged("Error: Creature-> lost"));
	}

	[Fact]
	public void RayTestsLogWhatTheRayMeets()
	{
		TestGame.Start(4);
		var target = Make("Target", new Vector3(0f, 0f, 6f), g => { g.tag = "Player"; g.AddComponent<BoxCollider>(); });
		var wall = Make("Wall", new Vector3(0f, 0f, 3f), g => g.AddComponent<BoxCollider>());
		var rays = Make("Rays", Vector3.zero, g =>
		{
			g.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			g.AddComponent<RaycastTest>()._active = true;
			g.AddComponent<Ray2Test>()._target = target.transform;
		});
		TestGame.Frames(1);
		Assert.Equal(2, Count(l => l == "Wall"));
		wall.SetActive(false);
		TestGame.Frames(1);
		Assert.Equal(2, Count(l => l == "Target"));
		Assert.Equal(90f, rays.GetComponent<Ray2Test>().angle, 3);
	}

	[Fact]
	public void MicroTestRecordsTheMicrophoneAndLogsItsLoudness()
	{
		TestGame.Start(4);
		// One second of a 440 Hz tone at half scale, PCM 16-bit mono at 8 kHz.
		var wav = new MemoryStream();
		var w = new BinaryWriter(wav);
		w.Write("RIFF".ToCharArray()); w.Write(36 + 16000); w.Write("WAVEfmt ".ToCharArray());
		w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
		w.Write("data".ToCharArray()); w.Write(16000);
		for (int i = 0; i < 8000; i++) w.Write((short)(16384 * Math.Sin(2 * Math.PI * 440 * i / 8000)));
		Microphone.SourceFile = Path.Combine(Path.GetTempPath(), "touch-tests-mic.wav");
		File.WriteAllBytes(Microphone.SourceFile, wav.ToArray());
		var mic = Make("Mic", Vector3.zero, g => g.AddComponent<MicroLoudness>()).GetComponent<MicroLoudness>();
		TestGame.Frames(2);
		typeof(MicroLoudness).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
			.Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == "MicroTest").Invoke(mic, null);
		TestGame.Frames(3);
		// The mean of |sin| at half scale, times the sensitivity of 100.
		Assert.InRange(mic.loudness, 30f, 34f);
		Assert.True(TestGame.Log.Any(l => float.TryParse(l, out float v) && v > 1f));
		Microphone.SourceFile = "";
	}
}
