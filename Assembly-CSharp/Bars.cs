/*
 * Plays a random clip from sounds when the player walks into this trigger sphere, and again when
 * the player, still inside and facing it, presses Use. Start turns the required SphereCollider
 * into a trigger of radius 0.8. The enter and exit callbacks keep _playerInside current, and
 * Update reads it. A new clip starts only when the AudioSource is idle.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider)), RequireComponent(typeof(AudioSource))]
public class Bars : MonoBehaviour
{
    bool _playerInside = false;
    public List<AudioClip> sounds;

    void Start()
    {
        ((SphereCollider)collider).radius = 0.8f;
        ((SphereCollider)collider).isTrigger = true;
        audio.playOnAwake = false;
        audio.volume = 1f;
    }

    void Update()
    {
        if(_playerInside)
        {
            float dotProduct = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);
            // A dot product above 0.5 between the camera's forward and the direction to this
            // object means the object is within about 60 degrees of the view centre.
            if(dotProduct > 0.5f)
            {
                if(Input.GetButtonDown("Use") && !audio.isPlaying)
                {
                    // The integer Random.Range excludes its maximum, so the index runs from 0 to
                    // Count-1. sounds must therefore hold at least one clip.
                    audio.clip = sounds[Random.Range(0, sounds.Count)];
                    audio.Play();
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            _playerInside = true;

            if(!audio.isPlaying)
            {
                audio.clip = sounds[Random.Range(0, sounds.Count)];
                audio.Play();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player") _playerInside = false;
    }
}
