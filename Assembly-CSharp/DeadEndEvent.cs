/*
 * When the player enters, places the shared creature at this object's Anchor child and starts its
 * dead-end behaviour. The creature must be inactive, the camera must face within 61 degrees of
 * this object's forward, the roll against CreatureProb must pass, and the glowsticks must have
 * been picked up.
 */
using UnityEngine;

public class DeadEndEvent : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        // The conditions are evaluated left to right, so the random roll happens only after the
        // earlier checks pass.
        if(other.tag == "Player" && !MapManager.Instance.CreatureGO.activeSelf && Vector3.Angle(transform.forward, Camera.main.transform.forward) < 61.0f &&
           Random.Range(1, 101) <= MapManager.Instance.CreatureProb * 100.0f && MapManager.Instance.areGlowsticksPickedUp)
        {
            Transform anchor = transform.FindChild("Anchor");

            GameObject creature = MapManager.Instance.CreatureGO;
            creature.transform.position = anchor.position;
            creature.transform.rotation = anchor.rotation;
            
            creature.SetActive(true);

            AIMecanim aim = creature.GetComponent<AIMecanim>();
            aim.StartDeadEnd();

            DebugManager.Instance.CreatureDebug("Spawned creature on dead end event");
        }
    }
}
