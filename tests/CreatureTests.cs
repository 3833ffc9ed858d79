// The creature: its spawns on the game scene, its behaviours, the chase, the kill and the scream's cooldown.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureTests
{
	static GameObject Creature { get { return MapManager.Instance.CreatureGO; } }

	// The game with the creature out (AlertAggressive) and the player walked into the block past the entrance:
	// the blocks that spawn beyond it roll for the creature, certain to pass.
	static void SpawnInNextBlocks()
	{
		TestGame.Start(2, "Creature", "CreatureSpawn");
		// One map, as EventTests does: a block drawn with its bars across the way can leave no anchor that keeps the
		// player's path open, and the creature rightly stays away.
		Random.seed = 1;
		TestGame.Frames(2);
		MapManager.Instance.CreatureStatus = MapManager.CreatureMode.AlertAggressive;
		TestGame.Do("move Player 0 1 6");
		MapManager.Instance.CreatureProb = 1f;
		TestGame.Frames(1);
	}

	// Creature standing at a point in the game's entrance (its back shut), looking at a point, in a behaviour.
	static AIMecanim Place(Vector3 at, Vector3 look)
	{
		TestGame.Start(2, "Creature");
		TestGame.ShutTheEntrancesBack();
		TestGame.Frames(2);
		Creature.transform.position = at;
		Creature.transform.rotation = Quaternion.LookRotation(look - at);
		Creature.SetActive(true);
		return Creature.GetComponent<AIMecanim>();
	}

	[Fact]
	public void ABlockSpawningWhileTheCreatureIsAwayPlacesItAtOneOfItsAnchors()
	{
		SpawnInNextBlocks();
		Assert.True(Creature.activeSelf);
		Assert.Equal("CreatureHallIdle", Creature.name);
		var holder = GameObject.FindGameObjectsWithTag("MapBlock").Select(b => b.transform.FindChild("Trigger")?.GetComponent<CreatureSpawnManager>())
			.Single(s => s != null && s.spawnedCreature == Creature);
		Assert.Contains(holder.creatureAlertAgressiveAnchores, a => a.position == Creature.transform.position);
		Assert.True(TestGame.Logged("Animation: HallIdle on"));
		Assert.False(TestGame.Logged("Exception:"));
	}

	[Fact]
	public void WalkingIntoTheCreaturesSightStartsTheChaseThatEndsOnTheDeathScreen()
	{
		SpawnInNextBlocks();
		var c = Creature.transform;
		TestGame.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "move Player {0} 1 {1}", c.position.x + c.forward.x * 2, c.position.z + c.forward.z * 2));
		Assert.True(MapManager.Instance.IsCreatureChasing);
		Assert.True(TestGame.Logged("Sound: breathChase1 on Breath"));
		Assert.True(TestGame.Log.Exists(l => l.StartsWith("Sound: scream")));
		TestGame.Frames(30);
		Assert.True(TestGame.Logged("Sound: neckBreak on AudioManager"));
		Assert.Equal(3, Application.loadedLevel);
		Assert.False(TestGame.Logged("Exception:"));
	}

	static Transform Point(float x, float z) { return Scenes.Obj("Point", null, new Vector3(x, 1f, z)).transform; }

	// A block's spawn manager (a bare Trigger) starting in the next frame, its roll certain to pass.
	static void SpawnManager(Transform alert, Transform aggressive)
	{
		var spawns = Scenes.Obj("Trigger").AddComponent<CreatureSpawnManager>();
		spawns.creatureAlertAgressiveAnchores = new List<Transform> { alert };
		spawns.creatureAggressiveAnchores = new List<Transform> { aggressive };
		MapManager.Instance.CreatureProb = 1f;
		TestGame.Frames(1);
	}

	[Fact]
	public void ASpawnStandsAtAnAnchorOfTheModeAndNeverWhereItCutsThePlayerOff()
	{
		TestGame.Start(2, "CreatureSpawn");
		// The player in the entrance's middle, its back shut: its way out is their only way on, its corners are aside.
		TestGame.ShutTheEntrancesBack();
		TestGame.Frames(2);
		TestGame.Do("move Player 0 1 0");
		Transform way = Point(0f, 1f), corner = Point(2f, -2f), otherCorner = Point(-2f, -2f);
		MapManager.Instance.CreatureStatus = MapManager.CreatureMode.AggressiveOnly;
		SpawnManager(corner, way);
		Assert.False(Creature.activeSelf);
		Assert.True(TestGame.Logged("Could not spawn creature in any anchor because it would block the player's path"));
		MapManager.Instance.CreatureStatus = MapManager.CreatureMode.AlertAggressive;
		SpawnManager(corner, way);
		Assert.Equal("CreatureHallIdle", Creature.name);
		Assert.True(Vector3.Distance(Creature.transform.position, corner.position) < 0.5f);
		Creature.GetComponent<AIMecanim>().DespawnCreature();
		MapManager.Instance.CreatureStatus = MapManager.CreatureMode.AggressiveOnly;
		SpawnManager(way, otherCorner);
		Assert.Equal("CreatureAgressive", Creature.name);
		Assert.True(Vector3.Distance(Creature.transform.position, otherCorner.position) < 0.5f);
	}

	[Fact]
	public void APatrolGoesOnToAnotherNearWaypointAndChasesOnceItSeesThePlayer()
	{
		var ai = Place(new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 1f));
		var first = GameObject.FindGameObjectsWithTag("Waypoint").Select(w => w.transform).First(w => w.position == new Vector3(0f, 1f, 1f));
		ai.patrolWaypoint = first;
		ai.StartPatrol();
		TestGame.Do("wait 1");
		Assert.NotSame(first, ai.patrolWaypoint);
		Assert.True(Vector3.Distance(first.position, ai.patrolWaypoint.position) > 3f);
		Assert.Equal(Creature, ai.patrolWaypoint.parent.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature);
		Assert.False(MapManager.Instance.IsCreatureChasing);
		TestGame.Do("move Player 0 1 4.5");
		Assert.True(MapManager.Instance.IsCreatureChasing);
	}

	[Fact]
	public void TheChaseFollowsThePathAroundTheWallsToThePlayer()
	{
		Place(new Vector3(2f, 1f, -2f), new Vector3(0f, 1f, -1f)).StartIdle();
		TestGame.Frames(1);
		Assert.True(MapManager.Instance.IsCreatureChasing);
		// Out of its sight behind the entrance's front wall: it goes round the wall, never through it.
		TestGame.Do("move Player 1 1 7");
		bool throughWall = false;
		for (int i = 0; i < 120 && Application.loadedLevel == 2; i++)
		{
			Vector3 from = Creature.transform.position;
			TestGame.Frames(1);
			throughWall |= Physics.Raycast(from, Creature.transform.position - from, Vector3.Distance(from, Creature.transform.position), 1 << Scenes.TerrainLayer);
		}
		Assert.False(throughWall);
		Assert.True(TestGame.Logged("Sound: neckBreak on AudioManager"));
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void LosingThePlayerEndsTheChaseAndPutsTheCreatureAway()
	{
		Place(new Vector3(2f, 1f, -2f), new Vector3(0f, 1f, -1f)).StartIdle();
		TestGame.Frames(1);
		TestGame.Do("move Player 0 1 -50");
		TestGame.Do("wait 1");
		Assert.False(Creature.activeSelf);
		Assert.False(MapManager.Instance.IsCreatureChasing);
		Assert.True(TestGame.Logged("Sound: breathRelief1 on Breath"));
		Assert.False(TestGame.Logged("Exception:"));
	}

	static int Screams() { return TestGame.Log.Count(l => l.StartsWith("Sound: scream")); }

	[Fact]
	public void TheBarsAndDeadEndEventsScreamAndLeaveAsTheScreamsCooldownAllows()
	{
		TestGame.Start(2, "Creature");
		TestGame.Frames(2);
		for (int i = 0; i < 5; i++) MapManager.Instance.GetRandomPrefab(BlockAnchorType.Tunnel, null);
		var barred = MapManager.Instance.normalBlocks.Find(b => b.name == "3wayBarred");
		Object.Instantiate(barred, new Vector3(20f, 0f, 0f), Quaternion.identity);
		TestGame.Frames(1);
		Assert.Equal(new Vector3(20f, 1f, -4f), Creature.transform.position);
		Assert.Equal(1, Screams());
		TestGame.Do("wait 3.5");
		Assert.False(Creature.activeSelf);
		// Once a game.
		Object.Instantiate(barred, new Vector3(40f, 0f, 0f), Quaternion.identity);
		TestGame.Frames(1);
		Assert.False(Creature.activeSelf);
		// Within the cooldown the dead end's creature is silent.
		MapManager.Instance.areGlowsticksPickedUp = true;
		MapManager.Instance.CreatureProb = 1f;
		Object.Instantiate(MapManager.Instance.normalBlocks.Find(b => b.name == "deadEnd"), new Vector3(0f, 0f, -20f), Quaternion.identity);
		TestGame.Do("move Player 0 1 -25");
		TestGame.Do("move Player 0 1 -22");
		Assert.Equal(new Vector3(0f, 1f, -18f), Creature.transform.position);
		Assert.Equal(1, Screams());
		TestGame.Do("wait 3.5");
		Assert.False(Creature.activeSelf);
		// After it, a hidden creature's distant scream reaches a scared player.
		TestGame.Do("wait 20");
		SanityManager.Instance.CharacterSanityLevel = SanityManager.SanityLevel.Scared;
		SpawnManager(null, null);
		Assert.Equal(2, Screams());
		Assert.False(TestGame.Logged("Exception:"));
	}
}
