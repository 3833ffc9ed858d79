// The creature's parts of the game scene: its animations, the anchors a spawn stands on, and the dead end's and bars' events.
using UnityEngine;

public static partial class Scenes
{
	static partial void CreatureScene(MapManager map)
	{
		var anim = map.CreatureGO.AddComponent<Animation>();
		anim.playAutomatically = false;
		anim.wrapMode = WrapMode.Loop;
		foreach (var state in new[] { "Idle", "HallIdle", "Walk", "Run", "Scream" }) anim.AddClip(new AnimationClip(state, 1f), state);
	}

	// In every block with a trigger: an idle (AggressiveOnly) spawn in the middle of the way, hall idle
	// (AlertAggressive) spawns aside in the four corners.
	static partial void CreatureParts(GameObject block, string name)
	{
		var trigger = block.transform.FindChild("Trigger");
		if (trigger != null)
		{
			var spawns = trigger.GetComponent<CreatureSpawnManager>();
			spawns.creatureAggressiveAnchores.Add(Obj("CreatureAnchor", block.transform, Vector3.up).transform);
			for (int corner = 0; corner < 4; corner++)
				spawns.creatureAlertAgressiveAnchores.Add(Obj("CreatureAnchor", block.transform, new Vector3(corner < 2 ? -2f : 2f, 1f, corner % 2 == 0 ? -2f : 2f)).transform);
		}
		if (name == "deadEnd")
		{
			// Entering the way in while looking in: the creature stands at the far end, facing back.
			var deadEnd = Obj("DeadEndEvent", block.transform, new Vector3(0f, 1f, -2f));
			var box = deadEnd.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(1.8f, 2f, 1f);
			deadEnd.AddComponent<DeadEndEvent>();
			Obj("Anchor", deadEnd.transform, new Vector3(0f, 0f, 4f)).transform.localRotation = Quaternion.LookRotation(Vector3.back);
		}
		if (name == "3wayBarred")
		{
			// Behind the bars across the back opening, facing in.
			var bars = Obj("CreatureBarsEvent", block.transform, Vector3.up);
			var anchor = Obj("Anchor", bars.transform, new Vector3(0f, 0f, -4f));
			bars.AddComponent<CreatureBarsEvent>()._blockCSM = block.transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>();
			// An editor tool: what the line from the room to the creature's place behind the bars meets. It logs every frame, so it starts off.
			var ray = bars.AddComponent<Ray2Test>();
			ray._target = anchor.transform;
			ray.enabled = false;
		}
	}
}
