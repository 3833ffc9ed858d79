using UnityEngine;

/// <summary>
/// The creature's behaviours: it stands, patrols or screams where it was placed, chases the player
/// once it sees them, and is put away when its event is over or the chase is lost.
/// </summary>
public class AIMecanim : MonoBehaviour
{
	public Transform patrolWaypoint;

	private enum State { Away, Idle, Patrol, Leave, Chase }
	private State _state;
	private Transform _player;
	private Transform _target;
	private AStarAgent _agent;
	// Leave: the time to despawn; Chase: the last time the player was seen.
	private float _timer;
	private float _replanTime;
	private float _walkSpeed = 1.5f;
	private float _chaseSpeed = 3f;
	private float _fieldOfView = 120f;
	private float _leaveDelay = 3f;
	private float _loseDelay = 5f;

	void Awake()
	{
		_agent = GetComponent<AStarAgent>();
	}

	public void DespawnCreature()
	{
		DebugManager.Instance.CreatureDebug("Despawning creature", gameObject);
		_state = State.Away;
		MapManager.Instance.IsCreatureChasing = false;
		MapManager.Instance.CleanCreatureFromBlocks();
		gameObject.SetActive(false);
	}

	public void StartIdle()
	{
		Begin(State.Idle, "Idle");
	}

	public void StartHallIdle()
	{
		Begin(State.Idle, "HallIdle");
	}

	public void StartPatrol()
	{
		Begin(State.Patrol, "Walk");
	}

	public void StartBarredEvent()
	{
		// The bars event happens once a game.
		MapManager.Instance.CreatureBarsEvent = true;
		ScreamAndLeave();
	}

	public void StartDeadEnd()
	{
		ScreamAndLeave();
	}

	void Begin(State state, string anim)
	{
		DebugManager.Instance.CreatureDebug("Creature starts " + anim + " at " + transform.position, gameObject);
		_state = state;
		_player = GameObject.FindGameObjectWithTag("Player").transform;
		_timer = Time.time;
		_replanTime = 0;
		animation.Play(anim);
	}

	void ScreamAndLeave()
	{
		Begin(State.Leave, "Scream");
		AudioManager.Instance.PlayScreamSound(transform.position);
		_timer = Time.time + _leaveDelay;
	}

	void Update()
	{
		switch(_state)
		{
			case State.Idle:
				if(SeesPlayer()) StartChase();
				break;
			case State.Patrol:
				if(SeesPlayer())
				{
					StartChase();
				}
				else if(patrolWaypoint == null || MoveTo(patrolWaypoint, _walkSpeed))
				{
					patrolWaypoint = _agent.GetRandomNearWaypoint(transform, false);
					if(patrolWaypoint == null)
					{
						DebugManager.Instance.CreatureDebugError("Patroling creature found no waypoint to go on to, despawning it", gameObject);
						DespawnCreature();
						return;
					}
					DebugManager.Instance.CreatureDebug("Patroling creature goes on to " + patrolWaypoint.parent.name + " at " + patrolWaypoint.position, patrolWaypoint);
					// The block of the waypoint holds the creature now.
					MapManager.Instance.CleanCreatureFromBlocks();
					patrolWaypoint.parent.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature = gameObject;
				}
				break;
			case State.Leave:
				if(Time.time > _timer) DespawnCreature();
				break;
			case State.Chase:
				if(SeesPlayer()) _timer = Time.time;
				if(Vector3.Distance(transform.position, _player.position) < 1f)
				{
					DebugManager.Instance.CreatureDebug("Creature caught the player");
					_state = State.Away;
					AudioManager.Instance.PlayNeckBreak();
					Application.LoadLevel(3);
					return;
				}
				if(Time.time > _replanTime || _target == null)
				{
					_agent.objective = _player.gameObject;
					// GetNextWaypoint is only read after a path was found, as its contract asks.
					if(Time.time - _timer > _loseDelay || !_agent.CustomAPath(false))
					{
						LoseChase();
						return;
					}
					_target = _agent.GetNextWaypoint().transform;
					_replanTime = Time.time + 0.5f;
				}
				if(MoveTo(_target, _chaseSpeed + MapManager.Instance.CreatureSpeed)) _replanTime = 0;
				break;
		}
	}

	// A plain line of sight: the player within the field of view in front and no terrain between.
	bool SeesPlayer()
	{
		Vector3 toPlayer = _player.position - transform.position;
		return Vector3.Angle(transform.forward, toPlayer) < _fieldOfView * 0.5f
			&& !Physics.Raycast(transform.position, toPlayer, toPlayer.magnitude, _agent.layerMask);
	}

	// Steps toward the target on the level, facing it; true once there.
	bool MoveTo(Transform target, float speed)
	{
		Vector3 to = target.position - transform.position;
		to.y = 0;
		if(to.magnitude > 0.01f) transform.rotation = Quaternion.LookRotation(to);
		transform.position = Vector3.MoveTowards(transform.position, transform.position + to, speed * Time.deltaTime);
		return to.magnitude < 0.1f;
	}

	void StartChase()
	{
		DebugManager.Instance.CreatureDebug("Creature saw the player, chasing");
		Begin(State.Chase, "Run");
		MapManager.Instance.CreatureChase();
		SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Chase);
		AudioManager.Instance.PlayScreamSound(transform.position);
		BreathManager.Instance.PlayBreath(BreathType.Chase);
	}

	void LoseChase()
	{
		DebugManager.Instance.CreatureDebug("Creature lost the player, ending the chase");
		MapManager.Instance.IsCreatureChasing = false;
		SanityManager.Instance.StopChasing();
		BreathManager.Instance.PlayBreath(BreathType.Relief);
		DespawnCreature();
	}
}
