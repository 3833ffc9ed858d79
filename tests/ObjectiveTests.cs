using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectiveTests
{
	static MapManager Map { get { return MapManager.Instance; } }
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	static int Shown(string text) { return GUI.Lines.Count(l => l.Contains(text)); }

	// The game scene with one of its blocks placed at (x, 0, 60), named as the map names it.
	static GameObject Place(string name, float x = 60f)
	{
		var block = (GameObject)Object.Instantiate(Map.normalBlocks.Single(b => b.name == name), new Vector3(x, 0f, 60f), Quaternion.identity);
		block.name = name;
		TestGame.Frames(1);
		return block;
	}
	static string GlowsticksRoom { get { return Map.KeysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom"; } }

	// Stands in the middle of the block at x and presses Use looking at the point given.
	static void Use(float x, string look)
	{
		TestGame.Do("move Player " + x + " 1 60");
		TestGame.Do("look " + look);
		TestGame.Do("press Use");
	}

	[Fact]
	public void GlowsticksKeysAndPapersArePickedUp()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var sanity = Camera.main.GetComponent<SanityManager>();
		var glowsticks = Place(GlowsticksRoom).transform.FindChild("Glowsticks");
		TestGame.Do("move Player 60 1 60");
		Map.forceObjective = MapManager.ForceObjectivePhase.Phase1;
		Assert.Equal(1, Shown("to Pick Up"));
		Assert.Equal(2, glowsticks.GetComponent<ObjectiveItem>().outlineObjects[0].materials.Length);
		float fear = sanity._sanityValue;
		Use(60f, "62 1 60.5");
		Assert.True(Map.areGlowsticksPickedUp && glowsticks == null);
		Assert.Equal(4, Map.GlowsticksCount);
		Assert.True(sanity._sanityValue < fear - 150);
		Assert.Equal(MapManager.ForceObjectivePhase.Stopped, Map.forceObjective);
		Assert.True(TestGame.Logged("Sound: glowstickGrab") && Shown("to Light a Glowstick") == 1 && Shown("x 4") == 1);

		Place(Map.KeysRoom, 120f);
		Use(120f, "122 1 59.5");
		Assert.True(Map.areKeysPickedUp);
		Assert.Equal(5, Map.GlowsticksCount);
		Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);
		Assert.True(TestGame.Logged("Sound: keysGrab") && Shown("keysIcon") == 1 && Shown("x 5") == 1);

		// A paper detail as issue 5's details are spawned: named as its prefab, the item on it.
		var paper = new GameObject("paper1");
		paper.transform.position = new Vector3(120f, 1f, 61f);
		var near = paper.AddComponent<SphereCollider>();
		near.isTrigger = true;
		near.radius = 1f;
		paper.AddComponent<ObjectiveItem>().itemType = ObjectiveItem.ItemType.Paper;
		paper.GetComponent<ObjectiveItem>().outlineObjects = new System.Collections.Generic.List<MeshRenderer>();
		fear = sanity._sanityValue;
		Use(120f, "120 1 61");
		Assert.Contains("paper1", DetailManager.Instance._pickedPapers);
		Assert.True(TestGame.Logged("Sound: paperGrab") && sanity._sanityValue < fear - 50 && paper == null);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void EachItemStaysOnlyInItsOwnRoom()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var keysRoom = Place(Map.KeysRoom).transform;
		var other = Place(GlowsticksRoom, 120f).transform;
		TestGame.Frames(1);
		Assert.True(keysRoom.FindChild("Keys") != null && keysRoom.FindChild("Glowsticks") == null);
		Assert.True(other.FindChild("Glowsticks") != null && other.FindChild("Keys") == null);
	}

	[Fact]
	public void UseIsRefusedWhenNotFacingTheItem()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var glowsticks = Place(GlowsticksRoom).transform.FindChild("Glowsticks");
		Use(60f, "58 1 60");
		TestGame.Frames(1);
		Assert.True(glowsticks != null && !Map.areGlowsticksPickedUp);
		TestGame.Do("move Player 0 1 -1");
		Assert.Single(glowsticks.GetComponent<ObjectiveItem>().outlineObjects[0].materials);
		Assert.Equal(0, Shown("to Pick Up"));
	}

	[Fact]
	public void AGlowstickLightsForItsTimeThenGoesOut()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var player = Player.GetComponent<PlayerController>();
		player.glowstickTime = 10f;
		var timer = Player.transform.FindChild("Glowstick").GetComponent<GlowstickTimer>();
		Assert.False(timer.gameObject.activeInHierarchy);
		Map.GlowsticksCount = 2;
		TestGame.Do("press Glowstick");
		Assert.Equal(1, Map.GlowsticksCount);
		Assert.Equal(PlayerController.GlowstickState.On, player.glowstickState);
		Assert.True(timer.gameObject.activeInHierarchy && timer.light1.intensity == 1.5f && timer.light2.intensity == 1.5f);
		Assert.True(TestGame.Logged("Sound: glowstickCrack") && Shown("x 1 (one lit)") == 1);
		TestGame.Do("wait 7.5");
		Assert.InRange(timer.light1.intensity, 0.7f, 0.8f);
		TestGame.Do("wait 3");
		Assert.Equal(PlayerController.GlowstickState.Off, player.glowstickState);
		Assert.True(timer.light1.intensity < 0.1f);
	}

	[Fact]
	public void AGlowstickIsRefusedWithNoneLeftOrOneLit()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var player = Player.GetComponent<PlayerController>();
		TestGame.Do("press Glowstick");
		Assert.Equal(PlayerController.GlowstickState.Off, player.glowstickState);
		Map.GlowsticksCount = 2;
		TestGame.Do("press Glowstick");
		TestGame.Do("press Glowstick");
		Assert.Equal(1, Map.GlowsticksCount);
		Assert.Equal(1, TestGame.Log.Count(l => l.Contains("Sound: glowstickCrack")));
	}

	[Fact]
	public void TheGateAsksForTheKeysThenOpens()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var gate = Place("exitRoom").transform.FindChild("Gate");
		TestGame.Do("move Player 60 1 56.5");
		TestGame.Do("look 60 1.5 58");
		Assert.Equal(1, Shown("to Use Keys"));
		TestGame.Do("press Use");
		TestGame.Do("press Use");
		Assert.Equal(1, TestGame.Log.Count(l => l.Contains("Sound: gateRattle")));
		Assert.Equal(1, Shown("You need the keys to the Access Gate"));
		TestGame.Do("wait 3.5");
		Assert.Equal(0, Shown("You need the keys"));

		Map.areKeysPickedUp = true;
		TestGame.Do("press Use");
		Assert.True(TestGame.Logged("Sound: gateOpen on Gate") && Shown("to Use Keys") == 0);
		TestGame.Do("wait 3.1");
		Assert.True(TestGame.Logged("Animation: GateOpen on Gate"));
		TestGame.Do("wait 2");
		Assert.Null(gate.GetComponent<Door>());
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void WalkingThroughTheExitFadesOutToTheEndScreen()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Place("exitRoom");
		TestGame.Do("wait 4");
		TestGame.Do("move Player 60 1 61");
		TestGame.Do("wait 1");
		Assert.Equal(2, Engine.LoadedLevel);
		Assert.Equal(1, Shown("{texture fadeBlack alpha 0.3"));
		TestGame.Do("wait 1.1");
		Assert.Equal(4, Engine.LoadedLevel);
		Assert.Equal(1, Shown("[MAiN meNu]"));
	}
}
