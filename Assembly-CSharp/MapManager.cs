/*
 * Builds the map one block at a time and tracks the objective and creature state that decides
 * which block comes next. Awake spawns the player and the entrance block, seeds the counters,
 * delays and random limits, and holds the keys room out of the draw. For each open anchor,
 * GetRandomPrefab either filters the normal block names by spawn counts, per-room delays and a
 * pathfinding check, or, while an objective is being forced, draws straight, corner and prison
 * cell blocks and then the missing objective room or a dead end. After each pick it raises the
 * spawn count, moves the creature mode upward and recomputes the creature probability. RemoveBlock
 * and the pickup methods update the same flags and counters, so a removed or released room returns
 * to the draw only after its delay; the two FreeAnchorsAvailable overloads clone open anchors as
 * A* targets to find which ones a path still reaches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Awake stores this component in the static field, so a second MapManager would replace the first
/// as Instance.
/// </summary>
public class MapManager : MonoBehaviour
{
    // OTHERS //
    private static MapManager instance; // Singleton of this object

    // PREFABS //
    public GameObject ErrorWall; // Error prefab to spawn when available anchors list is empty
    public GameObject PathBlock; // Path blocker prefab to spawn for blocking
    public GameObject PlayerGameObject; // Player prefab
    public GameObject ScreenKeyGUI; // World screen GUI prefab
    public GameObject CreatureGO; // Creature prefab
    public GameObject EventTrigger; // Event trigger prefab

    // Checker for wall markings
    public GameObject WallMarkings;



    // FIELDS //
    // Player spawn position by design
    public Vector3 playerSpawnPosition = new Vector3(-5.1f, 1.31f, -3.67f);

    /// <summary>
    /// Never assigned in this class, so it keeps its default of false and Awake therefore hides and
    /// locks the cursor.
    /// </summary>
    private bool _cursorOnScreen;
    /// <summary>
    /// Time.time when Awake ran; GetTimePassed measures every objective and creature timer from it.
    /// </summary>
    private float _gameInitTime;
    /// <summary>
    /// The spawned player instance; the input toggles, the pickup GUI updates and the player-side
    /// pathfinding all read components from it.
    /// </summary>
    private GameObject _playerGO;

    // Variables for dead end block spawn
    private int _deadEndStartSpawn;

    // Variables for the exit room spawn
    private int _exitRoomLastSpawn;
    /// <summary>
    /// Counted in spawned blocks, not seconds: the exit room stays out of the draw until
    /// _spawnedBlocksCount reaches _exitRoomLastSpawn plus this delay.
    /// </summary>
    private int _exitRoomSpawnDelay;
    private bool _exitRoomSpawned;

    // Variables for objectives -> time
    private float _firstObjectiveTime;

    // Variables for generator & keys room spawn
    private int _generatorRoomLastSpawn;
    private int _generatorRoomSpawnDelay;
    /// <summary>
    /// True while the room is on the map, and also set by Awake when the keys are placed here,
    /// which keeps the keys room out of the draw until GlowsticksPicked clears it.
    /// </summary>
    private bool _generatorRoomSpawned;

    // Variables for initial map block spawn (where the player spawns)
    private int _initLastSpawn;
    private bool _initRoomSpawned;
    private int _initSpawnDelay;
    /// <summary>
    /// Awake sets it to "generatorRoom" or "waterPumpRoom"; in forced Phase 2 the other of the two
    /// rooms is the glowsticks room.
    /// </summary>
    private string _keysRoom;
    /// <summary>
    /// Seconds since start after which, with no glowsticks picked up, GetRandomPrefab begins
    /// forcing the first objective.
    /// </summary>
    private float _maxTimeFirstObjective;
    private float _maxTimeSecondObjective;
    /// <summary>
    /// Minimum seconds between the glowsticks pickup and forcing the second objective.
    /// </summary>
    private float _minTimeBetweenObjectiveForce;
    /// <summary>
    /// Incremented once per GetRandomPrefab call of any anchor type; every block-count delay and
    /// threshold in this class compares against it.
    /// </summary>
    private int _spawnedBlocksCount;

    // Variables for tunnel blocks
    private int _tunnelBlockDelay;
    /// <summary>
    /// Value of _spawnedBlocksCount when the last tunnel block was removed; starts at 0.
    /// </summary>
    private int _tunnelBlockLastSpawn;
    private bool _tunnelBlockSpawned;
    private int _tunnelBlockStartSpawn;

    // Variables for water pump room spawn
    private int _waterPumpRoomLastSpawn;
    private int _waterPumpRoomSpawnDelay;
    private bool _waterPumpRoomSpawned;

    /// <summary>
    /// Public, so other scripts can read or set it; GlowsticksPicked and KeysPicked both set it
    /// back to Stopped.
    /// </summary>
    public ForceObjectivePhase forceObjective;

    // Normal and tunnel blocks
    public List<GameObject> normalBlocks = new List<GameObject>();
    public List<GameObject> tunnelBlocks = new List<GameObject>();

    // Variables for creature
    private int _creatureChases;
    private bool _creatureChasing;
    /// <summary>
    /// Recomputed after every spawn once the creature leaves Hidden, where it never drops below
    /// 0.2; Awake starts it at 0.2.
    /// </summary>
    private float _creatureProb;
    [SerializeField] private CreatureMode _creatureStatus;
    /// <summary>
    /// Starts as a random 20 to 40 and grows by the current spawn count each time AggressiveOnly is
    /// entered, which makes it the divisor of that mode's probability ramp.
    /// </summary>
    private int _maxBlocksAgressiveOnly;
    private int _maxBlocksAlertAggressive;
    private int _nBlocksForAggressiveMode;
    private int _nBlocksForAlertAggressiveMode;
    /// <summary>
    /// Both time thresholds are in seconds: 240 for AlertAggressive and 600 for AggressiveOnly.
    /// </summary>
    private int _timeBeforeAggressiveMode;
    private int _timeBeforeAlertAggressiveMode;

    // Variables for event state
    private bool _caveInEvent;
    private bool _creatureBarsEvent;

    // Variables for Glowsticks
    private bool _glowsticks;
    private int _glowsticksCount;

    // Variables for Keys
    private bool _keys;

    // Boolean for light event
    [SerializeField] private bool _lightsOff;
    /// <summary>
    /// Null until a MapManager's Awake has run.
    /// </summary>
    public static MapManager Instance { get { return instance; } }

    /// <summary>
    /// Zero until both glowsticks and keys are picked up; after that it grows by 0.3 per chase
    /// counted since the last reset, so three chases give 0.9. Entering AggressiveOnly and
    /// KeysPicked set the chase count back to 0.
    /// </summary>
    public float CreatureSpeed
    {
        get { return _glowsticks && _keys ? _creatureChases * 0.3f : 0; }
    }

    /// <summary>
    /// Read by forced Phase 2 and by GlowsticksPicked; GlowsticksPicked treats any value other than
    /// "generatorRoom" as the water pump room.
    /// </summary>
    public string KeysRoom
    {
        get
        {
            return _keysRoom;
        }
        set
        {
            _keysRoom = value;
        }
    }

    /// <summary>
    /// The same counter the spawn delays use, so it also counts tunnel and mixed anchor spawns.
    /// </summary>
    public int BlocksSpawned
    {
        get
        {
            return _spawnedBlocksCount;
        }
    }

    /// <summary>
    /// Setting it directly skips the bookkeeping done on mode changes in GetRandomPrefab and
    /// KeysPicked, namely raising the ramp divisor and resetting chases.
    /// </summary>
    public CreatureMode CreatureStatus
    {
        get
        {
            return _creatureStatus;
        }
        set
        {
            _creatureStatus = value;
        }
    }

    public bool IsCreatureChasing
    {
        get
        {
            return _creatureChasing;
        }
        set
        {
            _creatureChasing = value;
        }
    }

    /// <summary>
    /// Overwritten after each spawn while the creature is AlertAggressive or AggressiveOnly, so a
    /// value set from outside lasts only until the next GetRandomPrefab call in those modes.
    /// </summary>
    public float CreatureProb
    {
        get
        {
            return _creatureProb;
        }
        set
        {
            _creatureProb = value;
        }
    }

    public bool AreLightsOff
    {
        get
        {
            return _lightsOff;
        }
        set
        {
            _lightsOff = value;
        }
    }

    public bool areGlowsticksPickedUp
    {
        get { return _glowsticks; }
        set { _glowsticks = value; }
    }

    public bool areKeysPickedUp
    {
        get { return _keys; }
        set { _keys = value; }
    }

    /// <summary>
    /// GlowsticksPicked sets it to 4 and KeysPicked adds one; no method in this class lowers it.
    /// </summary>
    public int GlowsticksCount
    {
        get { return _glowsticksCount; }
        set { _glowsticksCount = value; }
    }

    public bool CaveInEvent
    {
        get { return _caveInEvent; }
        set { _caveInEvent = value; }
    }

    public bool CreatureBarsEvent
    {
        get { return _creatureBarsEvent; }
        set { _creatureBarsEvent = value; }
    }

    private void Awake()
    {
        // Set first so Instance is already available to scripts on the objects instantiated below.
        instance = this;

        // Define cursor visibility and lock status
        Screen.showCursor = _cursorOnScreen;
        Screen.lockCursor = !_cursorOnScreen;

        // Spawn player game object
        DebugManager.Instance.PlayerDebug("Spawning player on " + playerSpawnPosition);
        // Uses the prefab's own rotation rather than identity.
        _playerGO = Instantiate(PlayerGameObject, playerSpawnPosition, PlayerGameObject.transform.rotation) as GameObject;

        // Spawn the initial room, move trigger to start blocks spawning
        var Prefab = normalBlocks.FirstOrDefault(t => t.name == "entrance");
        DebugManager.Instance.BlockSpawnDebug("Spawned entrance block on game start");
        // normalBlocks must contain a prefab named "entrance"; otherwise Prefab is null here.
        var spawned = Instantiate(Prefab, Vector3.zero, Quaternion.identity) as GameObject;
        // The entrance prefab needs a child named Trigger carrying a TriggerManager.
        spawned.transform.FindChild("Trigger").GetComponent<TriggerManager>().IsActive = true;
        // Instantiate names the copy with a "(Clone)" suffix; restoring the prefab name keeps the
        // name checks in GetRandomPrefab and FreeAnchorsAvailable matching this block.
        spawned.name = Prefab.name;

        // When a Tutorial-tagged object exists, it is destroyed and the entrance's TutorialKeys
        // child is shown instead.
        if (GameObject.FindGameObjectWithTag("Tutorial") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("Tutorial"));
            spawned.transform.FindChild("TutorialKeys").gameObject.SetActive(true);
        }

        // Marks the entrance as present, so the draw excludes it until RemoveBlock clears this
        // flag and 10 more blocks have spawned.
        _initRoomSpawned = true;
        _gameInitTime = Time.time;

        // Objective timers are in seconds and are compared against GetTimePassed.
        _maxTimeFirstObjective = 10 * 60; // 10 minutes
        _maxTimeSecondObjective = 15 * 60; // 15 Minutes
        _minTimeBetweenObjectiveForce = 5 * 60; // 5 minutes
        forceObjective = ForceObjectivePhase.Stopped;

        // Initialize variables for deadends -> mandatory initial delay
        _generatorRoomSpawned = false;
        _waterPumpRoomSpawned = false;
        _tunnelBlockSpawned = false;
        _exitRoomSpawned = false;
        // No dead end can be drawn before 5 spawns and no tunnel block before 15.
        _deadEndStartSpawn = 5;
        _tunnelBlockStartSpawn = 15;
        _spawnedBlocksCount = 0;

        // Initialize variables for generator room spawn -> delay after initial entrance room before spawn
        _generatorRoomLastSpawn = 0;
        // With _generatorRoomLastSpawn at 0, the generator room cannot be drawn until the count
        // reaches 15, because 15 - 0 is no longer below 15.
        _generatorRoomSpawnDelay = 15;

        // Initialize variables for water pump room spawn -> delay after initial entrance room before spawn
        _waterPumpRoomLastSpawn = 0;
        _waterPumpRoomSpawnDelay = 15;

        // Initialize variables for initial room spawn -> delay after initial entrance room before spawn
        _initLastSpawn = 0;
        _initSpawnDelay = 10;

        // Initialize variables for exit room spawn -> delay after initial entrance room before spawn
        _exitRoomLastSpawn = 0;
        _exitRoomSpawnDelay = 10;

        // Initialize variables for tunnels -> mandatory initial delay
        _tunnelBlockDelay = 4;
        _tunnelBlockLastSpawn = 0;

        // Variables for event: lights off
        _lightsOff = false;
        _creatureBarsEvent = false;
        _caveInEvent = false;

        // Glowsticks
        _glowsticks = false;

        // Keys
        _keys = false;
        _glowsticksCount = 0;

        // Variables for creature: hidden on game start
        _creatureChasing = false;
        // The starting probability, which is also the floor of the later ramp.
        _creatureProb = 0.2f;
        _nBlocksForAggressiveMode = 60; // Ethically handle aggressive creature spawn after dem many blocks spawned
        _nBlocksForAlertAggressiveMode = 15; // Ethically handle alert aggressive creature spawn after dem many blocks spawned
        _timeBeforeAlertAggressiveMode = 4 * 60;
        _timeBeforeAggressiveMode = 10 * 60;
        _creatureChases = 0;
        _creatureStatus = CreatureMode.Hidden;
        // Random.Range with int arguments excludes the upper bound, so both limits fall between 20
        // and 40 inclusive.
        _maxBlocksAlertAggressive = Random.Range(20, 41);
        _maxBlocksAgressiveOnly = Random.Range(20, 41);

        // Randomly define which room for keys will be on the map
        if (Random.Range(0, 2) == 0)
        {
            // Random.Range(0, 2) yields 0 or 1, so each room has even odds. The chosen keys room
            // is flagged as spawned although it is not on the map, which keeps it out of the
            // normal draw until GlowsticksPicked clears the flag.
            _generatorRoomSpawned = true;
            _keysRoom = "generatorRoom";
        }
        else
        {
            _waterPumpRoomSpawned = true;
            _keysRoom = "waterPumpRoom";
        }
    }

    /// <summary>
    /// Chooses a prefab for spawnAnchor and updates the spawn bookkeeping at once: room flags,
    /// tunnel state and the spawn count change before anything is placed in the scene. Normal
    /// anchors go through forced or filtered selection, Tunnel anchors take any tunnel block, and
    /// Mixed anchors take a block found in both lists. Afterwards it updates the creature mode,
    /// objective forcing and creature probability, which shape the next call rather than this one.
    /// </summary>
    public GameObject GetRandomPrefab(BlockAnchorType type, Transform spawnAnchor)
    {
        string theName;
        GameObject Prefab = null;
        switch (type)
        {
            case BlockAnchorType.Normal:
                // While forcing, the room filters below are bypassed and the phase alone decides
                // the name.
                if (forceObjective != ForceObjectivePhase.Stopped)
                {
                    // Force objective state
                    DebugManager.Instance.BlockSpawnDebug("Forcing objective");
                    // Taken before this call's block exists, so the phase checks see only blocks
                    // already on the map.
                    var spawnedBlocks = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapBlock"));
                    switch (forceObjective)
                    {
                        case ForceObjectivePhase.Phase1:
                            // Phase 1 keeps drawing from these three names until every MapBlock on
                            // the map carries one of them.
                            var objectiveForcingBlocks = new List<string> { "straight", "corner", "prisonCell01" };
                            theName = objectiveForcingBlocks[Random.Range(0, objectiveForcingBlocks.Count)];
                            DebugManager.Instance.BlockSpawnDebug("\nPhase 1 - Spawning one direction block " + theName);

                            // Every block on the map has one exit
                            if (spawnedBlocks.Count(x => x.name == "straight" || x.name == "corner" || x.name == "prisonCell01") == spawnedBlocks.Count)
                            {
                                // The move to Phase 2 takes effect on the next call; this call
                                // still returns the Phase 1 block drawn above. On an empty map
                                // both counts are 0, so the move also happens.
                                forceObjective = ForceObjectivePhase.Phase2;
                                DebugManager.Instance.BlockSpawnDebug("\nPhase 1 - All blocks are one direction blocks, moving to phase 2");
                            }
                            break;
                        case ForceObjectivePhase.Phase2:
                            // Glowsticks come first, and the glowsticks room is whichever of the
                            // two rooms is not _keysRoom. If the target room is already on the
                            // map, the call yields a dead end instead of a second copy.
                            if (!_glowsticks)
                            {
                                // Glowsticks are a priority
                                // Room with keys if already spawned and glowsticks not picked up spawns a dead end
                                theName = _keysRoom == "generatorRoom" ? "waterPumpRoom" : "generatorRoom";
                                if (spawnedBlocks.Any(x => x.name == theName))
                                {
                                    theName = "deadEnd";
                                    DebugManager.Instance.BlockSpawnDebug("\nPhase 2 - Spawning " + theName + " because the objective room is already spawned");
                                }
                                else
                                {
                                    DebugManager.Instance.BlockSpawnDebug("\nPhase 2 - Spawning " + theName);
                                }
                            }
                            else if (!_keys)
                            {
                                // Check the keys room
                                theName = _keysRoom;
                                // The same rule applies to the keys room once the glowsticks are
                                // held.
                                if (spawnedBlocks.Any(x => x.name == theName))
                                {
                                    theName = "deadEnd";
                                    DebugManager.Instance.BlockSpawnDebug("\nPhase 2 - Spawning " + theName + " because the objective room is already spawned");
                                }
                                else
                                {
                                    DebugManager.Instance.BlockSpawnDebug("\nPhase 2 - Spawning " + theName);
                                }
                            }
                            else
                            {
                                // Both objectives done? Shouldn't get here..
                                DebugManager.Instance.BlockSpawnDebugError("\nPhase 2 - Both objectives are completed, shouldn't have reached this point, turning force objective off and spawning straight block");
                                // Falls back to a straight block and stops forcing.
                                forceObjective = ForceObjectivePhase.Stopped;
                                theName = "straight";
                            }
                            break;
                        default:
                            DebugManager.Instance.BlockSpawnDebugError("\nPhase Unknown - force objective got into the default case, turning it off and spawning straight block");
                            forceObjective = ForceObjectivePhase.Stopped;
                            theName = "straight";
                            break;
                    }
                }
                else
                {
                    // Non-objective state
                    DebugManager.Instance.BlockSpawnDebug("Spawning new block");

                    // Options
                    List<string> listOfNames = normalBlocks.ConvertAll(x => x.name);

                    // Understanding the anchor that called for this and verify if it is the direct child of a straight tunel
                    if (spawnAnchor.parent.parent.gameObject.name == "straightTunnel")
                    {
                        // The anchor is expected two levels below its block's root, so
                        // spawnAnchor.parent.parent is the block whose name is checked.
                        listOfNames.Remove("deadEnd");
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved dead end from list because the block is a straightTunnel");
                    }

                    // Create an obstacle where the creature is so we can check for alternative paths
                    GameObject obstacle = null;
                    // The blocker at the creature's position means the reachability test below
                    // runs with the creature's spot blocked.
                    if (CreatureGO.activeSelf)
                    {
                        DebugManager.Instance.PathfindingDebug("Spawning Pathblock on creature location");
                        obstacle = Instantiate(PathBlock, CreatureGO.transform.position, Quaternion.identity) as GameObject;
                    }

                    // If there are no free slots, remove blocks that are not continuation blocks or cul-de-sac blocks
                    if (!FreeAnchorsAvailable(spawnAnchor))
                    {
                        // When no other open anchor is reachable, the blocks that end a path are
                        // withheld so that this anchor keeps the map open.
                        listOfNames.Remove("deadEnd");
                        listOfNames.Remove("exitRoom");
                        listOfNames.Remove("3wayBarred");
                    }

                    // Delete the blocker
                    if (obstacle != null)
                    {
                        DebugManager.Instance.PathfindingDebug("Removing Pathblock from creature location");
                        // Destroyed only after FreeAnchorsAvailable has returned, so the blocker
                        // is present for the whole test.
                        Destroy(obstacle);
                    }

                    // Dead ends can only be spawned after a certain number of  blocks have spawned on the map
                    if (_spawnedBlocksCount < _deadEndStartSpawn)
                    {
                        // For example, after 3 spawns the log reports a delay of 2.
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved dead end from list because it still hasn't passed the initial delay without dead ends, delay: " + (_deadEndStartSpawn - _spawnedBlocksCount));
                        listOfNames.Remove("deadEnd");
                    }

                    // Also remove the room that contains the objective if already spawned, only one per spawnd or if the delay of spawn for that room hasn't passed
                    if (_generatorRoomSpawned || _exitRoomSpawned || (_spawnedBlocksCount - _generatorRoomLastSpawn) < _generatorRoomSpawnDelay)
                    {
                        // The reasoning text only feeds the debug log; the exclusion itself is
                        // decided by the condition above. For example, a count of 20 and a last
                        // spawn of 10 give 10 < 15, so the room is withheld with 5 blocks to go.
                        var reasoning = string.Empty;
                        if (_generatorRoomSpawned)
                        {
                            reasoning += ", generator room is already spawned";
                        }
                        if (_exitRoomSpawned)
                        {
                            reasoning += ", exit room is spawned";
                        }
                        if (_spawnedBlocksCount - _generatorRoomLastSpawn < _generatorRoomSpawnDelay)
                        {
                            reasoning += ", generator room is still on delay from last spawn, delay: " + (_generatorRoomSpawnDelay - (_spawnedBlocksCount - _generatorRoomLastSpawn));
                        }
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved Generator Room from the list because " + reasoning);

                        listOfNames.Remove("generatorRoom");
                    }
                    // Same three conditions as the generator room with its own flag and counter;
                    // RemoveBlock resets both counters together when either room goes.
                    if (_waterPumpRoomSpawned || _exitRoomSpawned || (_spawnedBlocksCount - _waterPumpRoomLastSpawn) < _waterPumpRoomSpawnDelay)
                    {
                        var reasoning = string.Empty;
                        if (_waterPumpRoomSpawned)
                        {
                            reasoning += ", water pump room is already spawned";
                        }
                        if (_exitRoomSpawned)
                        {
                            reasoning += ", exit room is spawned";
                        }
                        if (_spawnedBlocksCount - _waterPumpRoomLastSpawn < _waterPumpRoomSpawnDelay)
                        {
                            reasoning += ", water pump room is still on delay from last spawn, delay: " + (_waterPumpRoomSpawnDelay - (_spawnedBlocksCount - _waterPumpRoomLastSpawn));
                        }
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved Water Pump Room from the list because " + reasoning);

                        listOfNames.Remove("waterPumpRoom");
                    }

                    // Remove init room if already spawned or delay blocked
                    if (_initRoomSpawned || (_spawnedBlocksCount - _initLastSpawn) < _initSpawnDelay)
                    {
                        var reasoning = string.Empty;
                        if (_initRoomSpawned)
                        {
                            reasoning += ", entrance is already spawned";
                        }
                        if (_spawnedBlocksCount - _initLastSpawn < _initSpawnDelay)
                        {
                            reasoning += ", entrance is still on delay from last spawn, delay: " + (_initSpawnDelay - (_spawnedBlocksCount - _initLastSpawn));
                        }
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved Entrance Room from the list because " + reasoning);

                        // Because Awake marks the entrance as spawned, it returns to the draw only
                        // after RemoveBlock has cleared the flag and 10 further spawns have
                        // passed.
                        listOfNames.Remove("entrance");
                    }

                    // Remove exit room if already spawned or if any room has been spawned
                    // Remove exit room if the delay for spawn has not finished
                    if (_exitRoomSpawned || _waterPumpRoomSpawned || _generatorRoomSpawned || (_spawnedBlocksCount - _exitRoomLastSpawn) < _exitRoomSpawnDelay)
                    {
                        // The exit room needs its own flag and both objective room flags clear, so
                        // it stays out while either room is on the map or the keys room is still
                        // held back from Awake.
                        var reasoning = string.Empty;
                        if (_generatorRoomSpawned)
                        {
                            reasoning += ", generator room is spawned";
                        }
                        if (_waterPumpRoomSpawned)
                        {
                            reasoning += ", water pump room is spawned";
                        }
                        if (_exitRoomSpawned)
                        {
                            reasoning += ", exit room is spawned";
                        }
                        if (_spawnedBlocksCount - _exitRoomLastSpawn < _exitRoomSpawnDelay)
                        {
                            reasoning += ", exit room is still on delay from last spawn, delay: " + (_exitRoomSpawnDelay - (_spawnedBlocksCount - _exitRoomLastSpawn));
                        }
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved Exit Room from the list because " + reasoning);

                        listOfNames.Remove("exitRoom");
                    }

                    // Remove tunnel blocks if already spawned or delay blocked
                    if (_tunnelBlockSpawned ||
                        _spawnedBlocksCount < _tunnelBlockStartSpawn ||
                        (_spawnedBlocksCount - _tunnelBlockLastSpawn) < _tunnelBlockDelay)
                    {
                        // All tunnel prefab names leave the draw together; for a normal anchor, a
                        // tunnel needs 15 spawns overall, no tunnel flagged, and 4 spawns since
                        // the last tunnel was removed.
                        foreach (var tunnel in tunnelBlocks)
                        {
                            listOfNames.Remove(tunnel.name);
                        }
                        var reasoning = string.Empty;
                        if (_tunnelBlockSpawned)
                        {
                            reasoning += ", a tunnel block is already spawned";
                        }
                        if (_spawnedBlocksCount < _tunnelBlockStartSpawn)
                        {
                            reasoning += ", it still hasn't passed the initial delay without tunnels, delay: " + (_tunnelBlockStartSpawn - _spawnedBlocksCount);
                        }
                        if (_spawnedBlocksCount - _tunnelBlockLastSpawn < _tunnelBlockDelay)
                        {
                            reasoning += ", tunnel blocks are still on delay from last spawn, delay: " + (_tunnelBlockDelay - (_spawnedBlocksCount - _tunnelBlockLastSpawn));
                        }
                        DebugManager.Instance.BlockSpawnDebug("\tRemoved Tunnel blocks from the list because " + reasoning);
                    }

                    // Random.Range with ints excludes Count, so each remaining name has equal
                    // odds.
                    theName = listOfNames[Random.Range(0, listOfNames.Count)];
                    DebugManager.Instance.BlockSpawnDebug("\tRandom block is " + theName);
                }

                // Update the spawned state of the chosen room
                switch (theName)
                {
                    // Applies to forced and filtered picks alike, so a forced objective room also
                    // blocks later normal draws of itself.
                    case "generatorRoom":
                        DebugManager.Instance.BlockSpawnDebug("\tSetting" + theName + "spawned variable to true");
                        _generatorRoomSpawned = true;
                        break;
                    case "waterPumpRoom":
                        DebugManager.Instance.BlockSpawnDebug("\tSetting" + theName + "spawned variable to true");
                        _waterPumpRoomSpawned = true;
                        break;
                    case "entrance":
                        DebugManager.Instance.BlockSpawnDebug("\tSetting" + theName + "spawned variable to true");
                        _initRoomSpawned = true;
                        break;
                    case "exitRoom":
                        DebugManager.Instance.BlockSpawnDebug("\tSetting" + theName + "spawned variable to true");
                        _exitRoomSpawned = true;
                        break;
                    default:
                        // Ignore any other block name
                        break;
                }

                // Update spawned variable of the tunnel if needed
                if (tunnelBlocks.Any(x => x.name == theName))
                {
                    DebugManager.Instance.BlockSpawnDebug("\tSetting tunnel spawned variable to true");
                    // A tunnel name chosen here sets the flag that keeps all tunnels out of later
                    // normal draws until RemoveBlock sees a tunnel go.
                    _tunnelBlockSpawned = true;
                }

                // Single throws unless exactly one normal prefab has this name, so every name the
                // forced phases use (straight, corner, prisonCell01, deadEnd and both rooms) must
                // appear exactly once in normalBlocks.
                Prefab = normalBlocks.Single(x => x.name == theName); // Find the prefab with the chosen name
                break;
            case BlockAnchorType.Tunnel:
                // Tunnel anchors skip every filter and flag update, so a tunnel block chosen here
                // does not set _tunnelBlockSpawned.
                Prefab = tunnelBlocks[Random.Range(0, tunnelBlocks.Count)];
                DebugManager.Instance.BlockSpawnDebug("\tRandom block is" + Prefab.name);
                break;
            case BlockAnchorType.Mixed:
                // Keeps only prefabs present in both lists; the draw below needs at least one of
                // them.
                var commonBlocks = new List<GameObject>(tunnelBlocks.Intersect(normalBlocks)); // Intersect lists to find which blocks are common to each list
                Prefab = commonBlocks[Random.Range(0, commonBlocks.Count)];
                DebugManager.Instance.BlockSpawnDebug("\tRandom block is" + Prefab.name);
                break;
        }

        // Counted for every anchor type and before anything is placed in the scene.
        _spawnedBlocksCount++; // Spawned a block? Increment spawn count

        // Modes change only while the creature object is inactive. CreatureMode is ordered Hidden,
        // AlertAggressive, AggressiveOnly, so each < test means "not yet at this mode" and the
        // mode only moves upward here.
        if (!CreatureGO.activeSelf)
        {
            // Creature is invisible?
            if (_creatureStatus < CreatureMode.AggressiveOnly &&
                _spawnedBlocksCount > _nBlocksForAggressiveMode)
            {
                DebugManager.Instance.CreatureDebug("Creature going <AgressiveOnly> after " + _nBlocksForAggressiveMode + " blocks spawned, setting number of chases to 0");
                _creatureStatus = CreatureMode.AggressiveOnly;
                // Adding the count keeps the ramp from starting at full strength. For example, a
                // limit of 30 entered at 61 spawns becomes 91, giving 61/91, about 0.67.
                _maxBlocksAgressiveOnly += _spawnedBlocksCount;
                _creatureChases = 0;
            }
            else if (_creatureStatus < CreatureMode.AlertAggressive &&
                     _spawnedBlocksCount > _nBlocksForAlertAggressiveMode)
            {
                DebugManager.Instance.CreatureDebug("Creature going <AlertAgressive> after " + _nBlocksForAlertAggressiveMode + " blocks spawned");
                _creatureStatus = CreatureMode.AlertAggressive;
            }

            // The time checks run even after a block check has moved the mode, but the < tests
            // stop them from repeating a step already taken in this call.
            if (_creatureStatus < CreatureMode.AggressiveOnly &&
                // Time always prevails over blocks
                GetTimePassed() > _timeBeforeAggressiveMode)
            {
                DebugManager.Instance.CreatureDebug("Creature going <AgressiveOnly> after " + (GetTimePassed() / 60d) + " minutes, setting number of chases to 0");
                _creatureStatus = CreatureMode.AggressiveOnly;
                _maxBlocksAgressiveOnly += _spawnedBlocksCount;
                _creatureChases = 0;
            }
            else if (_creatureStatus < CreatureMode.AlertAggressive &&
                     GetTimePassed() > _timeBeforeAlertAggressiveMode)
            {
                DebugManager.Instance.CreatureDebug("Creature going <AlertAgressive> after " + (GetTimePassed() / 60d) + " minutes");
                _creatureStatus = CreatureMode.AlertAggressive;
            }
        }

        // Force the first objective
        if (GetTimePassed() > _maxTimeFirstObjective
            && !_glowsticks // Has not completed the first objective already
            && forceObjective == ForceObjectivePhase.Stopped)
        {
            DebugManager.Instance.BlockSpawnDebug("Forcing first objective after " + (GetTimePassed() / 60f) + " mins");
            // Set after this call's block was chosen, so forcing begins with the next normal
            // anchor.
            forceObjective = ForceObjectivePhase.Phase1;
        }

        // Force the second objective
        if (GetTimePassed() > _maxTimeSecondObjective
            && (GetTimePassed() - _firstObjectiveTime) > _minTimeBetweenObjectiveForce
            && !_keys //  Has not completed the second objective already
            && forceObjective == ForceObjectivePhase.Stopped)
        {
            // _firstObjectiveTime stays 0 until the glowsticks are picked up, so before that the
            // gap test reduces to more than 300 seconds, which already holds past 900.
            DebugManager.Instance.BlockSpawnDebug("Forcing second objective after " + (GetTimePassed() / 60f) + " mins");
            forceObjective = ForceObjectivePhase.Phase1;
        }

        // Creature spawn status evolves over maxBlocks?
        switch (_creatureStatus)
        {
            case CreatureMode.AlertAggressive:
                // For example, 16 spawns with a limit of 32 give 0.5, while 4 spawns with a limit
                // of 40 give 0.1, which is raised to the 0.2 floor; from the limit onward the
                // value stays at 1.
                _creatureProb = Mathf.Clamp(_spawnedBlocksCount / (float)_maxBlocksAlertAggressive, 0.2f, 1);
                DebugManager.Instance.CreatureDebug("Increased <AlertAgressive> creature spawn rate to " + _creatureProb * 100 + "%");
                break;
            case CreatureMode.AggressiveOnly:
                _creatureProb = Mathf.Clamp(_spawnedBlocksCount / (float)_maxBlocksAgressiveOnly, 0.2f, 1);
                DebugManager.Instance.CreatureDebug("Increased <AgressiveOnly> creature spawn rate to " + _creatureProb * 100 + "%");
                break;
            default:
            case CreatureMode.Hidden:
                break;
        }

        return Prefab;
    }

    // Method to remove blocks from lists/variables, called by the TriggerManager that collides
    public void RemoveBlock(string blockName)
    {
        // Only exact prefab names change state; any other name, including one with a "(Clone)"
        // suffix, falls through to the default.
        switch (blockName)
        {
            case "generatorRoom":
                DebugManager.Instance.BlockSpawnDebug("Despawning " + blockName + ", setting spawned to false and reset the last spawn variable for both objective rooms");
                _generatorRoomSpawned = false;
                // Either objective room leaving restarts the 15-spawn delay for both rooms. For
                // example, after a removal at count 40, both stay out of the draw until count 55.
                _generatorRoomLastSpawn = _spawnedBlocksCount;
                _waterPumpRoomLastSpawn = _spawnedBlocksCount;
                break;
            case "waterPumpRoom":
                DebugManager.Instance.BlockSpawnDebug("Despawning " + blockName + ", setting spawned to false and reset the last spawn variable for both objective rooms");
                _waterPumpRoomSpawned = false;
                _waterPumpRoomLastSpawn = _spawnedBlocksCount; // Delay in spawning the room
                _generatorRoomLastSpawn = _spawnedBlocksCount;
                break;
            case "entrance":
                DebugManager.Instance.BlockSpawnDebug("Despawning " + blockName + ", setting spawned to false and reset the last spawn variable");
                _initRoomSpawned = false;
                _initLastSpawn = _spawnedBlocksCount; // Delay in spawning the room
                break;
            case "exitRoom":
                DebugManager.Instance.BlockSpawnDebug("Despawning " + blockName + ", setting spawned to false and reset the last spawn variable");
                _exitRoomSpawned = false;
                _exitRoomLastSpawn = _spawnedBlocksCount; // Delay in spawning the room
                break;
            default:
                // Ignore any other block name
                break;
        }

        // Checked apart from the switch, so any tunnel prefab name restarts the 4-spawn tunnel
        // delay.
        if (tunnelBlocks.Count(x => x.name == blockName) > 0)
        {
            DebugManager.Instance.BlockSpawnDebug("Despawning tunnel block, setting spawned to false and reset the last spawn variable");
            _tunnelBlockSpawned = false;
            _tunnelBlockLastSpawn = _spawnedBlocksCount;
        }
    }

    /// <summary>
    /// Completes the first objective: sets the count to 4, releases the keys room into the random
    /// draw (still subject to its delay), and notifies the audio, sanity and GUI systems. Recording
    /// the time starts the 5-minute gap before the second objective can be forced, and any forcing
    /// in progress stops.
    /// </summary>
    public void GlowsticksPicked()
    {
        _glowsticks = true;
        _glowsticksCount = 4;
        DebugManager.Instance.ItemsDebug("Glowsticks picked up, count: " + _glowsticksCount);
        if (_keysRoom == "generatorRoom")
        {
            // Enable generator room to be respawnable
            DebugManager.Instance.BlockSpawnDebug("Setting generator room (keys) to despawned so it enters the random draw");
            _generatorRoomSpawned = false;
        }
        else
        {
            // Enable water pump room to be respawnable
            DebugManager.Instance.BlockSpawnDebug("Setting water pump room (keys) to despawned so it enters the random draw");
            _waterPumpRoomSpawned = false;
        }
        AudioManager.Instance.PlayGlowstickGrab();
        SanityManager.Instance.ObjectiveDone(SanityManager.ObjectiveType.Glowsticks);
        // The world screen GUI is enabled before its KeyGUI component is used.
        ScreenKeyGUI.SetActive(true);
        ScreenKeyGUI.GetComponent<KeyGUI>().ShowGUIGlowsticks();
        // The last argument is true when the player's glowstick state is anything other than Off.
        GameGUI.Instance.ShowUI(_keys, _glowsticksCount, !(_playerGO.GetComponent<PlayerController>().glowstickState == PlayerController.GlowstickState.Off));
        _firstObjectiveTime = GetTimePassed();
        forceObjective = ForceObjectivePhase.Stopped;
    }

    /// <summary>
    /// Completes the second objective and moves the creature straight to AggressiveOnly, even if
    /// the creature is active or already in that mode, raising the ramp divisor by the current
    /// spawn count on every call. The chase count restarts, which drops CreatureSpeed to 0 until
    /// the next chase.
    /// </summary>
    public void KeysPicked()
    {
        _keys = true;
        // Adds one glowstick on top of whatever remains.
        _glowsticksCount++;
        DebugManager.Instance.ItemsDebug("Keys picked up, glowstick count: " + _glowsticksCount);
        DebugManager.Instance.CreatureDebug("Creature going <AggressiveOnly> after picking up keys");
        _creatureStatus = CreatureMode.AggressiveOnly;
        _maxBlocksAgressiveOnly += _spawnedBlocksCount;
        _creatureChases = 0; // A new creature mode begins
        AudioManager.Instance.PlayKeysGrab();
        SanityManager.Instance.ObjectiveDone(SanityManager.ObjectiveType.Keys);
        GameGUI.Instance.ShowUI(true, _glowsticksCount, !(_playerGO.GetComponent<PlayerController>().glowstickState == PlayerController.GlowstickState.Off));
        forceObjective = ForceObjectivePhase.Stopped;
    }

    /// <summary>
    /// Once both objectives are done, each chase adds 0.3 to CreatureSpeed.
    /// </summary>
    public void CreatureChase()
    {
        _creatureChasing = true;

        _creatureChases++;
        DebugManager.Instance.CreatureDebug("Creature started chasing player, chases: " + _creatureChases);
    }

    /// <summary>
    /// Turns off the player's controller and audio source; EnableInput turns the same two
    /// components back on.
    /// </summary>
    public void DisableInput()
    {
        _playerGO.GetComponent<PlayerController>().enabled = false;
        _playerGO.GetComponent<AudioSource>().enabled = false;
        DebugManager.Instance.PlayerDebug("Disabling player controller");
        DebugManager.Instance.SoundDebug("Disabling audio source");
    }

    public void EnableInput()
    {
        _playerGO.GetComponent<PlayerController>().enabled = true;
        _playerGO.GetComponent<AudioSource>().enabled = true;
        DebugManager.Instance.PlayerDebug("Enabling player controller");
        DebugManager.Instance.SoundDebug("Enabling audio source");
    }

    /// <summary>
    /// Sets ambient light on each color channel to half the stored "_gama" preference, or to black
    /// when no preference is saved; for example, a stored 0.6 gives 0.3. Every object tagged
    /// LightWall must carry a LightBehaviour.
    /// </summary>
    public void LightsOff(Vector3 pos)
    {
        DebugManager.Instance.EventDebug("Explosion event triggered");

        // Lower ambient light to half of the player's gamma
        var playerGama = PlayerPrefs.HasKey("_gama") ? PlayerPrefs.GetFloat("_gama") : 0;
        RenderSettings.ambientLight = new Color(playerGama * .5f, playerGama * .5f, playerGama * .5f, 1);
        DebugManager.Instance.GUIDebug("Lowering game gamma to 50%");

        AudioManager.Instance.PlayExplosion(pos); // Heavy event, play effect
        _lightsOff = true; // State Changed
        // Find all spawned blocks that are of type wall of light
        var walls = GameObject.FindGameObjectsWithTag("LightWall");
        foreach (var wall in walls)
        {
            // Turn OFF Lights
            wall.GetComponent<LightBehaviour>().TurnOffLight();
        }
        DebugManager.Instance.EventDebug("Map lights turned off");
        SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Strong); // Heavy event, heavy effect
    }

    /// <summary>
    /// Based on scaled game time, so it does not advance while Time.timeScale is 0.
    /// </summary>
    public float GetTimePassed()
    {
        return Time.time - _gameInitTime; // Get time passed since game as been initialized
    }

    /// <summary>
    /// Reports whether, besides spawnAnchor, the player's A* agent can still reach at least one
    /// open anchor. An open anchor is one with no connectedBlock, taken from every MapBlock except
    /// dead ends and exit rooms. If no other open anchor exists, both counts are 0 and the method
    /// returns false, the same result as all paths blocked.
    /// </summary>
    public bool FreeAnchorsAvailable(Transform spawnAnchor)
    {
        DebugManager.Instance.BlockSpawnDebug("Checking if it's possible to spawn a block which blocks the path of the player");
        var spawnedBlocks = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapBlock"));
        var listOfAnchors = new List<Transform>();

        // Foreach block on the map with available slots, add the slots to the listOfAnchors
        foreach (var list in from t in spawnedBlocks where t.name != "deadEnd" && t.name != "exitRoom" select t.transform.FindChild("Trigger").GetComponent<TriggerManager>().blockAnchores)
        {
            // Blocks named deadEnd or exitRoom are skipped entirely, so their anchors never count;
            // every other MapBlock needs a Trigger child with a TriggerManager.
            listOfAnchors.AddRange(from t in list where t.connectedBlock == null select t.transform);
        }

        // Remove the trigger where the block would spawn
        listOfAnchors.Remove(spawnAnchor);

        // Foreach anchor of this final list, create an obstacle, calc A* and remove obstacle
        int zeroPathRemovalsCount = 0;
        foreach (var anchor in listOfAnchors)
        {
            var pathfinding = _playerGO.GetComponent<AStarAgent>();

            // A copy of the anchor raised half a unit becomes the A* target, and it is destroyed
            // after each test.
            var obstacle = Instantiate(anchor.gameObject) as GameObject;
            obstacle.transform.position = anchor.gameObject.transform.position + new Vector3(0, .5f, 0);
            pathfinding.objective = obstacle;
            // A false result from CustomAPath counts the anchor as unreachable.
            if (!pathfinding.CustomAPath(true))
            {
                // No path was found, keep on going until all anchors are verified
                zeroPathRemovalsCount++;
            }
            else
            {
                if (DebugManager.Instance.Pathfinding)
                {
                    // The full path is fetched only while pathfinding debugging is on.
                    pathfinding.GetFullPath();
                }
            }
            Destroy(obstacle);
        }

        DebugManager.Instance.BlockSpawnDebug(zeroPathRemovalsCount != listOfAnchors.Count
            ? "\tThere is at least one path available"
            : "\tAll paths blocked, forced a clear path block");

        // True when at least one anchor was reachable.
        return !(zeroPathRemovalsCount == listOfAnchors.Count);
    }

    // Return the open anchors that a path still reaches; its callers read an empty list as blocked
    public List<GameObject> FreeAnchorsAvailable(bool player)
    {
        // Unlike the overload above, no anchor is excluded, and the agent belongs to the player or
        // the creature as selected by player, which is also passed to CustomAPath.
        var spawnedBlocks = new List<GameObject>(GameObject.FindGameObjectsWithTag("MapBlock"));
        var listOfAnchors = new List<Transform>();
        var reachableAnchors = new List<GameObject>();

        // Foreach block on the map with available slots, add the slots to the listOfAnchors
        foreach (var list in from t in spawnedBlocks where t.name != "deadEnd" && t.name != "exitRoom" select t.transform.FindChild("Trigger").GetComponent<TriggerManager>().blockAnchores)
        {
            listOfAnchors.AddRange(from t in list where t.connectedBlock == null select t.transform);
        }

        // Foreach anchor of this final list, create an obstacle, calc A* and remove obstacle
        foreach (var anchor in listOfAnchors)
        {
            var pathfinding = player ? _playerGO.GetComponent<AStarAgent>() : CreatureGO.GetComponent<AStarAgent>();

            var obstacle = Instantiate(anchor.gameObject) as GameObject;
            obstacle.transform.position = anchor.gameObject.transform.position + new Vector3(0, .5f, 0);
            pathfinding.objective = obstacle;
            if (pathfinding.CustomAPath(player))
            {
                // GetFullPath runs for every reachable anchor, not only while debugging.
                pathfinding.GetFullPath();
                reachableAnchors.Add(anchor.gameObject);
            }
            Destroy(obstacle);
        }
        return reachableAnchors;
    }

    /// <summary>
    /// Clears the spawnedCreature link on each MapBlock's trigger and leaves the creature object
    /// itself untouched.
    /// </summary>
    public void CleanCreatureFromBlocks()
    {
        DebugManager.Instance.CreatureDebug("Disconnecting creature from any associated block");
        // Only blocks with a Trigger child holding a CreatureSpawnManager are touched; the first
        // FindChild test keeps blocks without a Trigger from failing the second.
        foreach (var go in GameObject.FindGameObjectsWithTag("MapBlock").Where(go => go.transform.FindChild("Trigger") != null && go.transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>() != null))
        {
            go.transform.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature = null;
        }
    }

    /// <summary>
    /// The order matters, because GetRandomPrefab compares modes with &lt; and treats later members
    /// as later stages.
    /// </summary>
    public enum CreatureMode
    {
        Hidden,
        AlertAggressive,
        AggressiveOnly,
    }

    /// <summary>
    /// Stopped is the default and lets the normal filtered draw run; only GetRandomPrefab advances
    /// Phase1 to Phase2.
    /// </summary>
    [SerializeField]
    public enum ForceObjectivePhase
    {
        Stopped, Phase1, Phase2
    }
}
