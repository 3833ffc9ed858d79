/*
 * Plays the player's breathing on a single AudioSource. A coroutine started in Start repeats
 * normal breaths while the player is Sane and scared breaths at any other sanity level, pausing
 * while running, and PlayBreath interrupts it with triggered breaths. Both paths write
 * _playBreathsTimer, so a triggered breath pushes back the next repeating one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BreathManager : MonoBehaviour
{
	public static BreathManager Instance {get;private set;}
	
	void Awake()
	{
		Instance = this;
	}
	
	[Header("Repeating breaths")]
	[Space(10)]
	public List<SoundV> NormalBreaths;
	public TimeRandom NormalRepeatDelay;
	
	public List<SoundV> ScaredBreaths;
	public TimeRandom ScaredRepeatDelay;
	
	private float _playBreathsTimer;
	
	[Space(10)]
	[Header("Triggered breaths")]
	public List<SoundV> ExhaustedBreaths;
	public List<SoundV> FrightenBreaths;
	public List<SoundV> ChaseBreaths;
	public List<SoundV> ReliefBreaths;
	
	private float _reliefBreathTimer;
	
	private AudioSource _audio;
	private PlayerController _playerC;

	// Use this for initialization
	void Start ()
	{
		_audio = GetComponent<AudioSource>();
		// The parent object must carry a PlayerController, which the coroutine reads every frame.
		_playerC = transform.parent.GetComponent<PlayerController>();
		_playBreathsTimer = Time.time;
		_reliefBreathTimer = Time.time;
		StartCoroutine("RepeatBreathCoroutine");
	}
	
	IEnumerator RepeatBreathCoroutine ()
	{
		while(true)
		{
			// Waits for the timer and never starts a repeating breath while the player runs.
			if(Time.time > _playBreathsTimer && !_playerC.isRunning)
			{
				SoundV sv;
				float randomTime;
				
				if(SanityManager.Instance.CharacterSanityLevel == SanityManager.SanityLevel.Sane)
				{
					sv = NormalBreaths[Random.Range(0,NormalBreaths.Count)];
					randomTime = NormalRepeatDelay.GetRandom();
				}
				else
				{
					sv = ScaredBreaths[Random.Range(0,ScaredBreaths.Count)];
					randomTime = ScaredRepeatDelay.GetRandom();
				}
				
				_audio.Stop();
				_audio.volume = sv.Volume;
				_audio.clip = sv.Clip;
				_audio.Play();
				
				// Clip 2 s plus delay 3 s puts the next breath 5 s from now.
				_playBreathsTimer = Time.time + sv.Clip.length + randomTime;
			}
			yield return null;
		}
	}
	
	public void PlayBreath(BreathType type)
	{
		SoundV sv = null;
		
		switch(type)
		{
			case BreathType.Exhausted:
				sv = ExhaustedBreaths[Random.Range(0,ExhaustedBreaths.Count)];
				break;
			case BreathType.Frighten:
				sv = FrightenBreaths[Random.Range(0,FrightenBreaths.Count)];
				break;
			case BreathType.Chase:
				sv = ChaseBreaths[Random.Range(0,ChaseBreaths.Count)];
				break;
			case BreathType.Relief:
				// Relief breaths have their own cooldown; inside it sv stays null and nothing
				// plays.
				if(Time.time > _reliefBreathTimer)
				{
					sv = ReliefBreaths[Random.Range(0,ReliefBreaths.Count)];
					_reliefBreathTimer = Time.time + sv.Clip.length + NormalRepeatDelay.GetRandom();
				}
				break;
		}
		
		if(sv == null)
			return;
		
		_audio.Stop();
		_audio.volume = sv.Volume;
		_audio.clip = sv.Clip;
		_audio.Play();
		
		// Uses NormalRepeatDelay even at scared levels before repeating breaths resume.
		_playBreathsTimer = Time.time + sv.Clip.length + NormalRepeatDelay.GetRandom();
	}
}
