/*
 * Plays an ambient clip endlessly by crossfading copies of itself. Each instance fades in, and
 * shortly before its clip ends it fades out and destroys its own object. At the same moment it
 * spawns a sibling with a fresh AudioSource and a new AmbExternalSound at a random pitch and
 * volume, and that sibling repeats the cycle.
 */
using System.Collections;
using UnityEngine;

public class AmbExternalSound : MonoBehaviour
{
	public float FadeTime;
	public float MaxVolume;
	private bool _fading;
	private AudioSource _audio;
	private void Start()
	{
		this._fading = false;
		this._audio = base.audio;
		this._audio.Play();
		base.StartCoroutine("FadeInSound");
		// Pitch scales playback speed, e.g. a 20 s clip, FadeTime 4 and pitch 1.25 give (20 - 4) /
		// 1.25 = 12.8 s, so the fade-out ends as the clip does.
		base.Invoke("Loop", (this._audio.clip.length - this.FadeTime) / this._audio.pitch);
	}
	private IEnumerator FadeOutSound()
	{
		this._fading = true;
		float t = 0f;
		float fadeOutFrom = this._audio.volume;
		while (t < 1f)
		{
			this._audio.volume = Mathf.Lerp(fadeOutFrom, 0f, t);
			t += Time.deltaTime / this.FadeTime;
			yield return null;
		}
		Object.Destroy(base.gameObject);
	}
	private IEnumerator FadeInSound()
	{
		float t = 0f;
		float fadeInFrom = this._audio.volume;
		while (t < 1f)
		{
			this._audio.volume = Mathf.Lerp(fadeInFrom, this.MaxVolume, t);
			t += Time.deltaTime / this.FadeTime;
			yield return null;
		}
		// The loop exits before Lerp reaches t = 1, so the final volume is set exactly here.
		this._audio.volume = this.MaxVolume;
	}
	private void Loop()
	{
		if (this._fading)
		{
			return;
		}
		base.StartCoroutine("FadeOutSound");
		GameObject copy = new GameObject(base.gameObject.name);
		copy.transform.parent = base.transform.parent;
		AudioSource source = copy.AddComponent<AudioSource>();
		source.clip = this._audio.clip;
		// Starting at 0 makes the copy's own fade-in rise from silence.
		source.volume = 0f;
		source.loop = false;
		source.playOnAwake = false;
		source.pitch = AudioManager.Instance.BasePitchRandom.GetRandom();
		AmbExternalSound sound = copy.AddComponent<AmbExternalSound>();
		sound.FadeTime = this.FadeTime;
		sound.MaxVolume = AudioManager.Instance.BaseVolumeRandom.GetRandom();
	}
}
