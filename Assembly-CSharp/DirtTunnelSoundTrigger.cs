/*
 * Notifies AudioManager when the player enters and leaves this trigger, passing this GameObject
 * with each call.
 */
using UnityEngine;

public class DirtTunnelSoundTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            AudioManager.Instance.EnterDirtTunnel(this.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            AudioManager.Instance.LeaveDirtTunnel(this.gameObject);
        }
    }
}
