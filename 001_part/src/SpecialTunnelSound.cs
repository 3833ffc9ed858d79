using UnityEngine;

/// <summary>
/// The dirt tunnel's or the generator's sound.
/// </summary>
public class SpecialTunnelSound : MonoBehaviour
{
	public enum SpecialTunnelSoundType { DirtTunnel, Generator }

	public float FadeTime;
	public float MaxVolume;
	public SpecialTunnelSoundType Type;

	public void FadeOut(float seconds)
	{
	}
}
