using System.Collections;
using UnityEngine;

/// <summary>
/// The dirt tunnel's or the generator's sound: fades in to MaxVolume over FadeTime and loops until
/// FadeOut fades it away and removes it.
/// </summary>
public class SpecialTunnelSound : MonoBehaviour
{
	public enum SpecialTunnelSoundType { DirtTunnel, Generator }

	public float FadeTime;
	public float MaxVolume;
	public SpecialTunnelSoundType Type;

	private void Start()
	{
		base.audio.loop = true;
		base.audio.Play();
		base.StartCoroutine(this.Fade(this.MaxVolume, this.FadeTime, false));
	}

	public void FadeOut(float seconds)
	{
		DebugManager.Instance.SoundDebug("Fading out the " + this.Type + " sound over " + seconds + " s");
		base.StopAllCoroutines();
		base.StartCoroutine(this.Fade(0f, seconds, true));
	}

	// Lerps the volume to the target; a fade out ends by removing the sound.
	private IEnumerator Fade(float volume, float seconds, bool remove)
	{
		float from = base.audio.volume;
		for (float t = 0f; t < 1f; t += Time.deltaTime / seconds)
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
}
