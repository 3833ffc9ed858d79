using UnityEngine;

public class CreatureBarsEvent : MonoBehaviour
{
    public CreatureSpawnManager _blockCSM;
    void Start()
    {
        // This event triggers if the creature touches the wall out of a dead-end... which is impossible to do geometriaclly
        // Thuis, we have to spawn it...

        // Get the Block Cube trigger component
        TriggerManager triggerManager = transform.parent.FindChild("Trigger").GetComponent<TriggerManager>();

        // The creature is placed here only if the back anchor has no connected block, the creature
        // is not active yet, more than 4 blocks have spawned, and this event has not fired before.
        if(triggerManager.blockAnchores[(int)Anchor.BACK].connectedBlock == null && !MapManager.Instance.CreatureGO.activeSelf && MapManager.Instance.BlocksSpawned > 4 && !MapManager.Instance.CreatureBarsEvent)   // Backwall
        {
            Transform anchor = transform.FindChild("Anchor");
            
            GameObject creature = MapManager.Instance.CreatureGO;
            creature.transform.position = anchor.position;
            creature.transform.rotation = anchor.rotation;
            
            creature.SetActive(true);

            AIMecanim aim = creature.GetComponent<AIMecanim>();
            aim.StartBarredEvent();

            DebugManager.Instance.CreatureDebug("Spawned creature on barred event");
            // Registering the creature in this block's spawn manager stops a cave-in from firing
            // here.
            _blockCSM.spawnedCreature = creature;
        }
    }
}
