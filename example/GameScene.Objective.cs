// The objectives in the game scene: both items in each objective room (each keeps itself only in its own), the access
// gate and the way out in the exit room, the fade the way out uses, the gate's tooltip and the HUD's art.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void ObjectiveScene(MapManager map)
	{
		Obj("Fade").AddComponent<FadeInOut>().fadeOutTexture = Tex("fadeBlack");
		map.ScreenKeyGUI.GetComponent<KeyGUI>().glowstickKey = Tex("glowstickKey");
		var hud = GameObject.Find("GUI").GetComponent<GameGUI>();
		hud.keysTexture = Tex("keysIcon");
		hud.glowstickTexture = Tex("glowstickIcon");
		// The glowstick lasts a minute; its object starts off, so its lights are dark until the first one is lit.
		map.PlayerGameObject.GetComponent<PlayerController>().glowstickTime = 60f;
		map.PlayerGameObject.transform.FindChild("Glowstick").gameObject.SetActive(false);
		using (Engine.Prefabs())
		{
			var text = Obj("ScreenText");
			text.AddComponent<GUIText>();
			text.AddComponent<TextTimer>()._delay = 2.5f;
			Resources.Register("ScreenText", text);
			// The paper details (made with the events) are picked up as the items are, their trigger reaching the player.
			foreach (var paper in GameObject.Find("DetailManager").GetComponent<DetailManager>().paperList)
			{
				((GameObject)paper.detailObject).GetComponent<BoxCollider>().size = new Vector3(4f, 3f, 4f);
				Pickable((GameObject)paper.detailObject, ObjectiveItem.ItemType.Paper);
			}
		}
	}

	static partial void ObjectiveParts(GameObject block, string name)
	{
		// Both items by a closed side of each objective room (the generator room's right, the water pump room's front).
		if (name == "generatorRoom" || name == "waterPumpRoom")
			foreach (var type in new[] { ObjectiveItem.ItemType.Glowsticks, ObjectiveItem.ItemType.Keys })
				Pickable(Near(Obj(type.ToString(), block.transform, name == "generatorRoom" ? new Vector3(1.5f, 1f, -1.5f) : new Vector3(0f, 1f, 2f))), type);
		if (name != "exitRoom") return;
		// The gate across the room's mouth, reached from the block before it (the exit room has no trigger of its own, so
		// it goes a few seconds after the player leaves that block: the closed gate keeps the player in it), the way out
		// behind it. Its opening lifts it out of the way.
		var gate = Near(Obj("Gate", block.transform, new Vector3(0f, 1.5f, -3f)));
		gate.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 0.4f);
		var door = gate.AddComponent<Door>();
		door.sounds = new List<AudioClip> { Clip("gateRattle1", 3f), Clip("gateRattle2", 3f) };
		door.openSound = Clip("gateOpen", 3f);
		door.outlineMaterial = new Material("outline");
		door.outlineMesh = Obj("GateMesh", gate.transform).AddComponent<MeshRenderer>();
		door._audio = gate.AddComponent<AudioSource>();
		door.useKey = Tex("useKey");
		door.useMouse = Tex("useMouse");
		var open = gate.AddComponent<Animation>();
		open.playAutomatically = false;
		open.AddClip(new AnimationClip("GateOpen", 2f) { offset = new Vector3(0f, 3f, 0f) }, "GateOpen");
		var finish = Obj("Finish", block.transform, new Vector3(0f, 1.5f, 1f));
		finish.AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 1f);
		finish.GetComponent<BoxCollider>().isTrigger = true;
		finish.AddComponent<Finish>();
	}

	// A trigger sphere for the player to be near the object.
	static GameObject Near(GameObject go)
	{
		var near = go.AddComponent<SphereCollider>();
		near.isTrigger = true;
		near.radius = 2f;
		return go;
	}

	// Makes an object a pick-up: its outline renderer and the use prompt's art.
	static void Pickable(GameObject go, ObjectiveItem.ItemType type)
	{
		var item = go.AddComponent<ObjectiveItem>();
		item.itemType = type;
		item.outlineMaterial = new Material("outline");
		item.outlineObjects = new List<MeshRenderer> { Obj(type + "Mesh", go.transform).AddComponent<MeshRenderer>() };
		item.useKey = Tex("useKey");
		item.useMouse = Tex("useMouse");
	}
}
