using System.Collections;
using UnityEngine;

/// <summary>
/// One layer of the fear ambience: fades in to MaxVolume, moves to each new volume over FadeTime,
/// and FadeTime before its clip ends crossfades to a fresh copy that takes its place in AudioManager.
/// </summary>
public class InsanitySound : MonoBehaviour
{
	public float FadeTime;
	public float MaxVolume;
	public SanityManager.SanityLevel SanityLevel;

	private void Start()
	{
		base.audio.Play();
		base.StartCoroutine(this.Fade(this.MaxVolume, false));
		base.Invoke("Loop", base.audio.clip.length - this.FadeTime);
	}

	public void NewVolume(float volume)
	{
		this.MaxVolume = volume;
		base.StopAllCoroutines();
		base.StartCoroutine(this.Fade(volume, false));
	}

	// Lerps the volume to the target over FadeTime; the old copy is removed at the end of its fade.
	private IEnumerator Fade(float volume, bool remove)
	{
		float from = base.audio.volume;
		for (float t = 0f; t < 1f; t += Time.deltaTime / this.FadeTime)
		{
			base.audio.volume = Mathf.Lerp(from, volume, t);
			yield return null;
		}
		base.audio.volume = volume;
		if (remove)
		{
			Object.Destroy(base.gameObject);
		}
	}

	private void Loop()
	{
		base.StopAllCoroutines();
		base.StartCoroutine(this.Fade(0f, true));
		GameObject copy = new GameObject(base.gameObject.name);
		copy.transform.parent = base.transform.parent;
		AudioSource source = copy.AddComponent<AudioSource>();
		source.clip = base.audio.clip;
		source.volume = 0f;
		source.loop = false;
		source.playOnAwake = false;
		InsanitySound sound = copy.AddComponent<InsanitySound>();
		sound.FadeTime = this.FadeTime;
		sound.MaxVolume = this.MaxVolume;
		sound.SanityLevel = this.SanityLevel;
		AudioManager.Instance.UpdateInsanitySound(this.SanityLevel, copy);
	}
}
