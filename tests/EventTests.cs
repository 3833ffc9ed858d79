// Scripted events, the explosion and the details on the example's game scene, and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static System.FormattableString;

/// <summary>
/// Each test drives the game scene through TestGame's commands and asserts on its log of sounds,
/// animations and messages. Most tests start with Game, so a block's position can be worked out
/// from its index.
/// </summary>
public class EventTests
{
	/// <summary>
	/// Holds the full block list as it was before Game narrowed normalBlocks. Place draws blocks
	/// such as generatorRoom or straightTunnel from this list, since they are no longer in the
	/// map's own list. Being static, it is reset by every Game call.
	/// </summary>
	static List<GameObject> prefabs;

	// The game scene with a map of straights only (straight k at z = 6k), once the first straight has started.
	static MapManager Game(params string[] areas)
	{
		TestGame.Start(2, areas);
		var map = MapManager.Instance;
		prefabs = map.normalBlocks;
		// After this filter the map can only draw these two blocks, which is what lets Straight(k)
		// find straight k at z = 6k.
		map.normalBlocks = prefabs.FindAll(b => b.name == "entrance" || b.name == "straight");
		// No anchors for the creature: past 15 blocks a new block would bring it out of hiding.
		foreach (var s in map.normalBlocks.Select(b => b.GetComponentInChildren<CreatureSpawnManager>())) { s.creatureAggressiveAnchores.Clear(); s.creatureAlertAgressiveAnchores.Clear(); }
		TestGame.Frames(2);
		return map;
	}

	// Counts blocks as spawned without placing them, keeping the creature hidden.
	static void Blocks(int n)
	{
		// Each call counts as a block toward the map's counters, and its prefab is discarded. The
		// cooldown tests below rely on these counters.
		for (int i = 0; i < n; i++) MapManager.Instance.GetRandomPrefab(BlockAnchorType.Tunnel, null);
		// The status is set after the whole loop, so whatever the counted blocks left it at, the
		// test goes on with the creature Hidden.
		MapManager.Instance.CreatureStatus = MapManager.CreatureMode.Hidden;
	}

	/// <summary>
	/// Do returns an empty string when the command succeeds, so the assert catches a move that was
	/// rejected. Invariant keeps '.' as the decimal point in the command text. The extra frame
	/// gives the triggers at the new spot a chance to react.
	/// </summary>
	static void Move(Vector3 to) { Assert.Equal("", TestGame.Do(Invariant($"move Player {to.x} 1 {to.z}"))); TestGame.Frames(1); }
	/// <summary>
	/// Matches on z within 0.1 of 6k; for example, k = 2 needs a straight at z ≈ 12. Single throws
	/// unless exactly one block matches.
	/// </summary>
	static Transform Straight(int k) { return GameObject.FindGameObjectsWithTag("MapBlock").Single(b => b.name == "straight" && Mathf.Abs(b.transform.position.z - 6 * k) < 0.1f).transform; }
	static Transform Place(string name, float z)
	{
		var block = (GameObject)Object.Instantiate(prefabs.Find(b => b.name == name), new Vector3(0f, 0f, z), Quaternion.identity);
		// Renaming drops the "(Clone)" suffix, so lookups by block name find this block.
		block.name = name;
		return block.transform;
	}

