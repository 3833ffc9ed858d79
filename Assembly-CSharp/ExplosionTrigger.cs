/*
 * When the player enters while the linked InsideRoomTrigger reports the player inside, asks
 * EventManager for the explosion. If it is granted, the lights go off at the parent's position; if
 * it is refused, the room trigger is deactivated.
 */
using UnityEngine;

public class ExplosionTrigger : MonoBehaviour
{
    public Transform RoomTrigger;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && RoomTrigger.GetComponent<InsideRoomTrigger>() != null && RoomTrigger.GetComponent<InsideRoomTrigger>().playerInside)
        {
            if(EventManager.Instance.GetExplosion())
            {
                MapManager.Instance.LightsOff(transform.parent.position);
            }
            else
            {
                RoomTrigger.GetComponent<InsideRoomTrigger>().Deactivate();
            }
        }
    }
}
