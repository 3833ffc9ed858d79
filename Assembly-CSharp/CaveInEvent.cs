/*
 * Tries to start a cave-in that seals this block when the player enters. It gives up at once if
 * this block's CreatureSpawnManager already has a spawned creature. While the checks run,
 * eventTriggerTest is active, and if the creature is active a PathBlock is placed at the
 * creature's position. The event needs a non-empty FreeAnchorsAvailable(true), a passing
 * percentage roll, GetCaveIn's consent and no earlier cave-in. On success it activates the
 * barrier, plays the CaveIn animation, sound and effect, applies a strong scare, sets
 * MapManager.CaveInEvent and removes this component.
 */
using UnityEngine;

public class CaveInEvent : MonoBehaviour
{
    public GameObject caveInBlockBarrier;
    public GameObject eventTriggerTest;
    [SerializeField] GameObject caveInEffect;

    void OnTriggerEnter(Collider other)
    {
        // If the player entered the trigger
        if(other.tag == "Player")
        {
            DebugManager.Instance.EventDebug("Checking if cave in event can happen");

            // If the creature is spawned in this block, do not allow cave in events
            if(transform.parent.FindChild("Trigger").GetComponent<CreatureSpawnManager>().spawnedCreature != null)
            {
                DebugManager.Instance.EventDebug("\tEvent could not be triggered because the creature is in this block");
                return;
            }

            eventTriggerTest.SetActive(true);

            // Create a new block to block the path
            GameObject potentBlock = null;
            if(MapManager.Instance.CreatureGO.activeSelf)
            {
                potentBlock = Instantiate(MapManager.Instance.PathBlock, GameObject.FindGameObjectWithTag("Creature").transform.position, Quaternion.identity) as GameObject;
            }

            // With no free anchor left, the cave-in is refused; the debug message gives the reason
            // as trapping the player.
            if(MapManager.Instance.FreeAnchorsAvailable(true).Count == 0)
            {
                DebugManager.Instance.EventDebug("\tEvent could not be triggered because it would trap the player");
            }
            else if(Random.Range(1, 101) <= EventManager.Instance.CaveInProbability * 100.0f && EventManager.Instance.GetCaveIn() && !MapManager.Instance.CaveInEvent)
            {
                caveInBlockBarrier.SetActive(true);
                animation["CaveIn"].wrapMode = WrapMode.Once;
                animation.Play("CaveIn");
                audio.PlayOneShot(audio.clip);

                // systems to create effect
                caveInEffect.SetActive(true);
                
                SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Strong);

                MapManager.Instance.CaveInEvent = true;
                
                if(potentBlock != null)
                    Destroy(potentBlock);

                // Destroy(this) removes only this component, and only at the end of the frame. The
                // rest of the method still runs, so eventTriggerTest is still switched off below.
                Destroy(this);
            }

            if(potentBlock != null)
                Destroy(potentBlock);

            eventTriggerTest.SetActive(false);
        }
    }
}
