/*
 * Tests the objective items and the exit: picking up glowsticks, keys and papers, refusing Use
 * when facing away, lighting glowsticks, and opening the gate to reach the end screen. Each test
 * starts the game scene afresh. It then places a room prefab beside the map at z 60 with Place and
 * moves the player there. Use puts the player at a block's centre and aims the camera at a point
 * before pressing Use. GlowsticksRoom is whichever of the generator and water pump rooms is not
 * the keys room.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectiveTests
{
	static MapManager Map { get { return MapManager.Instance; } }
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	/// <summary>
	/// Counts drawn lines containing the text, so partial texts such as "x 4" are found within
	/// longer lines.
	/// </summary>
	static int Shown(string text) { return GUI.Lines.Count(l => l.Contains(text)); }

	// The game scene with one of its blocks placed at (x, 0, 60), named as the map names it.
	static GameObject Place(string name, float x = 60f)
	{
		// Single needs exactly one prefab of that name. The copy is renamed because Instantiate
		// appends "(Clone)", and a frame runs so its scripts start before the test reads it.
		var block = (GameObject)Object.Instantiate(Map.normalBlocks.Single(b => b.name == name), new Vector3(x, 0f, 60f), Quaternion.identity);
		block.name = name;
		TestGame.Frames(1);
		return block;
	}
	static string GlowsticksRoom { get { return Map.KeysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom"; } }

	// Stands in the middle of the block and presses Use facing the point given.
	static void Use(GameObject block, Vector3 at)
	{
		// One unit above the block origin. The frame lets the camera follow the player before the
		// rotation is aimed from its new position.
		Player.transform.position = block.transform.position + Vector3.up;
		TestGame.Frames(1);
		Camera.main.transform.rotation = Quaternion.LookRotation(at - Camera.main.transform.position);
		TestGame.Do("press Use");
		TestGame.Frames(1);
	}

	[Fact]
	public void GlowsticksKeysAndPapersArePickedUp()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var sanity = Camera.main.GetComponent<SanityManager>();
		var room = Place(GlowsticksRoom);
		var glowsticks = room.transform.FindChild("Glowsticks");
		TestGame.Do("move Player 60 1 60");
		// Near the glowsticks the pick-up hint shows, and the item's renderer holds a second,
		// outline material.
		Assert.Equal(1, Shown("to Pick Up"));
		Assert.Equal(2, glowsticks.GetComponent<ObjectiveItem>().outlineObjects[0].materials.Length);
		// Phase 1 is set by hand so the pick-up can be seen to stop the forced objective.
		Map.forceObjective = MapManager.ForceObjectivePhase.Phase1;
		float fear = sanity._sanityValue;
		Use(room, glowsticks.position);
		// Picking up destroys the item, gives four glowsticks and drops sanity by more than 150.
		Assert.True(Map.areGlowsticksPickedUp && glowsticks == null);
		Assert.Equal(4, Map.GlowsticksCount);
		Assert.True(sanity._sanityValue < fear - 150);
		Assert.Equal(MapManager.ForceObjectivePhase.Stopped, Map.forceObjective);
		Assert.True(TestGame.Logged("Sound: glowstickGrab") && Shown("to Light a Glowstick") == 1 && Shown("x 4") == 1);

		// The keys room, placed at x 120, adds one glowstick for five in all and sets the creature
		// to AggressiveOnly.
		room = Place(Map.KeysRoom, 120f);
		Use(room, room.transform.FindChild("Keys").position);
		Assert.True(Map.areKeysPickedUp);
		Assert.Equal(5, Map.GlowsticksCount);
		Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);
		Assert.True(TestGame.Logged("Sound: keysGrab") && Shown("keysIcon") == 1 && Shown("x 5") == 1);

		// A paper detail, spawned in a corridor and shown as the player comes near.
		DetailManager.Instance.paperProbability = 1f;
		// Probability 1 and no delay make the placed corridor spawn a paper at once.
		DetailManager.Instance.paperDetailDelay = 0;
		Map.CreatureStatus = MapManager.CreatureMode.Hidden;
		room = Place("straight", 180f);
		TestGame.Do("move Player 180 1 60");
		var paper = room.transform.FindChild("PaperDetail").GetChild(0);
		var name = paper.name;
		fear = sanity._sanityValue;
		Use(room, paper.position);
		// The paper's name is recorded as picked, and taking it drops sanity by more than 50.
		Assert.Equal(new[] { name }, DetailManager.Instance._pickedPapers);
		Assert.True(TestGame.Logged("Sound: paperGrab") && sanity._sanityValue < fear - 50 && paper == null);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void EachItemStaysOnlyInItsOwnRoom()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var keysRoom = Place(Map.KeysRoom).transform;
		// Both rooms are placed in one game, the keys room at x 60 and the other at x 120, and
		// each holds only its own item.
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
		var room = Place(GlowsticksRoom);
		var glowsticks = room.transform.FindChild("Glowsticks");
		// 2 × centre − item reflects the item through the block's centre. With the room at (60, 0,
		// 60) and the item at (61, 1, 60), the camera faces (59, -1, 60).
		Use(room, 2 * room.transform.position - glowsticks.position);
		Assert.True(glowsticks != null && !Map.areGlowsticksPickedUp && Shown("to Pick Up") == 1);
		// Walking back to the start removes the outline material and the hint.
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
		// A 10-second glowstick: lit at intensity 1.5, dimmed to between 0.7 and 0.8 by 7.5 s, and
		// Off by 10.5 s.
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
		// With none held the press does nothing. With two held, a second press while one is lit is
		// refused, so one is used and one crack is logged.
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
		// The player stands before the gate of the exit room at x 60, looking at it.
		TestGame.Do("move Player 60 1 56.5");
		TestGame.Do("look 60 1.5 58");
		Assert.Equal(1, Shown("to Use Keys"));
		// Two presses two seconds apart log one rattle. The message has gone 1.5 seconds after the
		// second press.
		TestGame.Do("press Use");
		TestGame.Do("wait 2");
		TestGame.Do("press Use");
		Assert.Equal(1, TestGame.Log.Count(l => l.Contains("Sound: gateRattle")));
		Assert.Equal(1, Shown("You need the keys to the Access Gate"));
		TestGame.Do("wait 1.5");
		Assert.Equal(0, Shown("You need the keys"));

		// With the keys, Use plays the opening sound and hides the hint. The animation starts
		// after 3.1 s, and the Door component is removed 2 s later.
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
	public void WallsAndTheClosedGateStopTheWalkAndTheOpenedGateLetsItOnToTheEnd()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		// Slantwise at the entrance's side wall: stopped at it, sliding along it.
		TestGame.Do("axis Horizontal 1");
		TestGame.Do("axis Vertical 1");
		TestGame.Do("wait 1.5");
		Assert.Equal(2.5f, Player.transform.position.x, 2);
		Assert.InRange(Player.transform.position.z, 1.9f, 2.1f);
		TestGame.Do("axis Horizontal 0");
		Place("exitRoom");
		// Walking forward from z 55 stops at 56.4 against the closed gate. Once the gate is open,
		// nine seconds of walking reach the end screen, scene 4.
		TestGame.Do("move Player 60 1 55");
		TestGame.Do("wait 2");
		Assert.Equal(56.4f, Player.transform.position.z, 2);
		Map.areKeysPickedUp = true;
		TestGame.Do("press Use");
		TestGame.Do("wait 9");
		TestGame.Do("axis Vertical 0");
		Assert.Equal(4, Engine.LoadedLevel);
	}

	[Fact]
	public void WalkingThroughTheExitFadesOutToTheEndScreen()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Place("exitRoom");
		TestGame.Do("wait 4");
		// Inside the exit room, one second in, the fade is drawn at alpha 0.3 while scene 2 is
		// still loaded; a further 1.1 s loads the end screen.
		TestGame.Do("move Player 60 1 61");
		TestGame.Do("wait 1");
		Assert.Equal(2, Engine.LoadedLevel);
		Assert.Equal(1, Shown("{texture fadeBlack alpha 0.3"));
		TestGame.Do("wait 1.1");
		Assert.Equal(4, Engine.LoadedLevel);
		Assert.Equal(1, Shown("[MAiN meNu]"));
	}
}
