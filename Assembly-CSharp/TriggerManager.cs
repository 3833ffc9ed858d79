/*
 * Grows and trims a map of blocks around the player. When the "Spawner" collider enters a block's
 * trigger, each open anchor is filled with a random block placed and turned to meet that anchor,
 * or with a wall when terrain crowds the spot. The new block's matching anchor is linked back to
 * this block. Leaving the trigger starts a delayed coroutine that destroys linked neighbours whose
 * triggers are inactive, and re-entering cancels it. _active is shared across blocks, so a
 * neighbour the player has already entered is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A block's connection point; a null connectedBlock marks it open for spawning.
/// </summary>
[Serializable]
public class BlockAnchor
{
	public GameObject connectedBlock;
	public Transform transform;
	public BlockAnchorType type;
}
public class TriggerManager : MonoBehaviour
{
	public List<BlockAnchor> blockAnchores;
	/// <summary>
	/// Set on entry and cleared only when the despawn coroutine finishes; neighbours read it to
	/// decide whether they may be destroyed.
	/// </summary>
	private bool _active;
	public int despawnDelay = 5;
	public bool IsActive
	{
		get
		{
			return this._active;
		}
		set
		{
			this._active = value;
		}
	}
	private void Awake()
	{
		this._active = false;
	}
	private void Update()
	{
		// An inactive block with every anchor filled destroys its whole block. An empty anchor
		// list also matches, since 0 equals 0.
		if (this._active || this.blockAnchores.Count(x => x.connectedBlock != null) != this.blockAnchores.Count)
		{
			return;
		}
		DebugManager.Instance.BlockTriggerDebugError("Spawning sphere left block and it still had all anchores connected to other blocks");
		UnityEngine.Object.Destroy(base.transform.parent.gameObject);
	}
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Spawner")
		{
			DebugManager.Instance.BlockTriggerDebug("Player entered " + base.transform.parent.gameObject.name + " trigger", base.transform.parent);
			this._active = true;
			DebugManager.Instance.BlockTriggerDebug("\tCanceling trigger exit coroutine");
			// Stopping by name works because TriggerExit is started by name.
			base.StopCoroutine("TriggerExit");
			for (int i = 0; i < this.blockAnchores.Count; i++)
			{
				if (this.blockAnchores[i].connectedBlock == null)
				{
					DebugManager.Instance.BlockTriggerDebug("\tFound anchor with no block attached", this.blockAnchores[i].transform);
					// Two or more Terrain colliders within 0.3 units of the open anchor lead to a
					// wall instead of a block. Dead ends and exit rooms never spawn anything.
					Collider[] colliders = Physics.OverlapSphere(this.blockAnchores[i].transform.position, 0.3f);
					int terrainColliders = colliders.Count(t => t.tag == "Terrain");
					if (terrainColliders < 2 && base.transform.parent.gameObject.name != "exitRoom" && base.transform.parent.gameObject.name != "deadEnd")
					{
						DebugManager.Instance.BlockTriggerDebug("\tSpawning new block on this anchor");
						this.SpawnBlock(i);
					}
					else if (base.transform.parent.gameObject.name != "exitRoom" && base.transform.parent.gameObject.name != "deadEnd")
					{
						this.SpawnWall(i);
					}
				}
			}
			if (base.transform.GetComponent<CreatureSpawnManager>() != null && base.transform.GetComponent<CreatureSpawnManager>().enabled)
			{
				base.transform.GetComponent<CreatureSpawnManager>().SpawnPatrol();
			}
		}
		else
		{
			DebugManager.Instance.BlockTriggerDebug("The object " + other.name + " collided with trigger", other);
		}
	}
	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Spawner")
		{
			base.StartCoroutine("TriggerExit");
			DebugManager.Instance.BlockTriggerDebug("Player left " + base.transform.parent.gameObject.name + " trigger, starting despawn timer", base.transform.parent);
		}
		else
		{
			DebugManager.Instance.BlockTriggerDebug("The object " + other.name + " left collision with trigger", base.transform);
		}
	}
	private void SpawnWall(int i)
	{
		GameObject wall = UnityEngine.Object.Instantiate(MapManager.Instance.ErrorWall, this.blockAnchores[i].transform.position, this.blockAnchores[i].transform.rotation) as GameObject;
		wall.name = "wallError";
		// The wall counts as the anchor's connection, so later entries do not refill this anchor.
		this.blockAnchores[i].connectedBlock = wall;
		DebugManager.Instance.BlockTriggerDebugError("\tThere are too many terrain colliders near this anchor, spawning wall fix", wall);
	}
	private void SpawnBlock(int i)
	{
		// If no anchor of this block is Normal, the new block is requested with a Mixed anchor
		// rather than this anchor's own type.
		GameObject randomPrefab = MapManager.Instance.GetRandomPrefab(!this.blockAnchores.All(x => x.type != BlockAnchorType.Normal) ? this.blockAnchores[i].type : BlockAnchorType.Mixed, this.blockAnchores[i].transform);
		Transform anchor;
		if (randomPrefab.name == "deadEnd" || randomPrefab.name == "exitRoom")
		{
			anchor = randomPrefab.transform.FindChild("anchores").GetChild(0);
			DebugManager.Instance.BlockTriggerDebug("\tSince the block is " + randomPrefab.name + " we selected the only anchor available on this new block", anchor);
		}
		else
		{
			// The new block's anchor is drawn from those with the same type as this anchor.
			anchor = randomPrefab.transform.FindChild("Trigger").GetComponent<TriggerManager>().GetRandomAnchor(this.blockAnchores[i].type);
			DebugManager.Instance.BlockTriggerDebug("\tSelected a random anchor on the new block", anchor);
		}
		float signedAngle = this.GetSignedAngle(anchor.rotation, this.blockAnchores[i].transform.rotation);
		// The angle is the new anchor's heading minus this one's. About ±180 means they already
		// face each other, so no turn is needed; about 0 means they face the same way, so the
		// block turns 180. Other values, e.g. 90, are kept as they are.
		if ((signedAngle > 179f && signedAngle < 181f) || (signedAngle > -181f && signedAngle < -179f))
		{
			signedAngle = 0f;
		}
		else if (signedAngle > -1f && signedAngle < 1f)
		{
			signedAngle = 180f;
		}
		Quaternion rot = Quaternion.AngleAxis(signedAngle, Vector3.up);
		GameObject block = UnityEngine.Object.Instantiate(randomPrefab, this.blockAnchores[i].transform.position, rot) as GameObject;
		// The anchor's position, as stored in the prefab, is applied along the new block's local
		// axes, which shifts the block so the chosen anchor lands on this one.
		block.transform.Translate(-anchor.position);
		block.name = randomPrefab.name;
		this.blockAnchores[i].connectedBlock = block;
		DebugManager.Instance.BlockTriggerDebug("\tSetting this block anchor connected block to the new spawned block");
		if (randomPrefab.name != "deadEnd" && randomPrefab.name != "exitRoom")
		{
			TriggerManager trigger = block.transform.FindChild("Trigger").GetComponent<TriggerManager>();
			// The back-link keeps the new block from spawning over this one and counts toward its
			// connected anchors.
			trigger.SetAnchorStat(anchor, base.transform.parent.gameObject);
			DebugManager.Instance.BlockTriggerDebug("\tSetting this block as the connected block of the anchor on the new spawned block");
		}
	}
	private float GetSignedAngle(Quaternion rotationB, Quaternion rotationA)
	{
		Vector3 a = rotationA * Vector3.forward;
		Vector3 b = rotationB * Vector3.forward;
		// Heading in degrees around the vertical axis.
		float current = Mathf.Atan2(a.x, a.z) * Mathf.Rad2Deg;
		// DeltaAngle returns the shortest signed difference, within -180 to 180.
		return Mathf.DeltaAngle(current, Mathf.Atan2(b.x, b.z) * Mathf.Rad2Deg);
	}
	public void SetAnchorStat(Transform aT, GameObject obj)
	{
		// Anchors are matched by name; if two anchors share a name, SingleOrDefault throws.
		BlockAnchor blockAnchor = this.blockAnchores.SingleOrDefault(x => x.transform.name == aT.name);
		if (blockAnchor != null)
		{
			blockAnchor.connectedBlock = obj;
		}
		else
		{
			DebugManager.Instance.BlockTriggerDebugError("\tError setting connected block", base.transform);
		}
	}
	private IEnumerator TriggerExit()
	{
		// WaitForSeconds counts scaled time, so the delay does not run while the game is paused.
		yield return new WaitForSeconds(this.despawnDelay);
		DebugManager.Instance.BlockTriggerDebug("Despawning all blocks attached to this block which aren't active");
		foreach (GameObject current in from block in this.blockAnchores.Select(t => t.connectedBlock)
		where block != null
		select block)
		{
			if (current.transform.FindChild("Trigger") != null && current.transform.FindChild("Trigger").GetComponent<TriggerManager>() != null)
			{
				TriggerManager trigger = current.transform.FindChild("Trigger").GetComponent<TriggerManager>();
				if (!trigger._active)
				{
					DebugManager.Instance.BlockTriggerDebug("\tFound non-connected block, despawning it");
					MapManager.Instance.RemoveBlock(current.name);
					// A creature is despawned only when no chase is on and the creature is within
					// 12 units of this block's root.
					if (!MapManager.Instance.IsCreatureChasing && current.transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>() != null && current.transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature != null && Vector3.Distance(MapManager.Instance.CreatureGO.transform.position, base.transform.parent.position) < 12f)
					{
						DebugManager.Instance.BlockTriggerDebug("\tCreature idling/patroling on this block, forcing despawn");
						DebugManager.Instance.CreatureDebug("Despawning creature which was idling/patroling on this block", base.transform.parent);
						current.transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature.transform.GetComponent<AIMecanim>().DespawnCreature();
					}
					UnityEngine.Object.Destroy(current);
				}
			}
			else
			{
				DebugManager.Instance.BlockTriggerDebug("\tFound non-connected block without any trigger, despawning it");
				MapManager.Instance.RemoveBlock(current.name);
				UnityEngine.Object.Destroy(current);
			}
		}
		this._active = false;
	}
	public Transform GetRandomAnchor(BlockAnchorType type)
	{
		List<BlockAnchor> list = this.blockAnchores.Where(x => x.type == type).ToList();
		// If no anchor has the type, the list is empty and the indexing throws.
		return list[UnityEngine.Random.Range(0, list.Count)].transform;
	}
}
