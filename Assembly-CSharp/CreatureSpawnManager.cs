/*
 * Decides, when a block's trigger object starts, whether to place the shared creature object held
 * by MapManager in this block, and otherwise may play a scream. Start rolls against CreatureProb
 * and picks a random anchor from the list for the current CreatureStatus. It tests each pick with
 * a temporary PathBlock and FreeAnchorsAvailable, then activates the creature there, checks an A*
 * path to the player and turns it toward its first waypoint. SpawnPatrol runs the same test on
 * waypoint-tagged siblings with a quarter of the chance, then gives the creature a patrol
 * waypoint. Both methods reuse one creature object and do nothing while it is already active.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Placed on a block's "Trigger" child. Spawns the single shared creature at an anchor or waypoint
/// only if it leaves the player's path open.
/// </summary>
public class CreatureSpawnManager : MonoBehaviour
{	
	private RaycastHit _hit;
	/// <summary>
	/// Vector from the chosen anchor to the creature's first path waypoint; only its yaw, after
	/// ClampYAngle, reaches the creature.
	/// </summary>
	private Vector3 _rayDirection;
	/// <summary>
	/// Anchors used only when CreatureStatus is AggressiveOnly; the list below serves
	/// AlertAggressive.
	/// </summary>
	public List<Transform> creatureAggressiveAnchores;
	public List<Transform> creatureAlertAgressiveAnchores;
	/// <summary>
	/// Set by Start after a successful spawn, and also set from SpawnPatrol on whichever block owns
	/// the patrol waypoint, which may be another block's trigger.
	/// </summary>
	public GameObject spawnedCreature;
	
	/// <summary>
	/// First waypoint of the agent's path to the player, kept only to aim the new creature.
	/// </summary>
	private Transform _target;

	void Start ()
	{
		// CreatureProb is a 0..1 chance: 0.3 lets rolls 1..30 of 1..100 pass, i.e. 30 %.
		if( !MapManager.Instance.CreatureGO.activeSelf
			&& Random.Range(1,101) <= (MapManager.Instance.CreatureProb*100f) 
			&& MapManager.Instance.forceObjective == MapManager.ForceObjectivePhase.Stopped
			&& MapManager.Instance.CreatureStatus != MapManager.CreatureMode.Hidden)
		{
			// If both anchor lists are empty, this branch is skipped and control falls through to
			// the scream check below.
			if(creatureAlertAgressiveAnchores.Count > 0 || creatureAggressiveAnchores.Count > 0)
			{
				_rayDirection = Vector3.zero;
				DebugManager.Instance.CreatureSpawnDebug("Creature can be spawned, choosing available anchor");	
				
				switch(MapManager.Instance.CreatureStatus)
				{
					case MapManager.CreatureMode.AlertAggressive:
						// A mode list that is empty ends Start here with no spawn and no scream,
						// even though the other list has anchors.
						if(creatureAlertAgressiveAnchores.Count < 1)
						{
							DebugManager.Instance.CreatureSpawnDebugError("\tTrying to spawn creature in <AlertAgressive> mode in a block without anchors for this mode");
							return;
						}
						
						// Works on a copy so that removing rejected anchors leaves the list set on
						// the component untouched.
						List<Transform> aaAnchores = new List<Transform>(creatureAlertAgressiveAnchores);
						Transform chosenAlert = null;
						
						while(aaAnchores.Count > 0 && chosenAlert == null)
						{
							// Anchors are tried in random order and the first one that passes is
							// used, so it need not be the closest one to the player.
							Transform newAnchor = aaAnchores[Random.Range(0,aaAnchores.Count)];
							
							// A temporary PathBlock stands in for the creature while
							// FreeAnchorsAvailable is asked whether the player still has a route;
							// it is destroyed after every test.
							GameObject testBlock = Instantiate(MapManager.Instance.PathBlock,newAnchor.position,Quaternion.identity) as GameObject;
							
							DebugManager.Instance.CreatureSpawnDebug("\tTesting if spawning a creature on this anchor would block the path for the player",newAnchor);
							
							DebugManager.Instance.PathfindingDebug("Using pathfind to check if creature spawn will block the player path");
							// The test passes if FreeAnchorsAvailable returns at least one entry
							// while the test block sits on the anchor.
							if(MapManager.Instance.FreeAnchorsAvailable(true).Count > 0)
							{
								chosenAlert = newAnchor;
							}
							else
							{
								// Anchors that block the path are removed, so the loop ends after
								// at most one test per anchor.
								aaAnchores.Remove(newAnchor);
							}
							
							Destroy(testBlock);	
						}
						
						if(chosenAlert == null)
						{
							DebugManager.Instance.CreatureSpawnDebug("\tCould not spawn creature in any anchor because it would block the player's path");	
							return;
						}
						
						DebugManager.Instance.CreatureSpawnDebug("\tSuccessfully found anchor to spawn creature",chosenAlert);
	
						GameObject newCreatureAA = MapManager.Instance.CreatureGO;
	
						newCreatureAA.transform.position = chosenAlert.position;
						newCreatureAA.transform.rotation = Quaternion.identity;
	
						// Position and rotation are set before activation, so the creature appears
						// at the anchor rather than wherever it was last.
						newCreatureAA.SetActive(true);
						
						AStarAgent aaAgent = newCreatureAA.GetComponent<AStarAgent>();
	
						// The objective must be set before CustomAPath, which builds the path
						// toward it.
						aaAgent.objective = GameObject.FindGameObjectWithTag("Player");
						// With no path from creature to player, the creature is despawned instead
						// of left stranded.
						if(aaAgent.CustomAPath(true))
						{
							_target = aaAgent.GetNextWaypoint().transform;
						}
						else
						{
							DebugManager.Instance.CreatureSpawnDebug("\tNo path between player and creature so creature was forcely removed");
							newCreatureAA.GetComponent<AIMecanim>().DespawnCreature();
							
							return;
						}
						
						// For example, an anchor at the origin and a waypoint at (0,0,5) give a
						// direction along +Z, a yaw of 0.
						_rayDirection = _target.position - chosenAlert.position;
						Quaternion tmpq = Quaternion.LookRotation(_rayDirection);
						
						// Snaps the look direction to a multiple of 90 degrees, e.g. a yaw of 100
						// becomes 90.
						ClampYAngle(ref tmpq);
						
						// Only the yaw is kept, so the creature stays upright even if the waypoint
						// is higher or lower than the anchor.
						newCreatureAA.transform.localEulerAngles = new Vector3(0,tmpq.eulerAngles.y,0);
	
						// AlertAggressive creatures start in hall idle; AggressiveOnly ones below
						// use StartIdle instead.
						newCreatureAA.GetComponent<AIMecanim>().StartHallIdle();
						newCreatureAA.name = "CreatureHallIdle";
	
						spawnedCreature = newCreatureAA;
	
						DebugManager.Instance.CreatureSpawnDebug("\tSpawned AlertAgressive creature on "+newCreatureAA.name+" state",spawnedCreature);
	
					break;
					// Mirrors the AlertAggressive case, but calls CustomAPath with false and names
					// the creature before the path check.
					case MapManager.CreatureMode.AggressiveOnly:
						if(creatureAggressiveAnchores.Count < 1)
						{
							DebugManager.Instance.CreatureSpawnDebugError("\tTrying to spawn creature in <AgressiveOnly> mode in a block without anchors for this mode");
							return;
						}
						
						List<Transform> aAnchores = new List<Transform>(creatureAggressiveAnchores);
						Transform chosenAnchor = null;
						
						while(aAnchores.Count > 0 && chosenAnchor == null)
						{
							Transform newAnchor = aAnchores[Random.Range(0,aAnchores.Count)];
							
							GameObject testBlock = Instantiate(MapManager.Instance.PathBlock,newAnchor.position,Quaternion.identity) as GameObject;
							
							DebugManager.Instance.CreatureSpawnDebug("\tTesting if spawning a creature on this anchor would block the path for the player",newAnchor);
							
							DebugManager.Instance.PathfindingDebug("Using pathfind to check if creature spawn will block the player path");
							if(MapManager.Instance.FreeAnchorsAvailable(true).Count > 0)
							{
								chosenAnchor = newAnchor;
							}
							else
							{
								aAnchores.Remove(newAnchor);
							}
							
							Destroy(testBlock);	
						}
						
						if(chosenAnchor == null)
						{
							DebugManager.Instance.CreatureSpawnDebug("\tCould not spawn creature in any anchor because it would block the player's path");
							return;
						}
						
						DebugManager.Instance.CreatureSpawnDebug("\tSuccessfully found anchor to spawn creature",chosenAnchor);
						
						{
							GameObject newCreature = MapManager.Instance.CreatureGO;
		
							newCreature.transform.position = chosenAnchor.position;
							newCreature.transform.rotation = Quaternion.identity;
		
							newCreature.SetActive(true);
							newCreature.name = "CreatureAgressive";
							
							AStarAgent aAgent = newCreature.GetComponent<AStarAgent>();
		
							aAgent.objective = GameObject.FindGameObjectWithTag("Player");
							if(aAgent.CustomAPath(false))
							{
								_target = aAgent.GetNextWaypoint().transform;
							}
							else
							{
								DebugManager.Instance.CreatureSpawnDebug("\tNo path between player and creature so creature was forcely removed");
								newCreature.GetComponent<AIMecanim>().DespawnCreature();
								
								return;
							}
		
							_rayDirection = _target.position - chosenAnchor.position;
							Quaternion tmpRotation = Quaternion.LookRotation(_rayDirection);
							
							ClampYAngle(ref tmpRotation);
							
							newCreature.transform.localEulerAngles = new Vector3(0,tmpRotation.eulerAngles.y,0);
							
							newCreature.GetComponent<AIMecanim>().StartIdle();
							spawnedCreature = newCreature;
							
							DebugManager.Instance.CreatureSpawnDebug("\tSpawned AgressiveOnly creature",spawnedCreature);
						}
					break;
				}
				// A creature-mode attempt returns here whether it succeeds or not, so the scream
				// below only plays when the creature conditions above were not met.
				return;
			}
		}

		// Reached when the creature is already active, the roll fails, a force objective is
		// running, the mode is Hidden, or both anchor lists are empty.
		if(SanityManager.Instance.CharacterSanityLevel != SanityManager.SanityLevel.Sane)
		{
			// PlayScreamSound applies the creature's scream cooldown, so this call may play
			// nothing.
			AudioManager.Instance.PlayScreamSound(transform.position);
		}
	}
	
	public void SpawnPatrol()
	{
		// Uses a quarter of Start's chance: a CreatureProb of 0.4 passes rolls 1..10 of 1..100,
		// i.e. 10 %. Blocks named "3wayBarred" never get a patrol.
		if(MapManager.Instance.CreatureGO.activeSelf
		|| Random.Range(1,101) > (MapManager.Instance.CreatureProb*25f)
		|| MapManager.Instance.CreatureStatus == MapManager.CreatureMode.Hidden
		|| transform.parent.gameObject.name == "3wayBarred" 
		|| MapManager.Instance.forceObjective != MapManager.ForceObjectivePhase.Stopped)
		{
			return;
		}
		
		DebugManager.Instance.CreatureSpawnDebug("Trying to spawn creature on patrol");
		
		List<Transform> availableWaypoints = new List<Transform>();
		
		// Only direct children of the parent block are scanned, and they are matched by tag.
		for(int i = 0; i < transform.parent.childCount; ++i)
		{
			if(transform.parent.GetChild(i).tag == "Waypoint")
			{
				// Waypoints within 3 units of the player are skipped so the creature does not
				// appear beside them.
				if(Vector3.Distance(transform.parent.GetChild(i).position,GameObject.FindGameObjectWithTag("Player").transform.position) > 3f)
				{
					availableWaypoints.Add(transform.parent.GetChild(i));
				}
			}
		}
		
		// This check looks for a child named "Waypoint", separate from the tag test above, so a
		// block with tagged waypoints but none with that name still stops here.
		if(!transform.parent.FindChild("Waypoint"))
		{
			DebugManager.Instance.CreatureSpawnDebugError("\tNo waypoint under "+transform.parent.gameObject.name+", patrol could not be initialized", transform.parent.gameObject);
			return;
		}
		
		if(availableWaypoints.Count == 0)
		{
			DebugManager.Instance.CreatureSpawnDebug("\tAll waypoints were too close to the player, creature could not be spawned");
			return;
		}
		
		Transform chosenWaypoint = null;
		
		// Same path-safety loop as in Start: rejected waypoints are dropped until one passes or
		// none are left.
		while(availableWaypoints.Count > 0 && chosenWaypoint == null)
		{
			Transform newWaypoint = availableWaypoints[Random.Range(0,availableWaypoints.Count)];
			
			GameObject testBlock = Instantiate(MapManager.Instance.PathBlock,newWaypoint.position,Quaternion.identity) as GameObject;
			
			DebugManager.Instance.CreatureSpawnDebug("\tTesting if spawning a creature on this anchor would block the path for the player",newWaypoint);
			
			DebugManager.Instance.PathfindingDebug("Using pathfind to check if creature spawn will block the player path");
			if(MapManager.Instance.FreeAnchorsAvailable(true).Count > 0)
			{
				chosenWaypoint = newWaypoint;
			}
			else
			{
				availableWaypoints.Remove(newWaypoint);
			}
			
			Destroy(testBlock);	
		}
		
		if(chosenWaypoint == null)
		{
			DebugManager.Instance.CreatureSpawnDebug("\tCould not spawn creature in any waypoint because it would block the player's path");
			return;
		}
		
		// The same creature object is moved and reactivated; no new instance is made.
		GameObject newCreature = MapManager.Instance.CreatureGO;
		
		newCreature.transform.position = chosenWaypoint.position;
		newCreature.transform.rotation = Quaternion.identity;
		
		newCreature.SetActive(true);
		
		AIMecanim aim = newCreature.GetComponent<AIMecanim>();
		
		DebugManager.Instance.CreatureDebug("Setting new waypoint for patroling creature");
		
		// Must run before choosing the patrol waypoint so stale creature references on blocks are
		// cleared first.
		MapManager.Instance.CleanCreatureFromBlocks();
		
		// The patrol waypoint is looked up near this trigger, independently of the spawn waypoint
		// chosen above.
		aim.patrolWaypoint = aim.gameObject.GetComponent<AStarAgent>().GetRandomNearWaypoint(transform, false);

		if(aim.patrolWaypoint == null)
		{
			DebugManager.Instance.CreatureDebugError("\tEntering patrol mode but couldn't find any nearby waypoint, despawning creature",chosenWaypoint);
			aim.DespawnCreature();
			return;
		}
			
		// The block owning the patrol waypoint records the creature, so its own trigger knows one
		// is present.
		aim.patrolWaypoint.parent.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature = newCreature;
		
		aim.StartPatrol();
		newCreature.name = "CreaturePatroling";
		
		DebugManager.Instance.CreatureSpawnDebug("\tSpawned creature on patrol from creature spawn manager");
	}
	
	/// <summary>
	/// Snaps a yaw into 90° sectors. Exact boundaries such as 45 or 0 match no branch and are left
	/// as they are.
	/// </summary>
	void ClampYAngle(ref Quaternion ang)
	{
		// eulerAngles.y lies in 0..360, so 350 and 30 both snap to 0, 100 to 90 and 200 to 180.
		if(ang.eulerAngles.y > 315 || (ang.eulerAngles.y > 0 && ang.eulerAngles.y < 45))
		{
				ang = Quaternion.Euler(ang.eulerAngles.x,0,ang.eulerAngles.z);
		}
		else if(ang.eulerAngles.y > 45 && ang.eulerAngles.y < 135)
		{
				ang = Quaternion.Euler(ang.eulerAngles.x,90,ang.eulerAngles.z);
		}
		else if(ang.eulerAngles.y > 135 && ang.eulerAngles.y < 225)
		{
				ang = Quaternion.Euler(ang.eulerAngles.x,180,ang.eulerAngles.z);
		}
		else if(ang.eulerAngles.y > 225 && ang.eulerAngles.y < 315)
		{
				ang = Quaternion.Euler(ang.eulerAngles.x,270,ang.eulerAngles.z);
		}
	}
}
