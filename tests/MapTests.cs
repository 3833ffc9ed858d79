using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MapTests
{
	static MapManager Map { get { return MapManager.Instance; } }
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	static GameObject[] Blocks { get { return GameObject.FindGameObjectsWithTag("MapBlock"); } }
	static List<BlockAnchor> Anchors(GameObject block) { return block.transform.FindChild("Trigger").GetComponent<TriggerManager>().blockAnchores; }

	// Sets one of MapManager's private fields, as the game would have them by then.
	static void Set(string field, object value)
	{
		typeof(MapManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Map, value);
	}

	// The names drawn for a Normal anchor of the entrance, each draw from the same state.
	static HashSet<string> Draws(int count, int spawned)
	{
		var names = new HashSet<string>();
		var anchor = Anchors(Blocks.First(b => b.name == "entrance"))[0].transform;
		for (int i = 0; i < count; i++)
		{
			Set("_spawnedBlocksCount", spawned);
			Set("_tunnelBlockSpawned", false);
			names.Add(Map.GetRandomPrefab(BlockAnchorType.Normal, anchor).name);
		}
		return names;
	}

	[Fact]
	public void WalkingOnJoinsNewBlocksAtTheOpeningsAndRemovesTheOnesBehind()
	{
		TestGame.Start(2, "BlockSpawn");
		TestGame.Frames(2);
		var entrance = Blocks.Single(b => b.name == "entrance");
		var first = Anchors(entrance)[0].connectedBlock;
		Assert.Equal("MapBlock", first.tag);
		TestGame.Do("move Player " + first.transform.position.x + " 1 " + first.transform.position.z);
		TestGame.Frames(5);
		// Every open anchor of the block entered now holds a block whose own anchor meets it, facing back.
		foreach (var anchor in Anchors(first))
		{
			Assert.True(anchor.connectedBlock != null);
			var back = anchor.connectedBlock.transform.FindChild("anchores").Cast<Transform>().OrderBy(t => Vector3.Distance(t.position, anchor.transform.position)).First();
			Assert.True(Vector3.Distance(back.position, anchor.transform.position) < 0.01f);
			Assert.True(Vector3.Angle(back.forward, -anchor.transform.forward) < 0.5f);
		}
		var ahead = Anchors(first).Select(a => a.connectedBlock).First(b => b != entrance);
		TestGame.Do("move Player " + ahead.transform.position.x + " 1 " + ahead.transform.position.z);
		TestGame.Frames(7 * 30);
		Assert.True(entrance == null);
		Assert.True(first != null);
		Assert.True(TestGame.Logged("Random block is"));
		Assert.Equal(0, Engine.ExceptionCount);
	}

	[Fact]
	public void AnAnchorWhereTerrainAlreadyStandsGetsAWall()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		var first = Anchors(Blocks.Single(b => b.name == "entrance"))[0].connectedBlock;
		var open = Anchors(first).First(a => a.connectedBlock == null);
		Scenes.Terrain("Rock", null, open.transform.position, Vector3.one * 0.4f);
		Scenes.Terrain("Rock", null, open.transform.position, Vector3.one * 0.4f);
		TestGame.Do("move Player " + first.transform.position.x + " 1 " + first.transform.position.z);
		Assert.Equal("wallError", open.connectedBlock.name);
	}

	[Fact]
	public void DrawsKeepTheirDelaysAndOneRoomAtATime()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		// Early on: no dead end, tunnel, objective, exit or second entrance.
		var early = Draws(60, 3);
		Assert.Empty(early.Intersect(new[] { "deadEnd", "straightTunnel", "generatorRoom", "waterPumpRoom", "exitRoom", "entrance" }));
		// Later the objective room that is not the keys room and the tunnel come in; one at a time.
		Set("_tunnelBlockLastSpawn", 0);
		var later = Draws(200, 40);
		string objective = Map.KeysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom";
		Assert.Contains(objective, later);
		Assert.Contains("straightTunnel", later);
		Assert.DoesNotContain(Map.KeysRoom, later);
		Assert.DoesNotContain(objective, Draws(100, 40));
		Map.RemoveBlock(objective);
		Assert.DoesNotContain(objective, Draws(100, 40 + 14));
	}

	[Fact]
	public void ATunnelAnchorDrawsTunnelsAndAMixedOneOnlyBlocksOfBothSets()
	{
		TestGame.Start(2);
		// The entrance alone, before its trigger has spawned anything.
		var anchor = Anchors(Blocks.Single())[0].transform;
		for (int i = 0; i < 30; i++)
		{
			Assert.Contains(Map.GetRandomPrefab(BlockAnchorType.Tunnel, anchor), Map.tunnelBlocks);
			Assert.Equal("straightTunnel", Map.GetRandomPrefab(BlockAnchorType.Mixed, anchor).name);
		}
	}

	[Fact]
	public void APathIsFoundAroundTerrainAndNotThroughIt()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		foreach (var w in GameObject.FindGameObjectsWithTag("Waypoint")) w.tag = "Untagged";
		var agent = Player.GetComponent<AStarAgent>();
		Player.transform.position = new Vector3(100f, 1f, 0f);
		agent.objective = Scenes.Obj("Goal", null, new Vector3(110f, 1f, 0f));
		Scenes.Terrain("Wall", null, new Vector3(105f, 1.5f, 0f), new Vector3(0.2f, 3f, 4f));
		Assert.False(agent.CustomAPath(true));
		Scenes.Obj("Waypoint", null, new Vector3(105f, 1f, 4f), "Waypoint");
		Assert.True(agent.CustomAPath(true));
		Assert.Equal("Waypoint", agent.GetNextWaypoint().name);
		Scenes.Terrain("Wall", null, new Vector3(105f, 1.5f, 5f), new Vector3(0.2f, 3f, 6f));
		Assert.False(agent.CustomAPath(true));
	}

	[Fact]
	public void ClosingBlocksAreLeftOutWhenNoOtherOpenAnchorCanBeReached()
	{
		TestGame.Start(2);
		// The entrance alone, before its trigger has spawned anything.
		var anchor = Anchors(Blocks.Single())[0].transform;
		// The anchor being filled, and the back one shut off: no other way on.
		TestGame.ShutTheEntrancesBack();
		Assert.False(Map.FreeAnchorsAvailable(anchor));
		Assert.Empty(Draws(100, 40).Intersect(new[] { "deadEnd", "exitRoom", "3wayBarred" }));
	}

	[Fact]
	public void ObjectivesAreForcedAfterTheirTime()
	{
		TestGame.Start(2, "BlockSpawn");
		// The entrance alone, before its trigger has spawned anything.
		var anchor = Anchors(Blocks.Single())[0].transform;
		Set("_gameInitTime", Time.time - 10 * 60 - 1);
		Map.GetRandomPrefab(BlockAnchorType.Normal, anchor);
		Assert.Equal(MapManager.ForceObjectivePhase.Phase1, Map.forceObjective);
		// Phase 1 draws only one-exit blocks until every block on the map has one exit.
		Assert.Contains(Map.GetRandomPrefab(BlockAnchorType.Normal, anchor).name, new[] { "straight", "corner", "prisonCell01" });
		Blocks.Single().name = "straight";
		Map.GetRandomPrefab(BlockAnchorType.Normal, anchor);
		Assert.Equal(MapManager.ForceObjectivePhase.Phase2, Map.forceObjective);
		string glowsticksRoom = Map.KeysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom";
		Assert.Equal(glowsticksRoom, Map.GetRandomPrefab(BlockAnchorType.Normal, anchor).name);
		Blocks.Single().name = glowsticksRoom;
		Assert.Equal("deadEnd", Map.GetRandomPrefab(BlockAnchorType.Normal, anchor).name);
		// The keys are forced 15 minutes in and 5 after the glowsticks.
		Map.forceObjective = MapManager.ForceObjectivePhase.Stopped;
		Map.areGlowsticksPickedUp = true;
		Set("_firstObjectiveTime", 11 * 60f);
		Set("_gameInitTime", Time.time - 15 * 60 - 1);
		Map.GetRandomPrefab(BlockAnchorType.Normal, anchor);
		Assert.Equal(MapManager.ForceObjectivePhase.Stopped, Map.forceObjective);
		Set("_gameInitTime", Time.time - 16 * 60 - 1);
		Map.GetRandomPrefab(BlockAnchorType.Normal, anchor);
		Assert.Equal(MapManager.ForceObjectivePhase.Phase1, Map.forceObjective);
	}

	[Fact]
	public void TheCreatureGrowsBolderWithBlocksAndTime()
	{
		TestGame.Start(2);
		// The entrance alone, before its trigger has spawned anything.
		var anchor = Anchors(Blocks.Single())[0].transform;
		Assert.Equal(MapManager.CreatureMode.Hidden, Map.CreatureStatus);
		Set("_spawnedBlocksCount", 15);
		Map.GetRandomPrefab(BlockAnchorType.Tunnel, anchor);
		Assert.Equal(MapManager.CreatureMode.AlertAggressive, Map.CreatureStatus);
		Assert.True(Map.CreatureProb >= 0.2f);
		Set("_spawnedBlocksCount", 60);
		Map.GetRandomPrefab(BlockAnchorType.Tunnel, anchor);
		Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);

		// Time prevails over blocks.
		TestGame.Start(2);
		anchor = Anchors(Blocks.Single())[0].transform;
		Set("_gameInitTime", Time.time - 4 * 60 - 1);
		Map.GetRandomPrefab(BlockAnchorType.Tunnel, anchor);
		Assert.Equal(MapManager.CreatureMode.AlertAggressive, Map.CreatureStatus);
		Set("_gameInitTime", Time.time - 10 * 60 - 1);
		Map.GetRandomPrefab(BlockAnchorType.Tunnel, anchor);
		Assert.Equal(MapManager.CreatureMode.AggressiveOnly, Map.CreatureStatus);
	}

	[Fact]
	public void TheEntranceDrawnAgainIsABlockToPassThrough()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Map.normalBlocks = Map.normalBlocks.FindAll(b => b.name == "entrance" || b.name == "straight");
		Set("_initRoomSpawned", false);
		Set("_initLastSpawn", -10);
		Random.seed = 1;
		Object.Instantiate(Map.normalBlocks.Find(b => b.name == "straight"), new Vector3(0f, 0f, 60f), Quaternion.identity).name = "straight";
		TestGame.Do("move Player 0 1 60");
		var again = Blocks.Single(b => b.name == "entrance" && b.transform.position.z > 30f);
		TestGame.Frames(2);
		Assert.True(again != null);
		TestGame.Do("move Player " + again.transform.position.x + " 1 " + again.transform.position.z);
		Assert.All(Anchors(again), a => Assert.True(a.connectedBlock != null));
	}

	[Fact]
	public void AGrownMapKeepsTheClocksPace()
	{
		Random.seed = 15;
		TestGame.Start(2);
		// Walked through at once, one unvisited block after another: the map grows and the creature comes out.
		var walk = new System.Random(15);
		var visited = new HashSet<Vector3>();
		while (Blocks.Length < 30)
		{
			var next = Blocks.Where(b => b.name != "deadEnd" && b.name != "exitRoom" && !visited.Contains(b.transform.position)).ToList();
			var to = next[walk.Next(next.Count)].transform.position;
			visited.Add(to);
			TestGame.Do("move Player " + to.x + " 1 " + to.z);
		}
		Assert.True(Map.CreatureGO.activeSelf);
		// Standing still at the game's own pace: the blocks left behind go five seconds after they were left.
		Engine.Paced = true;
		TestGame.Do("wait 6");
		Assert.InRange(Blocks.Length, 1, 14);
	}
}
