/*
 * When the player enters, chooses between a steam event and a water-splash event among those
 * EventManager currently allows, then rolls that event's probability. A pass spawns the matching
 * particle prefab under this object's parent with the prefab's local pose, plays its sound,
 * applies a weak scare and removes this component. A failed roll does nothing, and the trigger
 * stays for later entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventTrigger : MonoBehaviour
{
    public GameObject particleSteam;
    public GameObject particleWaterSplash;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            List<string> eventTypes = new List<string>();

            // The call with true only builds the candidate list. The call with false is made
            // separately, and only at the roll below.
            if(EventManager.Instance.GetPipeSteam(true))
                eventTypes.Add("steam");
            if(EventManager.Instance.GetPipeWater(true))
                eventTypes.Add("water");

            // With no allowed event, the trigger stays as it is for a later entry.
            if(eventTypes.Count == 0)
                return;

            // The pick is uniform over the candidates, so with both allowed each has a 50% chance.
            switch(eventTypes[Random.Range(0, eventTypes.Count)])
            {
                case "steam":
                    // With PipeSteamProbability 0.3, rolls from 1 to 30 pass. Short-circuiting
                    // means GetPipeSteam(false) is called only after the roll passes.
                    if(Random.Range(1, 101) <= EventManager.Instance.PipeSteamProbability * 100.0f && EventManager.Instance.GetPipeSteam(false))
                    {
                        GameObject particle = Instantiate(particleSteam, Vector3.zero, Quaternion.identity) as GameObject;
                        // Parenting to this object's parent places the effect in the block's
                        // space, using the prefab's local offsets.
                        particle.transform.parent = transform.parent;
                        particle.transform.localPosition = particleSteam.transform.localPosition;
                        particle.transform.localRotation = particleSteam.transform.localRotation;
                        
                        // Play the gas sound
                        AudioManager.Instance.PlayAirBlast();
                        
                        SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Weak);
                        
                        Destroy(this);
                    }
                    break;

                case "water":
                    // The same flow as the steam case, using PipeWaterProbability and
                    // GetPipeWater(false).
                    if(Random.Range(1, 101) <= EventManager.Instance.PipeWaterProbability * 100.0f && EventManager.Instance.GetPipeWater(false))
                    {
                        GameObject particle = Instantiate(particleWaterSplash, Vector3.zero, Quaternion.identity) as GameObject;
                        particle.transform.parent = transform.parent;
                        particle.transform.localPosition = particleWaterSplash.transform.localPosition;
                        particle.transform.localRotation = particleWaterSplash.transform.localRotation;
                        
                        // Play the water sound
                        AudioManager.Instance.PlayWaterPipe();
                        
                        SanityManager.Instance.ScareCharacter(SanityManager.ScareType.Weak);
                        
                        Destroy(this);
                    }
                    break;
            }

            
        }
    }
}
