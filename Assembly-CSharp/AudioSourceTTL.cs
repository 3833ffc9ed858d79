/*
 * Plays one randomly chosen clip from sounds and destroys its object when playback stops.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourceTTL : MonoBehaviour
{
	public List<AudioClip> sounds;
	private void Start()
	{
		base.audio.clip = this.sounds[Random.Range(0, this.sounds.Count)];
		base.audio.Play();
	}
	private void Update()
	{
		if (!base.audio.isPlaying)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
