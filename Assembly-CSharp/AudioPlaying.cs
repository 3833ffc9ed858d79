using UnityEngine;
using System.Collections.Generic;

public class AudioPlaying : MonoBehaviour {

    public bool isPlaying;
    public List<AudioClip> clips;
	// Use this for initialization
	void Start () {
        audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
	    isPlaying = audio.isPlaying;
        // When a clip ends, a random clip is chosen and played; an empty list would throw here.
        if (!audio.isPlaying)
        {
            audio.clip = clips[Random.Range(0, clips.Count)];
            audio.Play();
        }
	}
}
