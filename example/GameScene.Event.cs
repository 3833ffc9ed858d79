// The game scene's scripted events, explosion and details: the managers' lists and chances, their prefabs, and
// each block's triggers, rooms, light walls and detail spawn points.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Configures the event and detail managers found by name, then builds the prefabs they spawn
	/// from: the stand-alone pipe trigger, the chalk materials, four environment details and eight
	/// papers, all made inside the Engine.Prefabs() scope.
	/// </summary>
	static partial void EventScene(MapManager map)
	{
		var events = GameObject.Find("EventManager").GetComponent<EventManager>();
		events.PipeSteamProbability = 0.5f;
		events.PipeWaterProbability = 0.5f;
		events.BugsProbability = 0.3f;
		events.CaveInProbability = 0.3f;
		var details = GameObject.Find("DetailManager").GetComponent<DetailManager>();
		details.envDetailProbability = 0.5f;
		details.envDetailDelay = 2;
		details.paperProbability = 0.3f;
		details.paperDetailDelay = 5;
		details.chalkProbability = 0.4f;
		details.chalkDetailDelay = 3;
		// New lists replace whatever the fields held, so any earlier entries are dropped and the
		// lists hold only what is added below.
		details.envDetailList = new List<DetailManager.Detail>();
		details.paperList = new List<DetailManager.PaperDetail>();
		details.chalkList = new List<DetailManager.Detail>();
		using (Engine.Prefabs())
		{
			// The pipe trigger made with no parent becomes the map's EventTrigger, apart from the
			// per-block copies EventParts places.
			map.EventTrigger = EventPipes(null, new Vector3(0f, 1.5f, 0f));
			map.WallMarkings = Obj("WallMarkings");
			map.WallMarkings.AddComponent<MeshRenderer>();
			var chalk = map.WallMarkings.AddComponent<DetailRandomMaterial>();
			foreach (var name in new[] { "chalkArrow", "chalkCross", "chalkCircle" })
			{
				chalk.materials.Add(new Material(name));
				// Each chalk entry points at the material just appended, read back at index Count
				// - 1, rather than at a GameObject.
				details.chalkList.Add(new DetailManager.Detail { detailObject = chalk.materials[chalk.materials.Count - 1], spawnDelay = 6 });
			}
			foreach (var name in new[] { "crate", "barrel", "chains", "gate" })
			{
				var detail = Obj(name);
				// Only the gate carries the GateDetail marker; the other three details get none.
				if (name == "gate") detail.AddComponent<GateDetail>();
				details.envDetailList.Add(new DetailManager.Detail { detailObject = detail, spawnDelay = 4 });
			}
			// Two papers a sanity level; the objectives make them pickable.
			var levels = new[] { SanityManager.SanityLevel.Sane, SanityManager.SanityLevel.Scared, SanityManager.SanityLevel.Terrified, SanityManager.SanityLevel.Insane };
			// i / 2 pairs the papers by level: i = 0 and 1 give Sane, i = 4 gives paper5 at
			// Terrified, i = 7 gives paper8 at Insane.
			for (int i = 0; i < 8; i++)
			{
				var paper = EventBox("paper" + (i + 1), null, new Vector3(0f, 0.05f, 0f), new Vector3(0.3f, 0.1f, 0.3f));
				details.paperList.Add(new DetailManager.PaperDetail { detailObject = paper, sanityLevel = levels[i / 2] });
			}
		}
	}

	static partial void EventParts(GameObject block, string name)
	{
		var at = block.transform;
		// The three corridor-like blocks share the pipes, bugs and detail spawns; the name checks
		// below add extras per block type.
		bool corridor = name == "straight" || name == "corner" || name == "prisonCell01";
		if (corridor)
		{
			EventPipes(at, new Vector3(0f, 1.5f, 1f));
			var bugs = EventBox("BugsTrigger", at, new Vector3(0f, 1.5f, -1f), new Vector3(3f, 3f, 2f));
			bugs.AddComponent<BugsTrigger>();
			// The roaches come out in batches once the event fires and crawl on.
			var roaches = Obj("Roaches", bugs.transform, new Vector3(0f, -1.5f, 0f));
			// The roach has no parent and serves as the SpiderSpawn's prefab; the Roaches holder
			// starts inactive.
			var roach = Obj("Roach");
			roach.AddComponent<Forward>();
			roaches.AddComponent<SpiderSpawn>().spiderPrefab = roach;
			roaches.SetActive(false);
		}
		if (corridor || name == "3wayBarred")
		{
			var types = new[] { DetailSpawn.DetailType.Environment, DetailSpawn.DetailType.Paper, DetailSpawn.DetailType.Chalk };
			var spots = new[] { Vector3.zero, new Vector3(2f, 0f, -2f), new Vector3(-2.8f, 1.5f, -2f) };
			// Index i pairs each detail type with its spot, e.g. i = 2 puts the Chalk spawn on the
			// wall at (-2.8, 1.5, -2).
			for (int i = 0; i < 3; i++)
			{
				var spawn = Obj(types[i] + "Detail", at, spots[i]);
				spawn.AddComponent<DetailSpawn>().detailType = types[i];
				// LOD shows the spawn's children only while the player is within 12 units.
				spawn.AddComponent<LOD>();
			}
		}
		if (name == "straight")
		{
			// The cave-in: its trigger across the corridor's back half, the barrier (and its stand-in for the trap check) across the front.
			var caveIn = EventBox("CaveIn", at, new Vector3(0f, 1.5f, -2f), new Vector3(5.6f, 3f, 1f));
			var cave = caveIn.AddComponent<CaveInEvent>();
			cave.caveInBlockBarrier = Terrain("caveInBlockBarrier", at, new Vector3(0f, 1.5f, 2f), new Vector3(5.8f, 3f, 0.4f));
			// The barrier and the trap-check object share one position and size.
			cave.eventTriggerTest = Terrain("eventTriggerTest", at, new Vector3(0f, 1.5f, 2f), new Vector3(5.8f, 3f, 0.4f));
			var effect = Obj("caveInEffect", at, new Vector3(0f, 2.5f, 2f));
			foreach (var part in new[] { cave.caveInBlockBarrier, cave.eventTriggerTest, effect }) part.SetActive(false);
			// caveInEffect is not public, so reflection sets it; if the field were renamed,
			// GetField would return null and this line would throw.
			typeof(CaveInEvent).GetField("caveInEffect", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cave, effect);
			EventAnim(caveIn, "CaveIn");
			caveIn.AddComponent<AudioSource>().clip = Clip("caveIn", 3f);
			// With playOnAwake off, the cave-in sound stays silent until something plays it.
			caveIn.audio.playOnAwake = false;
		}
		if (name == "generatorRoom")
		{
			var room = EventBox("RoomTrigger", at, new Vector3(0f, 1.5f, 0f), new Vector3(5.6f, 3f, 5.6f));
			room.AddComponent<InsideRoomTrigger>();
			// The explosion trigger, smaller and centred in the room, is handed the room trigger's
			// transform.
			EventBox("ExplosionTrigger", at, new Vector3(0f, 1.5f, 0f), new Vector3(2f, 3f, 2f)).AddComponent<ExplosionTrigger>().RoomTrigger = room.transform;
			var generator = Obj("Generator", at, new Vector3(2f, 0f, 0f));
			var effect = generator.AddComponent<ExplosionEffect>();
			effect.toTurnOff = Obj("GeneratorLamp", generator.transform, Vector3.up);
			effect.toTurnOn = Obj("Sparks", generator.transform, Vector3.up);
			// A particle effect: its material's tint flickers.
			var sparks = new Material("sparks");
			sparks.SetColor("_TintColor", new Color(1f, 0.6f, 0.2f));
			effect.toTurnOn.AddComponent<MeshRenderer>().material = sparks;
			effect.toTurnOn.AddComponent<screenFlicker>();
			// The sparks start inactive while the lamp stays active.
			effect.toTurnOn.SetActive(false);
			effect.animToStop = generator.AddComponent<Animation>();
			effect.animToStop.clip = new AnimationClip("generatorRunning", 2f);
			effect.animToStop.wrapMode = WrapMode.Loop;
			// side takes -1 and 1, giving two light walls at z = -2 and z = 2 on the x = 2.8 side,
			// each with two lights 0.5 either side of its centre.
			for (int side = -1; side <= 1; side += 2)
			{
				var wall = Obj("LightWall", at, new Vector3(2.8f, 2f, 2f * side), "LightWall");
				wall.AddComponent<LightBehaviour>();
				for (int i = -1; i <= 1; i += 2) Obj("Light", wall.transform, new Vector3(0f, 0f, 0.5f * i)).AddComponent<Light>();
			}
		}
		if (name == "straightTunnel")
		{
			// Something flees down the tunnel as the player comes in from the corridor (its back).
			var tunnel = EventBox("TunnelEvent", at, new Vector3(0f, 1.5f, -1.5f), new Vector3(5.6f, 3f, 2f));
			// The only candidate anchor is the block's back opening, read from its anchores child;
			// a block without that child makes FindChild return null and the second call throw.
			tunnel.AddComponent<TunnelEvent>().possibleAnchors = new List<Transform> { at.FindChild("anchores").FindChild("anchorBack") };
			EventAnim(tunnel, "scriptEscapeTunnelIdle01", "scriptEscapeTunnel02Idle", "scriptEscapeTunnel01", "scriptEscapeTunnel02");
		}
		if (name == "waterPumpRoom")
		{
			var pump = EventBox("WaterPumpEvent", at, new Vector3(0f, 1.5f, 0f), new Vector3(5.6f, 3f, 5.6f));
			pump.AddComponent<WaterPumpRoomScriptedEvent>();
			EventAnim(pump, "scriptWaterPump01");
		}
	}

	// An object with a trigger box.
	static GameObject EventBox(string name, Transform parent, Vector3 position, Vector3 size)
	{
		var go = Obj(name, parent, position);
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return go;
	}

	// A pipe event trigger with its steam and water prefabs, placed where they burst.
	static GameObject EventPipes(Transform parent, Vector3 position)
	{
		var pipes = EventBox("EventTrigger", parent, position, new Vector3(3f, 3f, 2f)).AddComponent<EventTrigger>();
		using (Engine.Prefabs())
		{
			// The steam and water prefabs have no parent and sit 1 unit to either side, 2.5 up,
			// inside a nested Prefabs() scope.
			pipes.particleSteam = Obj("particleSteam", null, new Vector3(1f, 2.5f, 0f));
			pipes.particleWaterSplash = Obj("particleWaterSplash", null, new Vector3(-1f, 2.5f, 0f));
			// Each burst plays its own sound and goes when it ends.
			OneShot(pipes.particleSteam, Clip("steamHiss", 4f));
			OneShot(pipes.particleWaterSplash, Clip("waterSplash", 4f));
		}
		return pipes.gameObject;
	}

	static void OneShot(GameObject go, AudioClip clip)
	{
		// playOnAwake is off, and AudioSourceTTL receives a list holding the one clip.
		go.AddComponent<AudioSource>().playOnAwake = false;
		go.AddComponent<AudioSourceTTL>().sounds = new List<AudioClip> { clip };
	}

	// Animation states of 3 seconds, looping when idle, played by the scripts.
	static void EventAnim(GameObject go, params string[] states)
	{
		var anim = go.AddComponent<Animation>();
		anim.playAutomatically = false;
		foreach (var state in states)
		{
			anim.AddClip(new AnimationClip(state, 3f), state);
			// For example, scriptEscapeTunnelIdle01 loops, while scriptEscapeTunnel01 keeps the
			// Animation's default wrap mode.
			if (state.Contains("Idle")) anim[state].wrapMode = WrapMode.Loop;
		}
	}
}
