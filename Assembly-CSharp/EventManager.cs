/*
 * Gates random world events with cooldowns counted in blocks spawned, plus a shared "global"
 * cooldown of 3 blocks that each block-based event must also pass, keeping such events at least 3
 * blocks apart. Awake builds the event table with randomized start offsets and delays. Each getter
 * finds its entry by name and, on success, stamps the current block count. Pipe steam and pipe
 * water take a check flag that tests without stamping. The explosion instead uses elapsed time and
 * the pickup state in MapManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventManager : MonoBehaviour {
	private static EventManager instance;
	
	[SerializeField]
	private float _bugsProbability;
	public float BugsProbability {
		get { return _bugsProbability; }
		set { _bugsProbability = value; }
	}
	
	[SerializeField]
	private float _pipeWaterProbability;
	public float PipeWaterProbability {
		get { return _pipeWaterProbability; }
		set { _pipeWaterProbability = value; }
	}
	
	[SerializeField]
	private float _pipeSteamProbability;
	public float PipeSteamProbability {
		get { return _pipeSteamProbability; }
		set { _pipeSteamProbability = value; }
	}
	
	[SerializeField]
	private float _lightBlastProbability;
	public float LightBlastProbability {
		get { return _lightBlastProbability; }
		set { _lightBlastProbability = value; }
	}
	
	[SerializeField]
	private float _pipeFallProbability;
	public float PipeFallProbability {
		get { return _pipeFallProbability; }
		set { _pipeFallProbability = value; }
	}
	
	[SerializeField]
	private float _caveInProbability;
	public float CaveInProbability
	{
		get { return _caveInProbability; }
		set { _caveInProbability = value; }
	}
	
	/// <summary>
	/// Looked up with Single, which throws if a name is missing or appears twice, so each name must
	/// stay unique.
	/// </summary>
	private List<GEvent> _eventList;
	
	#region Static
	public static EventManager Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
		
		_eventList = new List<GEvent>();
		// A start of -100 lets the global cooldown pass from the first call; after that, 3 blocks
		// must separate block-based events.
		_eventList.Add(new GEvent("global",				-100, 3));
		// Integer Range excludes the maximum: the start is -15 to -1 and the delay 20 to 30. With
		// a start of -10 and a delay of 25, the event is first allowed at block 15.
		_eventList.Add(new GEvent("lightBlast", 		UnityEngine.Random.Range(-15, 0), UnityEngine.Random.Range(20, 31)));
		// Pipe steam starts anywhere from -30 to 29, so its first chance can come sooner or later
		// than the others.
		_eventList.Add(new GEvent("pipeSteam", 			UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(20, 31)));
		_eventList.Add(new GEvent("pipeWater", 			UnityEngine.Random.Range(-15, 0), UnityEngine.Random.Range(20, 31)));
		_eventList.Add(new GEvent("pipeFall", 				UnityEngine.Random.Range(-15, 0), UnityEngine.Random.Range(20, 31)));
		_eventList.Add(new GEvent("bugs", 					UnityEngine.Random.Range(-15, 0), UnityEngine.Random.Range(20, 31)));
		_eventList.Add(new GEvent("caveIn", 				UnityEngine.Random.Range(-15, 0), UnityEngine.Random.Range(20, 31)));
		// The delay of 5 to 10 is read by GetExplosion as a time span, not a block count.
		_eventList.Add(new GEvent("explosion", 			-1, UnityEngine.Random.Range(5, 11)));
	}
	#endregion
	
	/// <summary>
	/// With check true this only tests the global cooldown; with false it also stamps it.
	/// </summary>
	private bool GetGlobalEvent(bool check) {
		GEvent gE = _eventList.Where(o => o.name == "global").Single();
		
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay) {
			if (!check)
				gE.lastOccurance = MapManager.Instance.BlocksSpawned;
			
			return true;
		}
		else {
			return false;
		}
	}
	
	public bool GetLightBlast() {
		DebugManager.Instance.EventDebug("Checking if light blast event can happen");
		
		GEvent gE = _eventList.Single(o => o.name == "lightBlast");
		
		// The && short-circuits, so the global cooldown is stamped only when this event's own
		// cooldown has already passed.
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay && GetGlobalEvent(false)) {
			gE.lastOccurance = MapManager.Instance.BlocksSpawned;
			DebugManager.Instance.EventDebug("\tLight blast event triggered");
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tLight blast event is still on delay");
			return false;
		}
	}
	
	public bool GetPipeSteam(bool check) {
		DebugManager.Instance.EventDebug("Checking if pipe steam event can happen");
		
		GEvent gE = _eventList.Single(o => o.name == "pipeSteam");
		
		// The probe call passes true so a check does not consume the global cooldown. When the
		// event really fires, GetGlobalEvent(false) then stamps it, and its result can be ignored
		// because the probe has just passed.
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay && GetGlobalEvent(true)) {
			if (!check) {
				GetGlobalEvent(false);
				gE.lastOccurance = MapManager.Instance.BlocksSpawned;
				DebugManager.Instance.EventDebug("\tPipe steam event triggered");
			}
			
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tPipe steam event is still on delay");
			return false;
		}
	}
	
	public bool GetPipeWater(bool check) {
		DebugManager.Instance.EventDebug("Checking if pipe water event can happen");
		
		GEvent gE = _eventList.Single(o => o.name == "pipeWater");
		
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay && GetGlobalEvent(true)) {
			if (!check) {
				GetGlobalEvent(false);
				gE.lastOccurance = MapManager.Instance.BlocksSpawned;
				DebugManager.Instance.EventDebug("\tPipe water event triggered");
			}
			
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tPipe water event is still on delay");
			return false;
		}
	}
	
	public bool GetPipeFall() {
		DebugManager.Instance.EventDebug("Checking if pipe fall event can happen");
		
		GEvent gE = _eventList.Single(o => o.name == "pipeFall");
		
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay && GetGlobalEvent(false)) {
			gE.lastOccurance = MapManager.Instance.BlocksSpawned;
			DebugManager.Instance.EventDebug("\tPipe fall event triggered");
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tPipe fall event is still on delay");
			return false;
		}
	}
	
	public bool GetBugs() {
		DebugManager.Instance.EventDebug("Checking if bugs event can happen");
		
		GEvent gE = _eventList.Single(o => o.name == "bugs");
		
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay && GetGlobalEvent(false)) {
			gE.lastOccurance = MapManager.Instance.BlocksSpawned;
			DebugManager.Instance.EventDebug("\tBugs event triggered");
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tBugs event is still on delay");
			return false;
		}
	}
	
	public bool GetCaveIn() {
		// Cave-ins are blocked entirely until the glowsticks are picked up.
		if (!MapManager.Instance.areGlowsticksPickedUp) {
			DebugManager.Instance.EventDebug("\tCave in event could not be triggered because the player hasn't picked the glowsticks yet");
			return false;
		}
		
		GEvent gE = _eventList.Single(o => o.name == "caveIn");
		
		if (MapManager.Instance.BlocksSpawned - gE.lastOccurance >= gE.delay && GetGlobalEvent(false)) {
			gE.lastOccurance = MapManager.Instance.BlocksSpawned;
			DebugManager.Instance.EventDebug("\tCave in event triggered");
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tCave in event is still on delay");
			return false;
		}
	}

	public bool GetExplosion() {
		DebugManager.Instance.EventDebug("Checking if explosion event can happen");
		
		// Lights being off is taken to mean the explosion has already happened, so it never
		// triggers twice.
		if (MapManager.Instance.AreLightsOff) {
			DebugManager.Instance.EventDebug("\tExplosion event has already happened");
			return false;
		}
		// Once both the glowsticks and the keys are picked up, the explosion triggers without any
		// time roll.
		if (MapManager.Instance.areGlowsticksPickedUp && MapManager.Instance.areKeysPickedUp) {
			DebugManager.Instance.EventDebug("\tExplosion event triggered");
			return true;
		}
		
		GEvent gE = _eventList.Single(o => o.name == "explosion");
		
		// Elapsed time divided by 60 is compared to delay. With 3 units elapsed and a delay of 6,
		// the probability is 50, and a roll of 0 to 100 passes for 51 of 101 values. At 0 elapsed,
		// a roll of 0 still passes; once elapsed reaches delay, every roll passes.
		float iMinDelay = MapManager.Instance.GetTimePassed() / 60f;
		float iProb = iMinDelay / gE.delay * 100;
		float iRandom = UnityEngine.Random.Range(0, 101);
		
		// No stamp is written here, so each call rolls again with a probability that grows over
		// time.
		if (iRandom <= iProb) {
			DebugManager.Instance.EventDebug("\tExplosion event triggered");
			return true;
		}
		else {
			DebugManager.Instance.EventDebug("\tRandom number didn't fall into the event probablity, random: " + iRandom + ", prob: " + iProb);
			return false;
		}
	}
	
	/// <summary>
	/// Name, block count of the last occurrence, and cooldown in blocks for one event.
	/// </summary>
	private class GEvent {
		public string name;
		
		public int lastOccurance;
		public int delay;
		
		public GEvent(string n, int l, int d) {
			this.name = n;
			this.lastOccurance = l;
			this.delay = d;
		}
	}
}
