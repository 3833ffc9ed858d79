using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loops an ambient clip by crossfading: shortly before the end a new copy with random pitch and
/// volume fades in while this one fades out and destroys itself.
/// </summary>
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
		// Fires FadeTime before the clip ends; dividing by pitch converts clip length to real
		// playing time.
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
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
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
		this._audio.volume = this.MaxVolume;
		yield break;
	}
	private void Loop()
	{
		// Guards against a second crossfade if Loop is called again during the fade out.
		if (this._fading)
		{
			return;
		}
		base.StartCoroutine("FadeOutSound");
		GameObject gameObject = new GameObject(base.gameObject.name);
		gameObject.transform.parent = base.transform.parent;
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = this._audio.clip;
		// Starts silent so its own Start fades it in from zero.
		audioSource.volume = 0f;
		audioSource.loop = false;
		audioSource.playOnAwake = false;
		audioSource.pitch = AudioManager.Instance.BasePitchRandom.GetRandom();
		AmbExternalSound ambExternalSound = gameObject.AddComponent<AmbExternalSound>();
		ambExternalSound.FadeTime = this.FadeTime;
		ambExternalSound.MaxVolume = AudioManager.Instance.BaseVolumeRandom.GetRandom();
	}
}
