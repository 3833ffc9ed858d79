using UnityEngine;

/// <summary>
/// One layer of the fear ambience.
/// </summary>
public class InsanitySound : MonoBehaviour
{
	public float FadeTime;
	public float MaxVolume;
	public SanityManager.SanityLevel SanityLevel;

	public void NewVolume(float volume)
	{
	}
}
