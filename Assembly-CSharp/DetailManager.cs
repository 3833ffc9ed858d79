/*
 * Decides, each time it is called, whether an environmental, paper or chalk detail may be placed
 * and which one, counting every delay in blocks spawned as reported by MapManager. Environmental
 * and chalk details pass a category-wide cooldown and a per-detail cooldown, while papers pass a
 * category cooldown and are filtered by picked names and the current sanity level. A successful
 * pick stamps the current block count on both the category and the chosen detail, so later calls
 * see the cooldown. Awake must run before any getter, since it sets the singleton and creates the
 * picked-paper list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DetailManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the most recently awakened DetailManager is the one returned by Instance.
	/// </summary>
	private static DetailManager instance;
	
	public float envDetailProbability;
	/// <summary>
	/// Block count at the last successful environmental pick; starting at 0 means the first pick
	/// needs at least envDetailDelay blocks.
	/// </summary>
	private int _lastEnvDetailSpawn;
	public int envDetailDelay;
	
	public List<Detail> envDetailList;
	
	public float paperProbability;
	private int _lastPaperDetailSpawn;
	public int paperDetailDelay;
	
	public List<PaperDetail> paperList;
	
	/// <summary>
	/// Names of picked-up papers, compared against detailObject.name; filled only by PaperPicked.
	/// </summary>
	public List<string> _pickedPapers;
	
	public float chalkProbability;
	private int _lastChalkDetailSpawn;
	public int chalkDetailDelay;
	
	public List<Detail> chalkList;
	
	#region Static
	public static DetailManager Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		instance = this;
		_lastChalkDetailSpawn = 0;
		_lastEnvDetailSpawn = 0;
		_lastPaperDetailSpawn = 0;
		_pickedPapers = new List<string>();
	}
	#endregion
	
	public UnityEngine.Object GetRandomEnvDetail() {
		DebugManager.Instance.DetailDebug("Checking if environmental detail can be spawned");
		// Random.Range(1, 101) yields 1 to 100, so a probability of 0.25 passes for 25 of the 100
		// values, 0 never passes and 1 always does. With BlocksSpawned 12, last spawn 5 and delay
		// 8, the gap of 7 is too short and null is returned.
		if (UnityEngine.Random.Range(1, 101) <= (envDetailProbability * 100) && MapManager.Instance.BlocksSpawned - _lastEnvDetailSpawn >= envDetailDelay) {
			List<Detail> tempList = new List<Detail>();
			foreach (Detail tempD in envDetailList) {
				// Each detail also has its own cooldown, so one detail is not repeated before its
				// spawnDelay in blocks has passed.
				if (MapManager.Instance.BlocksSpawned - tempD.lastSpawn >= tempD.spawnDelay) {
					tempList.Add(tempD);
				}
			}
			if (tempList.Count > 0) {
				_lastEnvDetailSpawn = MapManager.Instance.BlocksSpawned;
				// The integer Range excludes its maximum, giving a uniform pick over the eligible
				// list.
				Detail tempDetail = tempList[UnityEngine.Random.Range(0, tempList.Count)];
				tempDetail.lastSpawn = MapManager.Instance.BlocksSpawned;
				DebugManager.Instance.DetailDebug("\tEnvironmental detail spawned");
				return tempDetail.detailObject;
			}
			else {
				DebugManager.Instance.DetailDebug("\tEnvironmental details are still on delay");
				return null;
			}
		}
		else {
			DebugManager.Instance.DetailDebug("\tEnvironmental details are still on delay");
			return null;
		}
	}
	
	public UnityEngine.Object GetRandomPaperDetail() {
		DebugManager.Instance.DetailDebug("Checking if paper detail can be spawned");
		if (UnityEngine.Random.Range(1, 101) <= (paperProbability * 100) && MapManager.Instance.BlocksSpawned - _lastPaperDetailSpawn >= paperDetailDelay) {
			List<Detail> tempList = new List<Detail>();
			// paperList holds PaperDetail entries, collected into a List<Detail> so the pick below
			// matches the other categories.
			foreach (PaperDetail tempD in paperList) {
				// Spawning does not mark a paper as picked; it can be offered again until
				// PaperPicked records its name.
				if (!_pickedPapers.Contains(tempD.detailObject.name) && tempD.sanityLevel == SanityManager.Instance.CharacterSanityLevel) {
					tempList.Add(tempD);
				}
			}
			if (tempList.Count > 0) {
				_lastPaperDetailSpawn = MapManager.Instance.BlocksSpawned;
				Detail tempDetail = tempList[UnityEngine.Random.Range(0, tempList.Count)];
				tempDetail.lastSpawn = MapManager.Instance.BlocksSpawned;
				DebugManager.Instance.DetailDebug("\tPaper detail spawned");
				return tempDetail.detailObject;
			}
			else {
				DebugManager.Instance.DetailDebug("\tAll papers of " + SanityManager.Instance.CharacterSanityLevel + " sanity level have been picked up");
				return null;
			}
		}
		else {
			DebugManager.Instance.DetailDebug("\tPaper detail is still on delay");
			return null;
		}
	}
	
	/// <summary>
	/// With check true the call only probes: it rolls chalkProbability, records nothing and returns
	/// the name of chalkList[0]. With check false there is no roll, and a random eligible chalk is
	/// picked and stamped. An empty string means nothing may be placed.
	/// </summary>
	public string GetRandomChalkDetail(bool check) {
		DebugManager.Instance.DetailDebug("Checking if chalk detail can be spawned");
		if (MapManager.Instance.BlocksSpawned - _lastChalkDetailSpawn >= chalkDetailDelay) {
			List<Detail> tempList = new List<Detail>();
			foreach (Detail tempD in chalkList) {
				if (MapManager.Instance.BlocksSpawned - tempD.lastSpawn >= tempD.spawnDelay) {
					tempList.Add(tempD);
				}
			}
			if (tempList.Count > 0) {
				if (check) {
					if (UnityEngine.Random.Range(1, 101) <= (chalkProbability * 100)) {
						return chalkList[0].detailObject.name;
					}
					else {
						return string.Empty;
					}
				}
				else {
					_lastChalkDetailSpawn = MapManager.Instance.BlocksSpawned;
					Detail tempDetail = tempList[UnityEngine.Random.Range(0, tempList.Count)];
					tempDetail.lastSpawn = MapManager.Instance.BlocksSpawned;
					DebugManager.Instance.DetailDebug("\tChalk detail spawned");
					return tempDetail.detailObject.name;
				}
			}
			else {
				DebugManager.Instance.DetailDebug("\tChalk detail is still on delay");
				return string.Empty;
			}
		}
		else {
			DebugManager.Instance.DetailDebug("\tChalk detail is still on delay");
			return string.Empty;
		}
	}
	
	/// <summary>
	/// No duplicate guard: the same name can be added again, and the objective is reported on every
	/// call.
	/// </summary>
	public void PaperPicked(string paperName) {
		_pickedPapers.Add(paperName);
		SanityManager.Instance.ObjectiveDone(SanityManager.ObjectiveType.Paper);
	}
	
	/// <summary>
	/// Serializable so the lists can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class Detail {
		public UnityEngine.Object detailObject;
		
		public int lastSpawn;
		public int spawnDelay;
	}
	
	[System.Serializable]
	public class PaperDetail : Detail {
		public SanityManager.SanityLevel sanityLevel;
	}
}
