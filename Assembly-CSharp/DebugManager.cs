/*
 * Sends tagged debug messages to the Unity console, prefixing each with its area name so output
 * can be filtered by area. Other scripts reach it through the static Instance, which Awake fills
 * in. DetailManager reaches it as DebugManager.Instance.DetailDebug, and EventManager as
 * DebugManager.Instance.EventDebug. The flags are read on every call, so changing one in the
 * Inspector at runtime takes effect on the next message.
 */
using System;
using UnityEngine;

/// <summary>
/// Each flag turns on one area's Log calls; the Error methods ignore the flags and always log.
/// </summary>
public class DebugManager : MonoBehaviour {
	/// <summary>
	/// Only Awake writes this, so Instance stays null until some DebugManager has woken.
	/// </summary>
	private static DebugManager instance;
	public bool BlockSpawn;
	public bool BlockTrigger;
	public bool Player;
	public bool Creature;
	public bool CreatureSpawn;
	public bool Pathfinding;
	public bool Items;
	
	public bool Sound;
	public bool Sanity;
	public bool GUI;
	public bool Event;
	public bool Effects;
	public bool Detail;
	#region Static
	/// <summary>
	/// Calling a method through Instance while it is still null throws a NullReferenceException.
	/// </summary>
	public static DebugManager Instance {
		get {
			return instance;
		}
	}
	/// <summary>
	/// The last DebugManager to run Awake becomes Instance; callers that run before any Awake see
	/// null.
	/// </summary>
	void Awake() {
		instance = this;
	}
	#endregion
	/// <summary>
	/// The caller builds the message string before this check runs, so a disabled area still pays
	/// for that string.
	/// </summary>
	public void BlockSpawnDebug(string message) {
		if (BlockSpawn)
			Debug.Log("BlockSpawn-> " + message);
	}
	/// <summary>
	/// Errors are never filtered by the BlockSpawn flag, so they show even when the area's debug
	/// output is off.
	/// </summary>
	public void BlockSpawnDebugError(string message) {
		Debug.LogError("BlockSpawn-> " + message);
	}
	public void BlockTriggerDebug(string message) {
		if (BlockTrigger)
			Debug.Log("BlockTrigger-> " + message);
	}
	/// <summary>
	/// Passing a context object ties the console entry to that object, so selecting the entry in
	/// the editor highlights it.
	/// </summary>
	public void BlockTriggerDebug(string message, UnityEngine.Object context) {
		if (BlockTrigger)
			Debug.Log("BlockTrigger-> " + message, context);
	}
	public void BlockTriggerDebugError(string message) {
		Debug.LogError("BlockTrigger-> " + message);
	}
	public void BlockTriggerDebugError(string message, UnityEngine.Object context) {
		Debug.LogError("BlockTrigger-> " + message, context);
	}
	public void PlayerDebug(string message) {
		if (Player)
			Debug.Log("Player-> " + message);
	}
	public void CreatureDebug(string message) {
		if (Creature)
			Debug.Log("Creature-> " + message);
	}
	public void CreatureDebug(string message, UnityEngine.Object context) {
		if (Creature)
			Debug.Log("Creature-> " + message, context);
	}
	public void CreatureDebugError(string message) {
		Debug.LogError("Creature-> " + message);
	}
	public void CreatureDebugError(string message, UnityEngine.Object context) {
		Debug.LogError("Creature-> " + message, context);
	}
	public void CreatureSpawnDebug(string message) {
		if (CreatureSpawn)
			Debug.Log("CreatureSpawn-> " + message);
	}
	public void CreatureSpawnDebug(string message, UnityEngine.Object context) {
		if (CreatureSpawn)
			Debug.Log("CreatureSpawn-> " + message, context);
	}
	public void CreatureSpawnDebugError(string message) {
		Debug.LogError("CreatureSpawn-> " + message);
	}
	public void CreatureSpawnDebugError(string message, UnityEngine.Object context) {
		Debug.LogError("CreatureSpawn-> " + message, context);
	}
	public void PathfindingDebug(string message) {
		if (Pathfinding)
			Debug.Log("Pathfinding-> " + message);
	}
	public void PathfindingDebug(string message, UnityEngine.Object context) {
		if (Pathfinding)
			Debug.Log("Pathfinding-> " + message, context);
	}
	public void ItemsDebug(string message) {
		if (Items)
			Debug.Log("Items-> " + message);
	}
	public void SoundDebug(string message) {
		if (Sound)
			Debug.Log("Sound-> " + message);
	}
	public void SanityDebug(string message) {
		if (Sanity)
			Debug.Log("Sanity-> " + message);
	}
	public void GUIDebug(string message) {
		if (GUI)
			Debug.Log("GUI-> " + message);
	}
	/// <summary>
	/// EventManager logs every check and its outcome here, so with this flag on each event query
	/// adds two lines.
	/// </summary>
	public void EventDebug(string message) {
		if (Event)
			Debug.Log("Event-> " + message);
	}
	public void EffectsDebug(string message) {
		if (Effects)
			Debug.Log("Effects-> " + message);
	}
	/// <summary>
	/// DetailManager writes its checks here with a leading tab on result lines, so each check and
	/// its result read as a pair.
	/// </summary>
	public void DetailDebug(string message) {
		if (Detail)
			Debug.Log("Detail-> " + message);
	}
}
