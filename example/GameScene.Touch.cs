// The game scene's hints and touches: the crouch hint at the entrance's way out, the bars across
// 3wayBarred's barred back opening, the floor triggers of the tunnel blocks and the water pump room, the
// maggots of the dead end, and the editor's tools, off as a fresh inspector leaves them.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static readonly Dictionary<string, PlayerController.FloorType> Floors = new Dictionary<string, PlayerController.FloorType>
	{
		{ "straightTunnel", PlayerController.FloorType.Dirt },
		{ "tunnelCorner", PlayerController.FloorType.Dirt },
		{ "waterPumpRoom", PlayerController.FloorType.Water },
	};

	static partial void TouchScene(MapManager map)
	{
		// The creature's ray to the player, and a blend between two of its animations.
		map.CreatureGO.AddComponent<RaycastTest>();
		var blend = map.CreatureGO.AddComponent<AnimationBlend>();
		blend.anim1 = map.CreatureGO.animation["Idle"].clip;
		blend.anim2 = map.CreatureGO.animation["Walk"].clip;
		// A cube spawned two units ahead of the player's view.
		map.PlayerGameObject.GetComponentInChildren<Camera>().gameObject.AddComponent<SpawnPos>().posz = 2f;
		Obj("Microphone").AddComponent<MicroLoudness>();
	}

	static partial void TouchParts(GameObject block, string name)
	{
		if (name == "deadEnd")
		{
			// Maggots crawling in the far end, in the box between two corners.
			var nest = Obj("Vexter", block.transform, new Vector3(0f, 0f, 2f));
			Obj("Corner", nest.transform, new Vector3(-1f, 0f, -0.5f));
			Obj("Corner", nest.transform, new Vector3(1f, 0.2f, 0.5f));
			var vexter = nest.AddComponent<Vexter>();
			vexter.maxMaggots = 5;
			vexter.maggotPrefab = Obj("Maggot");
			vexter.maggotPrefab.AddComponent<Animation>().clip = new AnimationClip("idle", 1f);
			vexter.maggotPrefab.AddComponent<Spider>();
		}
		if (name == "entrance")
		{
			var hint = Obj("CrouchKey", block.transform, new Vector3(0f, 1f, 2.5f));
			hint.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
			hint.collider.isTrigger = true;
			hint.AddComponent<CrouchKey>().crouchKey = Tex("crouchKey");
		}
		// Beside the bars' terrain collider, on the default layer: the sphere is a trigger, not terrain.
		if (name == "3wayBarred")
			Obj("BarsRattle", block.transform, new Vector3(0f, 1f, -3f)).AddComponent<Bars>().sounds = new List<AudioClip> { Clip("bars1", 1.5f), Clip("bars2", 1.5f), Clip("bars3", 1.5f) };
		if (!Floors.ContainsKey(name)) return;
		// The floor under the block less half a unit at each side, so the zones of neighbouring blocks never touch at once.
		var floor = Obj("FootSteps", block.transform, new Vector3(0f, 1f, 0f));
		floor.AddComponent<BoxCollider>().size = new Vector3(5f, 2f, 5f);
		floor.collider.isTrigger = true;
		typeof(FootStepTrigger).GetField("type", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(floor.AddComponent<FootStepTrigger>(), Floors[name]);
	}
}
