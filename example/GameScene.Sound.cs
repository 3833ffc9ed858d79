// The sound's part of the game scene: the dirt tunnel's sound triggers in the tunnel blocks.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Centre and size of each dirt-tunnel trigger: the straight tunnel's dirt half and the corner's two legs, each
	// reaching half a unit past its tunnel openings, so the triggers overlap where they meet, in a block and across.
	static readonly Dictionary<string, Vector3[]> DirtTriggers = new Dictionary<string, Vector3[]>
	{
		{ "straightTunnel", new[] { new Vector3(0f, 1.5f, 1.75f), new Vector3(5.6f, 3f, 3.5f) } },
		{ "tunnelCorner", new[] { new Vector3(0f, 1.5f, -1.25f), new Vector3(5.6f, 3f, 4.5f), new Vector3(1.25f, 1.5f, 0f), new Vector3(4.5f, 3f, 5.6f) } },
	};

	static partial void SoundParts(GameObject block, string name)
	{
		Vector3[] boxes;
		if (!DirtTriggers.TryGetValue(name, out boxes)) return;
		for (int i = 0; i < boxes.Length; i += 2)
		{
			var dirt = Obj("DirtTunnelSound", block.transform, boxes[i]);
			var box = dirt.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = boxes[i + 1];
			dirt.AddComponent<DirtTunnelSoundTrigger>();
		}
	}
}
