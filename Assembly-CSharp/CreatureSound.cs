using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The creature's screams and the shared time before the next one may play.
/// </summary>
public class CreatureSound : MonoBehaviour
{
	public List<SoundV> ScreamSounds;
	public TimeRandom ScreamDelay;
	public float NextScreamTimer;
}
