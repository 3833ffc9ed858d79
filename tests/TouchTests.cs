// The small scripts: hints and touches, the death drag, the decor and the debug tools.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TouchTests
{
	// An object of a test's own scene, its fields set before Awake.
	static GameObject Make(string name, Vector3 at, Action<GameObject> setup)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		setup(go);
		go.SetActive(true);
		return go;
	}
	static bool Shown(string line) { return GUI.Lines.Contains(line); }
	static int Count(Func<string, bool> which) { return TestGame.Log.Count(which); }
	// One of the game's block prefabs, placed away from the map.
	static void Place(string block, float x, float z)
	{
		UnityEngine.Object.Instantiate(MapManager.Instance.normalBlocks.Find(b => b.name == block), new Vector3(x, 0f, z), Quaternion.identity);
	}

	[Fact]
	public void CrouchHintShowsThreeSecondsOnce()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Assert.False(Shown("to Crouch"));
		TestGame.Do("move Player 0 1 2.3");
		Assert.True(Shown("{texture crouchKey alpha 1.00}") && Shown("to Crouch"));
		TestGame.Do("wait 2.9");
		Assert.True(Shown("to Crouch"));
		TestGame.Do("wait 0.2");
		Assert.False(Shown("to Crouch"));
		TestGame.Do("move Player 0 1 -1");
		TestGame.Do("move Player 0 1 2.3");
		Assert.False(Shown("to Crouch"));
	}

	[Fact]
	public void BarsRattleWhenFacedNeverOverAnother()
	{
		TestGame.Start(2);
		Place("3wayBarred", 0f, 60f);
		TestGame.Frames(2);
		Func<int> rattles = () => Count(l => l.StartsWith("Sound: bars") && l.EndsWith(" on BarsRattle"));
		TestGame.Do("move Player 0 1 58");
		Assert.Equal(1, rattles());
		TestGame.Do("look 0 1 57");
		TestGame.Do("press Use");
		Assert.Equal(1, rattles());
		TestGame.Do("wait 1.5");
		TestGame.Do("press Use");
		Assert.Equal(2, rattles());
		TestGame.Do("look 0 1 70");
		TestGame.Do("wait 1.5");
		TestGame.Do("press Use");
		Assert.Equal(2, rattles());
		TestGame.Do("move Player 0 1 55");
		TestGame.Do("move Player 0 1 58");
		Assert.Equal(3, rattles());
	}

	[Fact]
	public void FloorTriggersSetTheFloorAndLeavingSetsConcrete()
	{
		TestGame.Start(2);
		Place("straightTunnel", 0f, 60f);
		Place("waterPumpRoom", 30f, 60f);
		TestGame.Frames(2);
		var player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		TestGame.Do("move Player 0 1 60");
		Assert.Equal(PlayerController.FloorType.Dirt, player.currentFloortype);
		TestGame.Do("move Player 30 1 60");
		Assert.Equal(PlayerController.FloorType.Water, player.currentFloortype);
		TestGame.Do("move Player 0 1 -1");
		Assert.Equal(PlayerController.FloorType.Concrete, player.currentFloortype);
	}

	[Fact]
	public void DeathDragsTwentyTimesThenMenuWithoutAudio()
	{
		TestGame.Start(2);
		TestGame.Frames(2);
		Application.LoadLevel(3);
		TestGame.Frames(2);
		Assert.NotNull(GameObject.FindGameObjectWithTag("Audio"));
		Assert.True(Shown("[Retry]"));
		var cam = Camera.main.transform;
		var at = cam.position;
		while (!TestGame.Logged("Scene: 1 menu")) { TestGame.Frames(1); at = cam.position; }
		// Nineteen drags done (each eases to within 0.05 of its unit) and the twentieth begun.
		Assert.InRange(at.x, -19f, -18f);
		Assert.Equal(0.13f, at.y, 3);
		Assert.Null(GameObject.FindGameObjectWithTag("Audio"));
		Assert.False(TestGame.Logged("Exception"), string.Join("\n", TestGame.Log));
	}
}