	[Fact]
	public void PipesBurstThenBugsComeOutInTheCorridors()
	{
		Game("Event");
		// Counts sixty blocks before the first roll, as the cooldown test below also does before
		// any event fires.
		Blocks(60);
		var events = EventManager.Instance;
		// With both pipe events certain and bugs off, one of the two pipe events fires. The XOR on
		// the next assert checks that exactly one of them played.
		events.PipeSteamProbability = events.PipeWaterProbability = 1f;
		events.BugsProbability = 0f;
		Move(Straight(1).position);
		Assert.True(TestGame.Logged("Sound: airBlast on AudioManager") ^ TestGame.Logged("Sound: waterPipe on AudioManager"));
		// The burst plays its own sound and goes when it ends.
		var burst = GameObject.Find("particleSteam(Clone)") ?? GameObject.Find("particleWaterSplash(Clone)");
		Assert.True(TestGame.Logged("Sound: steamHiss on particleSteam(Clone)") ^ TestGame.Logged("Sound: waterSplash on particleWaterSplash(Clone)"));
		// The two waits bracket the burst's life: it is still there at 3.9 s and gone by 4.1 s.
		TestGame.Do("wait 3.9");
		// Compared with == rather than Assert.NotNull/Null, so that the engine's overloaded
		// equality reports a destroyed object as null.
		Assert.True(burst != null);
		TestGame.Do("wait 0.2");
		Assert.True(burst == null);
		events.PipeSteamProbability = events.PipeWaterProbability = 0f;
		events.BugsProbability = 1f;
		Blocks(3);
		Move(Straight(2).position);
		// The roaches come out in batches of two to eight, and each crawls on a unit a second.
		var roaches = Straight(2).Find("BugsTrigger/Roaches");
		Assert.True(roaches.gameObject.activeSelf);
		while (roaches.childCount == 0) TestGame.Frames(1);
		int batch = roaches.childCount;
		Assert.InRange(batch, 2, 8);
		var roach = roaches.GetChild(0);
		var from = roach.position;
		TestGame.Do("wait 1");
		Assert.True(roaches.childCount > batch);
		// Projects the displacement onto the roach's facing and checks it to three decimals: one
		// unit in one second, for example z 12 → 13 when the roach faces +z.
		Assert.Equal(1f, Vector3.Dot(roach.position - from, roach.forward), 3);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void CaveInFallsOnlyAfterTheGlowsticksAwayFromTheCreatureAndWhereItLeavesAWayOut()
	{
		var map = Game("Event");
		Blocks(40);
		var events = EventManager.Instance;
		events.PipeSteamProbability = events.PipeWaterProbability = events.BugsProbability = 0f;
		events.CaveInProbability = 1f;
		// Marks the creature as sitting in straight 1, so that block's cave-in refuses with the
		// message checked below.
		Straight(1).Find("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature = map.CreatureGO;
		Move(Straight(1).Find("CaveIn").position);
		Assert.True(TestGame.Logged("creature is in this block"));
		// Coming from the entrance, its back shut, a barrier beyond the cave-in's trigger would shut the player in.
		TestGame.ShutTheEntrancesBack();
		int open = 0;
		GameObject barrier = null;
		// Walks on through the straights until two cave-ins that leave a way out have been seen.
		// The cap of 30 bounds the search.
		for (int k = 2; open < 2 && k < 30; k++)
		{
			barrier = Straight(k).Find("caveInBlockBarrier").gameObject;
			// The player comes from lower z, so a barrier past the block's centre at 6k would cut
			// off the way on.
			bool trap = barrier.transform.position.z > 6 * k;
			// Clearing the log makes the Logged checks below see only this move.
			TestGame.Log.Clear();
			Move(Straight(k).Find("CaveIn").position);
			if (trap) Assert.True(TestGame.Logged("it would trap the player"));
			else if (open++ == 0) Assert.True(TestGame.Logged("hasn't picked the glowsticks yet"));
			// Trace: k=2 is a trap (open 0, barrier off); k=3 is open (open 1, refused, barrier
			// off); k=4 is open (open 2, barrier on) and the loop ends with that barrier.
			Assert.Equal(open == 2, barrier.activeSelf);
			// The glowsticks count as picked only after the first open cave-in, so the next open
			// one falls.
			map.areGlowsticksPickedUp = open > 0;
		}
		Assert.True(TestGame.Logged("Animation: CaveIn on CaveIn") && TestGame.Logged("Sound: caveIn on CaveIn"));
		Assert.True(barrier.transform.parent.Find("caveInEffect").gameObject.activeSelf && map.CaveInEvent);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void ExplosionPutsOutTheLightsOnceAndThenTheRoomTriggerIsOff()
	{
		var map = Game("Event");
		// With gamma at 0.8, the 0.4 ambient checked after the explosion is half of it.
		PlayerPrefs.SetFloat("_gama", 0.8f);
		var room = Place("generatorRoom", 30f);
		var inside = room.Find("RoomTrigger").GetComponent<InsideRoomTrigger>();
		// Stops short of the room's centre at z=30 but inside its trigger, where the generator's
		// ambient sound is added.
		Move(new Vector3(0f, 1f, 28.5f));
		Assert.True(inside.playerInside && AudioManager.Instance.transform.Find("AmbientExternal/Generator") != null);
		// The explosion waits for both pickups; with them set, walking to the room's centre sets
		// it off within the next 60 frames.
		map.areGlowsticksPickedUp = map.areKeysPickedUp = true;
		Move(room.position);
		TestGame.Frames(60);
		Assert.True(map.AreLightsOff && TestGame.Logged("Sound: explosion") && TestGame.Logged("Sound: earsRinging on AudioManager"));
		Assert.True(TestGame.Logged("Sound: breathFrighten1 on Breath"));
		Assert.Equal(0.4f, RenderSettings.ambientLight.r, 3);
		Assert.All(GameObject.FindGameObjectsWithTag("LightWall").SelectMany(w => w.transform.Cast<Transform>()), l => Assert.False(l.light.enabled));
		var generator = room.Find("Generator");
		Assert.True(generator.Find("Sparks").gameObject.activeSelf && !generator.Find("GeneratorLamp").gameObject.activeSelf && !generator.animation.enabled);
		// The sparks' tint flickers on about three frames in ten, between a fifth and 1.2 times its own.
		var tint = generator.Find("Sparks").renderer.material;
		int flickers = 0;
		for (int i = 0; i < 300; i++)
		{
			var before = tint.GetColor("_TintColor");
			TestGame.Frames(1);
			if (tint.GetColor("_TintColor") != before) flickers++;
			Assert.InRange(tint.GetColor("_TintColor").r, 0.2f, 1.2f);
		}
		// Over 300 frames, 60 to 120 changes is a rate of 20% to 40%, around the three in ten
		// named above.
		Assert.InRange(flickers, 60, 120);
		TestGame.Log.Clear();
		// Going out and back in logs "already happened" and plays no second explosion.
		Move(new Vector3(0f, 1f, 28.5f));
		Move(room.position);
		Assert.True(TestGame.Logged("already happened") && !TestGame.Logged("Sound: explosion"));
		// After the explosion, leaving to z=20 and returning to 28.5 no longer sets playerInside.
		Move(new Vector3(0f, 1f, 20f));
		Move(new Vector3(0f, 1f, 28.5f));
		Assert.False(inside.playerInside);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void TunnelAndWaterPumpScenesPlayOnceWhenThePlayerIsNotSane()
	{
		var map = Game();
		map.CreatureProb = 4f;
		var sane = Place("straightTunnel", 30f);
		// Connects anchor 1 of the tunnel block to the block itself before that block's first
		// frame.
		sane.Find("Trigger").GetComponent<TriggerManager>().blockAnchores[1].connectedBlock = sane.gameObject;
		TestGame.Frames(1);
		// With the player sane, the TunnelEvent child is gone after a single frame.
		Assert.Null(sane.Find("TunnelEvent"));
		TestGame.Log.Clear();
		// The sanity level is raised before the next two blocks are placed, so their first frames
		// see a Scared player.
		SanityManager.Instance.CharacterSanityLevel = SanityManager.SanityLevel.Scared;
		var tunnel = Place("straightTunnel", 50f);
		tunnel.Find("Trigger").GetComponent<TriggerManager>().blockAnchores[1].connectedBlock = tunnel.gameObject;
		var pump = Place("waterPumpRoom", 70f);
		TestGame.Frames(2);
		Assert.True(TestGame.Logged("Animation: scriptEscapeTunnelIdle01 on TunnelEvent") ^ TestGame.Logged("Animation: scriptEscapeTunnel02Idle on TunnelEvent"));
		Move(tunnel.Find("TunnelEvent").position);
		Assert.True(TestGame.Logged("Animation: scriptEscapeTunnel01 on TunnelEvent") ^ TestGame.Logged("Animation: scriptEscapeTunnel02 on TunnelEvent"));
		Move(pump.position);
		Assert.True(TestGame.Logged("Animation: scriptWaterPump01 on WaterPumpEvent"));
		TestGame.Frames(100);
		// After 100 frames both event objects are gone, so neither scene can play again.
		Assert.True(tunnel.Find("TunnelEvent") == null && pump.Find("WaterPumpEvent") == null);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void DetailsSpawnInTheBlocksAndShowOnlyNearThePlayer()
	{
		Game("Detail");
		var details = DetailManager.Instance;
		// Every detail roll is certain, so the next block, straight 2, gets all three kinds.
		details.envDetailProbability = details.paperProbability = details.chalkProbability = 1f;
		Blocks(6);
		Move(Straight(1).position);
		TestGame.Frames(1);
		var env = Straight(2).Find("EnvironmentDetail").GetChild(0).gameObject;
		Assert.Contains(env.name, new[] { "crate", "barrel", "chains", "gate" });
		Assert.Contains(Straight(2).Find("PaperDetail").GetChild(0).name, new[] { "paper1", "paper2" });
		var chalk = Straight(2).Find("ChalkDetail/WallMarkings");
		Assert.True(env.activeSelf && chalk.gameObject.activeSelf);
		Assert.StartsWith("chalk", chalk.renderer.materials[0].name);
		Move(new Vector3(0f, 1f, -1f));
		// Back at the entrance, environment details hide except a gate, which stays shown.
		Assert.Equal(env.name == "gate", env.activeSelf);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void EventsKeepTheirOwnAndTheGlobalCooldownAndCheckingClaimsNothing()
	{
		Game();
		Blocks(100);
		var events = EventManager.Instance;
		// Checking with true twice in a row succeeds both times, so a check does not start steam's
		// cooldown.
		Assert.True(events.GetPipeSteam(true) && events.GetPipeSteam(true));
		// false claims the event: right after it, even steam's check and bugs fail, under the
		// global cooldown.
		Assert.True(events.GetPipeWater(false));
		Assert.False(events.GetPipeSteam(true) || events.GetBugs());
		Blocks(2);
		// Two blocks on, the global cooldown still holds; the third block (next lines) lifts it.
		Assert.False(events.GetBugs());
		Blocks(1);
		Assert.True(events.GetBugs());
		Blocks(3);
		// Three blocks after bugs were claimed the global cooldown is over, yet water (claimed six
		// blocks ago) and bugs are still held by their own cooldowns. Steam, never claimed, is
		// free.
		Assert.False(events.GetPipeWater(true) || events.GetBugs());
		Assert.True(events.GetPipeSteam(false));
		Blocks(30);
		// Thirty-six blocks after water's claim, its own cooldown has run out.
		Assert.True(events.GetPipeWater(false));
	}

	[Fact]
	public void ExplosionChanceGrowsWithTheMinutesPlayed()
	{
		var map = Game();
		// A fixed seed makes the roll at the start of the game repeatable.
		Random.seed = 1;
		Assert.False(EventManager.Instance.GetExplosion());
		// Moves the private start time 660 s, that is 11 minutes, into the past. With the same
		// seed the explosion now passes, so the chance grows with play time.
		typeof(MapManager).GetField("_gameInitTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(map, Time.time - 660f);
		Assert.True(EventManager.Instance.GetExplosion());
	}

	[Fact]
	public void DetailsKeepTheirCooldownsAndLeavePickedPapersOut()
	{
		Game("Detail");
		Blocks(10);
		var details = DetailManager.Instance;
		details.envDetailProbability = details.paperProbability = details.chalkProbability = 1f;
		details.envDetailDelay = details.paperDetailDelay = 0;
		var spawned = Enumerable.Range(0, 4).Select(i => details.GetRandomEnvDetail()).ToList();
		// With no delay, four calls give four different details, and the fifth gets none: each
		// detail spawns once until blocks go by.
		Assert.Equal(4, spawned.Distinct().Count(o => o != null));
		Assert.Null(details.GetRandomEnvDetail());
		Blocks(4);
		Assert.NotNull(details.GetRandomEnvDetail());
		details.envDetailDelay = 2;
		Assert.Null(details.GetRandomEnvDetail());
		// Two arrow requests in a row both give the arrow. After one non-arrow pick, the next
		// arrow request gets "", an empty result.
		Assert.True(details.GetRandomChalkDetail(true) == "chalkArrow" && details.GetRandomChalkDetail(true) == "chalkArrow");
		Assert.NotEqual("", details.GetRandomChalkDetail(false));
		Assert.Equal("", details.GetRandomChalkDetail(true));
		details.PaperPicked("paper1");
		// With paper1 picked, five draws in a row all give paper2.
		Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("paper2", details.GetRandomPaperDetail().name));
		details.PaperPicked("paper2");
		Assert.Null(details.GetRandomPaperDetail());
		Assert.True(TestGame.Logged("All papers of Sane sanity level have been picked up"));
	}
}
