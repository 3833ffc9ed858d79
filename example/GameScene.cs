// Scene 2, "game": the managers, the player and creature, and the map's blocks, as the scene and its prefabs hold them.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Every wall that Terrain makes is put on this layer. Agents get 1 &lt;&lt; TerrainLayer,
	/// which is 256, so their layerMask covers this one layer alone.
	/// </summary>
	public const int TerrainLayer = 8;

	/// <summary>
	/// Order matters where later steps read earlier objects. The creature and the key GUI exist
	/// before MapManager's fields point at them, and map is fully filled in before the five *Scene
	/// hooks, which read map.CreatureGO and map.PlayerGameObject.
	/// </summary>
	static void Game()
	{
		// DebugManager is made first, with its areas taken from Scenes.DebugAreas as Main parsed
		// them from --debug.
		Debugging();
		Obj("EventManager").AddComponent<EventManager>();
		Obj("DetailManager").AddComponent<DetailManager>();
		Audio();
		var ui = Obj("GUI");
		ui.AddComponent<BlindFold>();
		var blindFold = ui.GetComponent<BlindFold>();
		blindFold.blindFoldTexture = Tex("blindfold");
		blindFold.brightnessTexture = Tex("brightness");
		blindFold.brightnessMaterial = new Material("brightness");
		ui.AddComponent<AFKTimer>().BackgroundImage = Tex("pauseBackground");
		ui.AddComponent<GameOptions>();
		ui.AddComponent<GameGUI>();

		var creature = Obj("Creature", null, Vector3.zero, "Creature");
		// The creature starts inactive; MapManager reaches it through CreatureGO below.
		creature.SetActive(false);
		creature.AddComponent<AudioSource>().playOnAwake = false;
		creature.AddComponent<AStarAgent>().layerMask = 1 << TerrainLayer;
		creature.AddComponent<AIMecanim>();
		// Sounds gives clips scream1 and scream2 of 1.5 s each; the delay between screams is a
		// TimeRandom range of 10 to 20.
		creature.AddComponent<CreatureSound>().ScreamSounds = Sounds("scream", 2, 1.5f);
		creature.GetComponent<CreatureSound>().ScreamDelay = Range<TimeRandom>(10f, 20f);

		var keyGui = Obj("ScreenKeyGUI");
		keyGui.SetActive(false);
		keyGui.AddComponent<KeyGUI>();

		var map = Obj("MapManager").AddComponent<MapManager>();
		map.playerSpawnPosition = new Vector3(0f, 1f, -1f);
		map.CreatureGO = creature;
		map.ScreenKeyGUI = keyGui;
		// Player and blocks are built inside the Engine.Prefabs() scope, which is disposed at the
		// closing brace even if a step throws, and are handed to MapManager's fields.
		using (Engine.Prefabs())
		{
			map.PlayerGameObject = Player();
			map.PathBlock = Terrain("PathBlock", null, Vector3.zero, new Vector3(1f, 3f, 1f));
			// ErrorWall is 2 wide, the same width as the gap Block leaves in an open side, and its
			// box is lifted half a unit above the object's origin.
			map.ErrorWall = Terrain("ErrorWall", null, Vector3.zero, new Vector3(2f, 3f, 0.2f));
			map.ErrorWall.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			map.normalBlocks = new List<GameObject>();
			// Every block in Openings goes to normalBlocks except tunnelCorner, so straightTunnel
			// is one of them; each block is built once by Block.
			foreach (var name in Openings.Keys) if (name != "tunnelCorner") map.normalBlocks.Add(Block(name));
			// The same straightTunnel object is shared by both lists rather than built twice; the
			// match is on name, which Obj set from the Openings key.
			var straightTunnel = map.normalBlocks.Find(b => b.name == "straightTunnel");
			map.tunnelBlocks = new List<GameObject> { straightTunnel, Block("tunnelCorner") };
		}
		// Each hook runs once, after the prefab scope has closed. A partial void hook with no body
		// anywhere is dropped together with its call, as C# does for partial methods.
		CreatureScene(map);
		EventScene(map);
		ObjectiveScene(map);
		SoundScene(map);
		TouchScene(map);
	}

	// What each part of the game adds to the scene and to each block (each in its own file).
	static partial void CreatureScene(MapManager map);
	static partial void EventScene(MapManager map);
	static partial void ObjectiveScene(MapManager map);
	static partial void SoundScene(MapManager map);
	static partial void TouchScene(MapManager map);
	/// <summary>
	/// Block calls the *Parts hooks for every block it builds, after its walls, anchors and trigger
	/// exist, passing the block's name for them to match on.
	/// </summary>
	static partial void CreatureParts(GameObject block, string name);
	static partial void EventParts(GameObject block, string name);
	static partial void ObjectiveParts(GameObject block, string name);
	static partial void SoundParts(GameObject block, string name);
	static partial void TouchParts(GameObject block, string name);

	/// <summary>
	/// Builds the audio object with DDOL and its ambient children, then fills AudioManager's
	/// fields. Sounds makes numbered blank clips, so Sounds("dirtTunnel", 2, 15f) gives dirtTunnel1
	/// and dirtTunnel2, each 15 s at volume 1.
	/// </summary>
	static void Audio()
	{
		var audio = Obj("AudioManager", null, Vector3.zero, "Audio");
		audio.AddComponent<DDOL>();
		audio.AddComponent<AudioSource>().playOnAwake = false;
		var manager = audio.AddComponent<AudioManager>();
		Obj("AmbientInternal", audio.transform);
		var external = Obj("AmbientExternal", audio.transform);
		Obj("BaseSounds", external.transform);
		// Each of the three external sources is its own child under AmbientExternal, with an
		// AudioSource that does not play on awake.
		foreach (var source in new[] { "EnvironmentSound", "CreatureSound", "ExplosionSound" })
			Obj(source, external.transform).AddComponent<AudioSource>().playOnAwake = false;
		manager.InsanityLevel1 = Sound("insanity1", 30f);
		manager.InsanityLevel2 = Sound("insanity2", 30f);
		manager.InsanityLevel3 = Sound("insanity3", 30f);
		manager.InsanityLevel4 = Sound("insanity4", 30f);
		// The four insanity layers' maximum volumes fall from 1 to 0.4 in steps of 0.2.
		manager.Insanity1MaxVolume = 1f;
		manager.Insanity2MaxVolume = 0.8f;
		manager.Insanity3MaxVolume = 0.6f;
		manager.Insanity4MaxVolume = 0.4f;
		manager.InsanityFadeTime = 3f;
		manager.BaseSounds = new List<AudioClip> { Clip("base1", 20f), Clip("base2", 25f) };
		manager.BaseFadeTime = 3f;
		manager.BaseVolumeRandom = Range<VolumeRandom>(0.3f, 0.6f);
		manager.BasePitchRandom = Range<PitchRandom>(0.9f, 1.1f);
		manager.DirtTunnelSounds = Sounds("dirtTunnel", 2, 15f);
		manager.GeneratorRoomSounds = Sounds("generator", 1, 15f);
		manager.EnvSounds = Sounds("environment", 3);
		manager.EnvRandomTime = Range<TimeRandom>(10f, 30f);
		manager.ExplosionSounds = Sounds("explosion", 2, 3f);
		manager.EarsRinging = Sound("earsRinging", 6f);
		manager.ChaseSFX = Sound("chaseSting", 1.5f);
		manager.airBlast = Clip("airBlast");
		manager.waterPipe = Clip("waterPipe");
		manager.neckBreak = Clip("neckBreak", 1f);
		manager.fallDownSound = Clip("fallDown", 1f);
		manager.glowstickCrack = Clip("glowstickCrack", 0.5f);
		manager.paperGrab = Clip("paperGrab", 0.5f);
		manager.glowstickGrab = Clip("glowstickGrab", 0.5f);
		manager.keysGrab = Clip("keysGrab", 0.5f);
	}

	// The player prefab: body, spawner, camera, breath and the glowstick's lights.
	static GameObject Player()
	{
		var player = Obj("Player", null, Vector3.zero, "Player");
		// The layer is set before any child is made, because Obj copies a parent's layer onto each
		// new child. Spawner, Main Camera, Breath, Glowstick and both lights therefore all end up
		// on layer 9.
		player.layer = 9;
		var body = player.AddComponent<CharacterController>();
		body.height = 1.8f;
		body.radius = 0.4f;
		player.AddComponent<AudioSource>().playOnAwake = false;
		var controller = player.AddComponent<PlayerController>();
		controller.ConcreteSteps = Sounds("stepConcrete", 3, 0.5f);
		controller.DirtSteps = Sounds("stepDirt", 3, 0.5f);
		controller.WaterSteps = Sounds("stepWater", 3, 0.5f);
		// Same terrain-only mask as the creature's agent.
		player.AddComponent<AStarAgent>().layerMask = 1 << TerrainLayer;
		Obj("Spawner", player.transform, Vector3.zero, "Spawner").AddComponent<SphereCollider>().radius = 0.3f;

		// The camera sits 0.7 above the player's origin and is tagged MainCamera, the tag
		// Camera.main looks for in Program's look and drag commands.
		var cam = Obj("Main Camera", player.transform, new Vector3(0f, 0.7f, 0f), "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>().playOnAwake = false;
		cam.AddComponent<SanityManager>().vignetteTexture = Tex("vignette");
		cam.AddComponent<CameraShake>();

		var breath = Obj("Breath", player.transform);
		breath.AddComponent<AudioSource>().playOnAwake = false;
		var breaths = breath.AddComponent<BreathManager>();
		breaths.NormalBreaths = Sounds("breathNormal", 2, 3f);
		breaths.ScaredBreaths = Sounds("breathScared", 2, 2f);
		breaths.ExhaustedBreaths = Sounds("breathExhausted", 1, 3f);
		breaths.FrightenBreaths = Sounds("breathFrighten", 1, 2f);
		breaths.ChaseBreaths = Sounds("breathChase", 1, 2f);
		breaths.ReliefBreaths = Sounds("breathRelief", 1, 3f);
		breaths.NormalRepeatDelay = Range<TimeRandom>(2f, 5f);
		breaths.ScaredRepeatDelay = Range<TimeRandom>(1f, 2f);

		// The glowstick sits at the player's front right, half a unit up, and its two lights are
		// set to the same 1.5 intensity.
		var glowstick = Obj("Glowstick", player.transform, new Vector3(0.3f, 0.5f, 0.3f));
		var timer = glowstick.AddComponent<GlowstickTimer>();
		timer.light1 = Obj("GlowLight1", glowstick.transform).AddComponent<Light>();
		timer.light2 = Obj("GlowLight2", glowstick.transform).AddComponent<Light>();
		timer.light1.intensity = 1.5f;
		timer.light2.intensity = 1.5f;
		return player;
	}

	// The map's blocks: each opening's side and anchor type, in the Anchor enum's order.
	const BlockAnchorType N = BlockAnchorType.Normal, T = BlockAnchorType.Tunnel;
	/// <summary>
	/// Each entry lists a block's open sides as (side, anchor type) pairs; any side not listed gets
	/// a full wall in Block. Tunnel-typed openings appear only on straightTunnel's front and on
	/// both of tunnelCorner's sides.
	/// </summary>
	static readonly Dictionary<string, KeyValuePair<Anchor, BlockAnchorType>[]> Openings = new Dictionary<string, KeyValuePair<Anchor, BlockAnchorType>[]>
	{
		{ "entrance", Open(Anchor.FRONT, N, Anchor.BACK, N) },
		{ "straight", Open(Anchor.FRONT, N, Anchor.BACK, N) },
		{ "corner", Open(Anchor.BACK, N, Anchor.RIGHT, N) },
		{ "prisonCell01", Open(Anchor.FRONT, N, Anchor.BACK, N) },
		{ "3wayBarred", Open(Anchor.FRONT, N, Anchor.BACK, N, Anchor.LEFT, N, Anchor.RIGHT, N) },
		{ "deadEnd", Open(Anchor.BACK, N) },
		{ "exitRoom", Open(Anchor.BACK, N) },
		{ "generatorRoom", Open(Anchor.FRONT, N, Anchor.BACK, N, Anchor.LEFT, N) },
		{ "waterPumpRoom", Open(Anchor.BACK, N, Anchor.LEFT, N, Anchor.RIGHT, N) },
		{ "straightTunnel", Open(Anchor.FRONT, T, Anchor.BACK, N) },
		{ "tunnelCorner", Open(Anchor.BACK, T, Anchor.RIGHT, T) },
	};
	/// <summary>
	/// Reads its arguments as alternating Anchor and BlockAnchorType values and pairs them up, so
	/// Open(Anchor.BACK, N, Anchor.RIGHT, N) gives two pairs. The integer halving of the length
	/// leaves out an odd last argument.
	/// </summary>
	static KeyValuePair<Anchor, BlockAnchorType>[] Open(params object[] sides)
	{
		var list = new KeyValuePair<Anchor, BlockAnchorType>[sides.Length / 2];
		for (int i = 0; i < list.Length; i++) list[i] = new KeyValuePair<Anchor, BlockAnchorType>((Anchor)sides[2 * i], (BlockAnchorType)sides[2 * i + 1]);
		return list;
	}
	/// <summary>
	/// Block indexes this by side number: entry i is the outward direction of the side whose Anchor
	/// casts to i.
	/// </summary>
	static readonly Vector3[] Outward = { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
	/// <summary>
	/// Half of the block's 6-unit width: walls and anchors sit 3 units from the centre.
	/// </summary>
	const float Half = 3f;

	// A terrain collider (tag Terrain, terrain layer) with its box at a local position.
	public static GameObject Terrain(string name, Transform parent, Vector3 position, Vector3 size)
	{
		var wall = Obj(name, parent, position, "Terrain");
		// These are the layer and tag that agents' masks and walls share; the box is centred on
		// the object.
		wall.layer = TerrainLayer;
		wall.AddComponent<BoxCollider>().size = size;
		return wall;
	}

	// One block of the map: its trigger and anchors (not in deadEnd and exitRoom, which have no trigger), waypoints and walls.
	static GameObject Block(string name)
	{
		// A name that is not in Openings throws KeyNotFoundException from the dictionary indexer.
		var openings = Openings[name];
		var block = Obj(name, null, Vector3.zero, "MapBlock");
		var anchors = Obj("anchores", block.transform).transform;
		var blockAnchors = new List<BlockAnchor>();
		Obj("Waypoint", block.transform, new Vector3(0f, 1f, 0f), "Waypoint");
		// Side numbers 0 to 3 index Outward and are cast to Anchor, so both follow the same order.
		for (int side = 0; side < 4; side++)
		{
			// along runs across the side: for front (0,0,1) it is (1,0,0), and for right (1,0,0)
			// it is (0,0,1).
			Vector3 outward = Outward[side], along = new Vector3(Mathf.Abs(outward.z), 0f, Mathf.Abs(outward.x));
			// The wall is 2 long across the side, 3 high and 0.2 thick. Front gives (2,3,0.2) and
			// right gives (0.2,3,2); the last term removes the 0.2 on the along axis.
			Vector3 size = along * 2f + new Vector3(0.2f, 3f, 0.2f) - new Vector3(0.2f * along.x, 0f, 0.2f * along.z);
			// FindIndex returns -1 when the side is missing from the block's Openings entry.
			int at = System.Array.FindIndex(openings, o => (int)o.Key == side);
			if (at < 0)
			{
				// A closed side: two half walls meeting in the middle.
				size = size + along;
				Terrain("Wall", block.transform, outward * Half + Vector3.up * 1.5f - along * 1.5f, size);
				Terrain("Wall", block.transform, outward * Half + Vector3.up * 1.5f + along * 1.5f, size);
				continue;
			}
			// An open side: walls beside a 2-unit opening, its anchor facing outward, a waypoint 2 units in.
			Terrain("Wall", block.transform, outward * Half + Vector3.up * 1.5f - along * 2f, size);
			Terrain("Wall", block.transform, outward * Half + Vector3.up * 1.5f + along * 2f, size);
			// The name comes from the Anchor's text with the first letter upper and the rest
			// lower, so Anchor.FRONT gives anchorFront; the anchor sits at the side's edge, 1 unit
			// up.
			var anchor = Obj("anchor" + char.ToUpper(((Anchor)side).ToString()[0]) + ((Anchor)side).ToString().Substring(1).ToLower(), anchors, outward * Half + Vector3.up);
			anchor.transform.localRotation = Quaternion.LookRotation(outward);
			// blockAnchors follows side order 0 to 3, not the order the Openings entry lists the
			// sides in.
			blockAnchors.Add(new BlockAnchor { transform = anchor.transform, type = openings[at].Value });
			// This waypoint sits 1 unit from the centre (Half - 2), which is 2 units in from the
			// opening; the centre waypoint was made before the loop.
			Obj("Waypoint", block.transform, outward * (Half - 2f) + Vector3.up, "Waypoint");
		}
		// Fills 3wayBarred's back opening: placed at z = -3, as wide as the 2-unit gap, and on the
		// terrain layer.
		if (name == "3wayBarred") Terrain("Bars", block.transform, new Vector3(0f, 1.5f, -Half), new Vector3(2f, 3f, 0.2f));
		if (name != "deadEnd" && name != "exitRoom")
		{
			var trigger = Obj("Trigger", block.transform, new Vector3(0f, 1.5f, 0f));
			var box = trigger.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// The trigger is 5.6 by 3 by 5.6, 0.2 inside the walls' centre line on each side, and
			// centred 1.5 up so it spans heights 0 to 3.
			box.size = new Vector3(2f * Half - 0.4f, 3f, 2f * Half - 0.4f);
			trigger.AddComponent<TriggerManager>().blockAnchores = blockAnchors;
			var spawns = trigger.AddComponent<CreatureSpawnManager>();
			// Both creature anchor lists start empty here.
			spawns.creatureAggressiveAnchores = new List<Transform>();
			spawns.creatureAlertAgressiveAnchores = new List<Transform>();
		}
		if (name == "entrance")
		{
			// The keys hint, shown in a first-time player's first game.
			var keys = Obj("TutorialKeys", block.transform);
			keys.AddComponent<GUITexture>().texture = Tex("tutorialKeys");
			keys.SetActive(false);
		}
		// The hooks run last, so they find the walls, anchors and trigger already in place as
		// children of the block.
		CreatureParts(block, name);
		EventParts(block, name);
		ObjectiveParts(block, name);
		SoundParts(block, name);
		TouchParts(block, name);
		return block;
	}
}
