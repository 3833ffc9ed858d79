/*
 * On every frame once MapManager reports the lights off, deactivates toTurnOff, activates toTurnOn
 * and disables animToStop. Any of these fields may be null and is then skipped.
 */
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
    public GameObject toTurnOn;
    public GameObject toTurnOff;
    public Animation animToStop;

    void Update()
    {
        if(MapManager.Instance.AreLightsOff)
        {
            if(toTurnOff != null && toTurnOff.activeSelf)
                toTurnOff.SetActive(false);
            if(toTurnOn != null && !toTurnOn.activeSelf)
                toTurnOn.SetActive(true);
            if(animToStop != null && animToStop.enabled)
                animToStop.enabled = false;
        }
    }
}
