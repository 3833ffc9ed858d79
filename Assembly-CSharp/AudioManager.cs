/*
 * Runs the scene's audio and is reached through the static Instance set in Awake. Start builds one
 * silent insanity layer under the "AmbientInternal" child and one base source per BaseSounds clip
 * under "AmbientExternal", then caches the child transforms used for environment, creature and
 * explosion sounds, so it must run before the Play methods that use them. ChangeAmbientSound adds
 * a layer object per sanity level, hands fading to an InsanitySound component and rescales the
 * earlier layers. Update plays a random environment sound behind the camera once Scared has been
 * reached. Dirt tunnel and generator sounds share one _specialTunnelSound slot, and dirt tunnel
 * triggers are counted so overlapping triggers start and fade it once.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// The AudioSource on this object, used for every non-positional one-shot below.
    /// </summary>
    private AudioSource _audioSource;
	
	[Space(10)]
	[Header("Insanity Sound Settings")]
	public SoundV InsanityLevel1;
	public SoundV InsanityLevel2;
	public SoundV InsanityLevel3;
	public SoundV InsanityLevel4;
	/// <summary>
	/// Each MaxVolume scales the layers' own SoundV volumes for the highest level reached; at
	/// Terrified, layer 1 plays toward InsanityLevel1.Volume * Insanity3MaxVolume.
	/// </summary>
	[Range (0.0f,1.0f)] public float Insanity1MaxVolume;
	[Range (0.0f,1.0f)] public float Insanity2MaxVolume;
	[Range (0.0f,1.0f)] public float Insanity3MaxVolume;
	[Range (0.0f,1.0f)] public float Insanity4MaxVolume;
	
	public float InsanityFadeTime;
	
	private Transform _insanityParentTransform;
	/// <summary>
	/// Per-level layer objects; null means that level has no layer yet, which ChangeAmbientSound
	/// checks so a level is never built twice.
	/// </summary>
	private GameObject _insanity1AS = null;
	private GameObject _insanity2AS = null;
	private GameObject _insanity3AS = null;
	private GameObject _insanity4AS = null;
	
	[Space(10)]
	[Header("Ambient External Settings")]
	public List<AudioClip> BaseSounds;
	
	public float BaseFadeTime;
	public VolumeRandom BaseVolumeRandom;
	public PitchRandom BasePitchRandom;
	
	public List<SoundV> DirtTunnelSounds;
	public List<SoundV> GeneratorRoomSounds;

	private GameObject _specialTunnelSound = null;
	/// <summary>
	/// Dirt tunnel triggers the player is inside; the tunnel sound starts when this goes from empty
	/// to one entry and fades when it empties again.
	/// </summary>
	private List<GameObject> _soundTriggerList;
	
	private Transform _ambientExternalTransform;

	[Space(10)]
	[Header("Environtment Sounds")]
	public List<SoundV> EnvSounds;
	public TimeRandom EnvRandomTime;

	/// <summary>
	/// Stays false until the first change to Scared; _envTimer then holds the Time.time at which
	/// the next environment sound is due.
	/// </summary>
	private bool _playEnv = false;
	private float _envTimer;

	private AudioSource _envAudioSource;
	
	[Space(10)]	
	[Header("Other Sounds")]
	public List<SoundV> ExplosionSounds;
	private Transform _explosionSound;
	private Transform _creatureSound;
	
	public SoundV EarsRinging;
	public SoundV ChaseSFX;
	public AudioClip airBlast;
    public AudioClip waterPipe;
    public AudioClip neckBreak;
    public AudioClip fallDownSound;
	public AudioClip glowstickCrack;
    public AudioClip paperGrab;
    public AudioClip glowstickGrab;
    public AudioClip keysGrab;

	public bool muteSound = false;
	
	private static AudioManager instance = null;
	public static AudioManager Instance
	{
		get{ return instance; }
	}
	
	void Awake()
	{
		instance = this;
		_playEnv = false;
		muteSound = false;
		// The legacy audio shortcut returns the AudioSource on this GameObject.
		_audioSource = audio;
		_soundTriggerList = new List<GameObject>();
	}
    
    // Use this for initialization
	void Start ()
	{
		StartInsanitySound();
		StartBaseSounds();
		StartEnvironmentSounds();
		
		// These lookups use _ambientExternalTransform, which StartBaseSounds sets, so the order of
		// the calls above matters.
		_creatureSound = _ambientExternalTransform.FindChild("CreatureSound");
		_explosionSound = _ambientExternalTransform.FindChild("ExplosionSound");
	}

	void StartEnvironmentSounds()
	{
		// One cached source is reused and moved for every environment sound.
		_envAudioSource = _ambientExternalTransform.FindChild("EnvironmentSound").audio;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While muted even the timer check is skipped, so an overdue sound plays on the first
		// frame after unmuting.
		if(muteSound) return;

		if(_playEnv && _envTimer < Time.time)
		{
			SoundV sv = EnvSounds[Random.Range(0,EnvSounds.Count)];

			_envAudioSource.clip = sv.Clip;
			_envAudioSource.volume = sv.Volume;

			// Taking the camera's pose and then translating -10 on local z places the source 10
			// units behind where the camera faces.
			_envAudioSource.transform.rotation = Camera.main.transform.rotation;
			_envAudioSource.transform.position = Camera.main.transform.position;
			_envAudioSource.transform.Translate(new Vector3(0,0,-10));

			_envAudioSource.Play();
			// With Time.time 50 and a random delay of 12, the next sound is due at 62.
			_envTimer = Time.time + EnvRandomTime.GetRandom();
		}
	}

	public void PlayGlowstickCrack()
	{
		DebugManager.Instance.SoundDebug("Playing glowsticks crack sound");
		_audioSource.PlayOneShot(glowstickCrack);
	}

	public void PlayEarsRingingSound()
	{
		DebugManager.Instance.SoundDebug("Playing ears ringing sound");
		_audioSource.PlayOneShot(EarsRinging.Clip,EarsRinging.Volume);
	}
	
	public void PlayFallDownSound()
	{
		DebugManager.Instance.SoundDebug("Playing fall down sound");
		_audioSource.PlayOneShot(fallDownSound);
	}
	
	public void PlayAirBlast()
	{
		DebugManager.Instance.SoundDebug("Playing air blast sound");
		_audioSource.PlayOneShot(airBlast);
	}
    
    public void PlayWaterPipe()
    {
        DebugManager.Instance.SoundDebug("Playing water pipe burst sound");
		_audioSource.PlayOneShot(waterPipe);
    }
	
	public void PlayNeckBreak()
	{
		DebugManager.Instance.SoundDebug("Playing neck break sound");
		_audioSource.PlayOneShot(neckBreak);
	}
    
    public void PlayPaperGrab()
    {
        DebugManager.Instance.SoundDebug("Playing paper grab sound");
		_audioSource.PlayOneShot(paperGrab);
    }
    
    public void PlayGlowstickGrab()
    {
        DebugManager.Instance.SoundDebug("Playing glowstick grab sound");
		_audioSource.PlayOneShot(glowstickGrab);
    }
    
    public void PlayKeysGrab()
    {
        DebugManager.Instance.SoundDebug("Playing keys grab sound");
		_audioSource.PlayOneShot(keysGrab);
    }
    
    public void PlayExplosion(Vector3 soundPos)
	{
		DebugManager.Instance.SoundDebug("Playing explosion sound");
		
		// The int overload of Random.Range excludes the upper bound, so any index 0..Count-1 can
		// be picked; an empty list throws.
		SoundV sv = ExplosionSounds[Random.Range(0,ExplosionSounds.Count)];
		
		_explosionSound.position = soundPos;
		AudioSource soundSource = _explosionSound.audio;
		soundSource.clip = sv.Clip;
		soundSource.volume = sv.Volume;
		
		soundSource.Play();
		// Ears ringing starts halfway through the explosion clip, e.g. 2 s into a 4 s clip.
		Invoke("PlayEarsRingingSound",soundSource.clip.length*0.5f);
	}
    
    public void PlayScreamSound(Vector3 soundPos)
	{
		CreatureSound cs = MapManager.Instance.CreatureGO.GetComponent<CreatureSound>();
		
		// The cooldown lives on the creature's CreatureSound component; requests before it expires
		// are dropped.
		if(Time.time < cs.NextScreamTimer) return;
		
		SoundV sv = cs.ScreamSounds[Random.Range(0,cs.ScreamSounds.Count)];
		
		_creatureSound.position = soundPos;
		_creatureSound.audio.clip = sv.Clip;
		_creatureSound.audio.volume = sv.Volume;
		_creatureSound.audio.Play();
		
		// The next scream waits for this clip plus a random delay: now 30 + delay 5 + clip 3 gives
		// 38.
		cs.NextScreamTimer = Time.time + cs.ScreamDelay.GetRandom() + sv.Clip.length;
	}
	
	//------------------------------------------------------------------------------
	//CREATE NEW INSANITY SOUND ON PLAYER
	public void ChangeAmbientSound(SanityManager.SanityLevel sanity)
	{
		DebugManager.Instance.SoundDebug("Changing ambient sound to "+sanity+" level");
		
		GameObject newAmbient = null;
		AudioSource newAmbientAS = null;
		float maxVol = 1f;
		
		// A level's layer is only built while its slot is null, so repeating a level adds nothing,
		// though Scared still runs its own checks below.
		switch(sanity)
		{
			case SanityManager.SanityLevel.Sane:
				if(_insanity1AS == null)
				{
					newAmbient = new GameObject("InsanityLevel1");
					newAmbientAS = newAmbient.AddComponent<AudioSource>();
					newAmbientAS.clip = InsanityLevel1.Clip;
					
					_insanity1AS = newAmbient;
					maxVol = InsanityLevel1.Volume * Insanity1MaxVolume;
				}
				break;
			case SanityManager.SanityLevel.Scared:
				// Environment sounds are switched on the first time Scared is reached and stay on;
				// the first one waits a random delay.
				if(!_playEnv)
				{
					_playEnv = true;
					_envTimer = Time.time + EnvRandomTime.GetRandom();
				}

				if(_insanity2AS == null)
				{
					newAmbient = new GameObject("InsanityLevel2");
					newAmbientAS = newAmbient.AddComponent<AudioSource>();
					newAmbientAS.clip = InsanityLevel2.Clip;
					_insanity2AS = newAmbient;
					maxVol = InsanityLevel2.Volume * Insanity2MaxVolume;
					
					// Layer 1 must already exist, which the Sane call from Start ensures;
					// otherwise GetComponent on null throws.
					_insanity1AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel1.Volume * Insanity2MaxVolume);
				}
				
				// Runs only when a layer 4 exists: layers 3 and 4 are destroyed and layers 1 and 2
				// go back to the Scared scaling.
				if(_insanity4AS!=null)
				{
					Destroy(_insanity3AS);
					Destroy(_insanity4AS);
					_insanity1AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel1.Volume * Insanity2MaxVolume);
					_insanity2AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel2.Volume * Insanity2MaxVolume);
				}
				
				break;
			case SanityManager.SanityLevel.Terrified:
				if(_insanity3AS == null)
				{
					newAmbient = new GameObject("InsanityLevel3");
					newAmbientAS = newAmbient.AddComponent<AudioSource>();
					newAmbientAS.clip = InsanityLevel3.Clip;
					_insanity3AS = newAmbient;
					maxVol = InsanityLevel3.Volume * Insanity3MaxVolume;
					
					// Layers 1 and 2 must exist, so Terrified relies on Sane and Scared having
					// been reached first.
					_insanity1AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel1.Volume * Insanity3MaxVolume);
					_insanity2AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel2.Volume * Insanity3MaxVolume);
				}
				break;
			case SanityManager.SanityLevel.Insane:
				if(_insanity4AS == null)
				{
					newAmbient = new GameObject("InsanityLevel4");
					newAmbientAS = newAmbient.AddComponent<AudioSource>();
					newAmbientAS.clip = InsanityLevel4.Clip;
					_insanity4AS = newAmbient;
					maxVol = InsanityLevel4.Volume * Insanity4MaxVolume;
					
					_insanity1AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel1.Volume * Insanity4MaxVolume);
					_insanity2AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel2.Volume * Insanity4MaxVolume);
					_insanity3AS.GetComponent<InsanitySound>().NewVolume(InsanityLevel3.Volume * Insanity4MaxVolume);
				}
				break;
		}
		
		// Each new layer starts silent and non-looping and its InsanitySound gets the fade time,
		// level and target volume; InsanityLevel2.Volume 0.8 with Insanity2MaxVolume 0.5 gives
		// MaxVolume 0.4.
		if(newAmbient!=null)
		{
			newAmbient.transform.parent = _insanityParentTransform;
			newAmbientAS.volume = 0;
			newAmbientAS.loop = false;
			newAmbientAS.playOnAwake = false;
			InsanitySound insS = newAmbient.AddComponent<InsanitySound>();
			insS.FadeTime = InsanityFadeTime;
			insS.SanityLevel = sanity;
			insS.MaxVolume = maxVol;
		}
	}
	
	/// <summary>
	/// Stores the given object, which may be null, as a level's layer so the null checks in
	/// ChangeAmbientSound use it.
	/// </summary>
	public void UpdateInsanitySound(SanityManager.SanityLevel level, GameObject sound)
	{
		switch(level)
		{
			case SanityManager.SanityLevel.Sane:
				_insanity1AS = sound;
				break;
			case SanityManager.SanityLevel.Scared:
				_insanity2AS = sound;
				break;
			case SanityManager.SanityLevel.Terrified:
				_insanity3AS = sound;
				break;
			case SanityManager.SanityLevel.Insane:
				_insanity4AS = sound;
				break;
		}
	}

	private void StartInsanitySound()
	{
		// Must be set before ChangeAmbientSound parents the first layer here.
		_insanityParentTransform = transform.FindChild("AmbientInternal");
		ChangeAmbientSound(SanityManager.SanityLevel.Sane);
	}
	
	//------------------------------------------------------------------------------
	//Ambient external sound
	private void StartBaseSounds()
	{
		_ambientExternalTransform = transform.FindChild("AmbientExternal");
		Transform baseTransform = _ambientExternalTransform.FindChild("BaseSounds");

		for(int i = 0; i < BaseSounds.Count; ++i)
		{
			// Objects are named Base1, Base2 and so on; each gets a random pitch now and a random
			// target volume for AmbExternalSound.
			GameObject baseClone = new GameObject("Base"+(i+1));
			baseClone.transform.parent = baseTransform;
			
			AudioSource baseClonesAS = baseClone.AddComponent<AudioSource>();
			baseClonesAS.clip = BaseSounds[i];
			baseClonesAS.volume = 0;
			baseClonesAS.loop = false;
			baseClonesAS.playOnAwake = false;
			baseClonesAS.pitch = BasePitchRandom.GetRandom();
			
			AmbExternalSound amExtSound = baseClone.AddComponent<AmbExternalSound>();
			amExtSound.FadeTime = BaseFadeTime;
			amExtSound.MaxVolume = BaseVolumeRandom.GetRandom();
		}
	}

	public void EnterDirtTunnel(GameObject coll)
	{
		// Only the first trigger entered starts the sound; List.Remove takes out one occurrence,
		// so each Enter needs a matching Leave.
		if(_soundTriggerList.Count == 0)
			StartDirtTunnel();
		_soundTriggerList.Add(coll);
	}
	
	public void StartDirtTunnel()
	{
		// The current special sound fades over 1 s and is replaced in the slot by the new one.
		if(_specialTunnelSound != null)
		{
			_specialTunnelSound.GetComponent<SpecialTunnelSound>().FadeOut(1.0f);
		}
		
		GameObject dirtTunnel = new GameObject("DirtTunnel");
		dirtTunnel.transform.parent = _ambientExternalTransform;
		
		AudioSource dirtTunnelAS = dirtTunnel.AddComponent<AudioSource>();

		SoundV sv = DirtTunnelSounds[Random.Range(0,DirtTunnelSounds.Count)];
		dirtTunnelAS.clip = sv.Clip;
		dirtTunnelAS.volume = 0;
		dirtTunnelAS.loop = false;
		dirtTunnelAS.playOnAwake = false;

		SpecialTunnelSound tunnelSounds = dirtTunnel.AddComponent<SpecialTunnelSound>();
		tunnelSounds.FadeTime = BaseFadeTime;
		tunnelSounds.MaxVolume = sv.Volume;
		tunnelSounds.Type = SpecialTunnelSound.SpecialTunnelSoundType.DirtTunnel;
		
		_specialTunnelSound = dirtTunnel;
	}
	
	public void LeaveDirtTunnel(GameObject coll)
	{
		_soundTriggerList.Remove(coll);
		// Fades whatever special sound is current, a generator one included, once no dirt tunnel
		// trigger remains.
		if(_specialTunnelSound != null && _soundTriggerList.Count == 0)
		{
			_specialTunnelSound.GetComponent<SpecialTunnelSound>().FadeOut(2f);
		}
	}
	
	public void StartGeneratorSound()
	{
		// Same replacement as StartDirtTunnel: the old sound fades over 1 s and the slot points to
		// the new one.
		if(_specialTunnelSound != null)
		{
			_specialTunnelSound.GetComponent<SpecialTunnelSound>().FadeOut(1.0f);
		}
		
		GameObject generatorSound = new GameObject("Generator");
		generatorSound.transform.parent = _ambientExternalTransform;
		
		AudioSource generatorAS = generatorSound.AddComponent<AudioSource>();

		SoundV sv = GeneratorRoomSounds[Random.Range(0,GeneratorRoomSounds.Count)];
		generatorAS.clip = sv.Clip;
		generatorAS.volume = 0;
		generatorAS.loop = false;
		generatorAS.playOnAwake = false;

		SpecialTunnelSound tunnelSounds = generatorSound.AddComponent<SpecialTunnelSound>();
		tunnelSounds.FadeTime = BaseFadeTime;
		tunnelSounds.MaxVolume = sv.Volume;
		tunnelSounds.Type = SpecialTunnelSound.SpecialTunnelSoundType.Generator;
		
		_specialTunnelSound = generatorSound;
	}
	
	public void StopGeneratorSound()
	{
		// Fades over 2 s; the slot keeps its reference afterwards.
		if(_specialTunnelSound != null)
		{
			_specialTunnelSound.GetComponent<SpecialTunnelSound>().FadeOut(2f);
		}
	}
}
