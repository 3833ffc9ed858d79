/*
 * When the player enters, rolls a number from 1 to 100 against EventManager's bugs probability. If
 * the roll passes and GetBugs agrees, activates the child named Roaches.
 */
using UnityEngine;

public class BugsTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            if(Random.Range(1, 101) <= EventManager.Instance.BugsProbability * 100.0f && EventManager.Instance.GetBugs())
            {
                Transform roaches = transform.FindChild("Roaches");
                roaches.gameObject.SetActive(true);
            }
        }
    }
}
