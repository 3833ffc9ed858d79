using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the fear meter and the camera effects: vignette alpha and field of view are pushed toward
/// targets every repaint, and scare, objective and faint events move the meter between levels.
/// </summary>
public class SanityManager : MonoBehaviour
{
	public enum SanityLevel
	{
		/// <summary>
		/// Enum values are the meter thresholds that ScareCharacter and Faint snap the meter to.
		/// </summary>
		Sane = 1,
		Scared = 150,
		Terrified = 500,
		Insane = 900
	}
	/// <summary>
	/// Each value is the amount ScareCharacter adds to the meter.
	/// </summary>
	public enum ScareType
	{
		Weak = 15,
		Strong = 50,
		Chase = 100
	}
	/// <summary>
	/// Each value is the amount ObjectiveDone subtracts from the meter.
	/// </summary>
	public enum ObjectiveType
	{
		Paper = 75,
		Glowsticks = 200,
		Keys = 300
	}
	private static SanityManager instance;
	[SerializeField]
	private SanityLevel _sanityLevel;
	public Texture2D vignetteTexture;
	private int _drawDepth = -1000;
	private float _effectSpeed = 0.5f;
	public float _alpha = 0.1f;
	public float _sanityValue;
	/// <summary>
	/// Either +1 or -1: whether the vignette alpha rises or falls each repaint.
	/// </summary>
	private float _fadeDirAlpha = 1f;
	private float _fadeDirFOV = -1f;
	private float _defaultCalmdownSpeed = 0.05f;
	private float _defaultScaredSpeed = 0.6f;
	/// <summary>
	/// Extra alpha headroom above the floor while fading in; 1 during a chase, 0 after CalmDown.
	/// </summary>
	private float _chaseAlpha;
	private int _maxCameraFov = 90;
	/// <summary>
	/// Upper FOV clamp, set from the scare's target FOV by CharacterStressed.
	/// </summary>
	private int _curMaxFov = 90;
	private int _minCameraFov = 60;
	/// <summary>
	/// Vignette floor per level: 0 Sane, 0.25 Scared, 0.5 Terrified, 0.75 Insane.
	/// </summary>
	private float _minAlpha;
	private Transform _player;
	private AudioSource _audio;
	public static SanityManager Instance
	{
		get
		{
			return instance;
		}
	}
	public SanityLevel CharacterSanityLevel
	{
		get
		{
			return this._sanityLevel;
		}
		set
		{
			this._sanityLevel = value;
		}
	}
	private void Awake()
	{
		instance = this;
	}
	private void Start()
	{
		this._player = GameObject.FindGameObjectWithTag("Player").transform;
		this._alpha = 0.1f;
		this._sanityLevel = SanityLevel.Sane;
		this._audio = base.audio;
		this._audio.clip = AudioManager.Instance.ChaseSFX.Clip;
		this._audio.volume = AudioManager.Instance.ChaseSFX.Volume;
		// Sets both fade directions to -1 so the effects begin settling at their floors.
		this.CalmDown();
	}
	private void OnGUI()
	{
		// OnGUI runs for every GUI event; the effects advance once a frame, on its repaint.
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}
		// The meter creeps up by one per second.
		this._sanityValue += Time.deltaTime;
		if (this._player == null)
		{
			return;
		}
		this._alpha += this._fadeDirAlpha * this._effectSpeed * Time.deltaTime;
		// Falling alpha is clamped between the floor (level minimum plus faint progress) and 1.
		// Rising alpha is capped at floor plus _chaseAlpha, so outside a chase it stays pinned at
		// the floor.
		if (this._fadeDirAlpha == -1f)
		{
			this._alpha = Mathf.Clamp(this._alpha, this._minAlpha + this._player.GetComponent<PlayerController>().getFaintProgress(), 1f);
		}
		else
		{
			this._alpha = Mathf.Clamp(this._alpha, this._minAlpha + this._player.GetComponent<PlayerController>().getFaintProgress(), this._minAlpha + this._player.GetComponent<PlayerController>().getFaintProgress() + this._chaseAlpha);
		}
		// The FOV rate is 40 times the effect speed, e.g. 24 degrees per second at 0.6, while the
		// speed of 10 used for weak scares reaches the cap almost at once.
		base.camera.fieldOfView += this._fadeDirFOV * this._effectSpeed * 40f * Time.deltaTime;
		base.camera.fieldOfView = Mathf.Clamp(base.camera.fieldOfView, this._minCameraFov, this._curMaxFov);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, this._alpha);
		// Lower depth draws on top, so -1000 puts the vignette over most other OnGUI output.
		GUI.depth = this._drawDepth;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.vignetteTexture);
	}
	private void CalmDown()
	{
		DebugManager.Instance.EffectsDebug("Camera effects returning to normal");
		// At 0.05 the FOV shrinks 2 degrees per second and alpha falls 0.05 per second.
		this._effectSpeed = this._defaultCalmdownSpeed;
		this._chaseAlpha = 0f;
		this._fadeDirAlpha = -1f;
		this._fadeDirFOV = -1f;
	}
	private void CharacterStressed(bool beingChased, int fov, float speed)
	{
		DebugManager.Instance.EffectsDebug("Starting character stressed event");
		this._effectSpeed = speed;
		this._curMaxFov = fov;
		this._fadeDirFOV = 1f;
		if (beingChased)
		{
			this._fadeDirAlpha = 1f;
			this._chaseAlpha = 1f;
			DebugManager.Instance.EffectsDebug("Starting chase effect");
			base.StartCoroutine("ChaseRoutine");
		}
		else
		{
			// Restarting the timer means repeated scares extend the eight-second stressed state
			// rather than stacking several CalmDown calls.
			base.StopCoroutine("SanityTimer");
			base.StartCoroutine("SanityTimer");
		}
	}
	public void StopChasing()
	{
		DebugManager.Instance.EffectsDebug("Stopping chase effect");
		Camera.main.GetComponent<CameraShake>().StopChaseShakeEffect();
		base.StopCoroutine("ChaseRoutine");
		// Restores the volume ChaseRoutine may have lowered mid-sequence.
		this._audio.volume = AudioManager.Instance.ChaseSFX.Volume;
		this._player.GetComponent<PlayerController>().BeingChased = false;
		this.CalmDown();
	}
	private IEnumerator SanityTimer()
	{
		yield return new WaitForSeconds(8f);
		this.CalmDown();
	}
	private IEnumerator ChaseRoutine()
	{
		float initVolume = this._audio.volume;
		// Four beats 2 s apart: shake 3, 1.5, 3, 1.5, and volume init, init/1.5, init/2, init/2.5.
		for (int i = 0; i < 4; i++)
		{
			Camera.main.GetComponent<CameraShake>().ChaseShake(3f / (i % 2 + 1), 3f);
			this._audio.volume = initVolume / (i / 2f + 1f);
			this._audio.PlayOneShot(this._audio.clip);
			yield return new WaitForSeconds(2f);
		}
		this._audio.volume = initVolume;
		if (this._player)
		{
			this._player.GetComponent<PlayerController>().BeingChased = false;
		}
		DebugManager.Instance.PlayerDebug("Setting being chased to false");
		this.CalmDown();
	}
	private IEnumerator ChaseTimer(float sec)
	{
		yield return new WaitForSeconds(sec);
		// The delayed chase uses the current level's full _maxCameraFov.
		this.CharacterStressed(true, this._maxCameraFov, this._defaultScaredSpeed);
	}
	public void ScareCharacter(ScareType sT)
	{
		DebugManager.Instance.SanityDebug("Increase sanity with scare of type: " + sT);
		// At most one level is gained per call: each branch requires the level just below and
		// snaps the meter to the new threshold. Example: Sane at 140 plus Strong (50) gives 190,
		// so the level becomes Scared and the meter drops to 150. Sane at 600 still only reaches
		// Scared.
		this._sanityValue += (int)sT;
		DebugManager.Instance.SanityDebug("\tSanity is now at " + this._sanityValue);
		if (this._sanityValue >= (int)SanityLevel.Insane && this._sanityLevel == SanityLevel.Terrified)
		{
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().GoInsane();
			base.camera.GetComponent<CameraShake>().InsaneShake(0.2f);
			this._minCameraFov = 100;
			this._maxCameraFov = 130;
			this._sanityValue = (int)SanityLevel.Insane;
			this._sanityLevel = SanityLevel.Insane;
			DebugManager.Instance.SanityDebug("\tSanity reached level of " + this._sanityLevel);
			this._minAlpha = 0.75f;
			DebugManager.Instance.EffectsDebug("Changing camera FOV and vignette effect to " + this._sanityLevel + " level");
			AudioManager.Instance.ChangeAmbientSound(SanityLevel.Insane);
		}
		else if (this._sanityValue >= (int)SanityLevel.Terrified && this._sanityLevel == SanityLevel.Scared)
		{
			this._minCameraFov = 85;
			this._maxCameraFov = 115;
			this._sanityValue = (int)SanityLevel.Terrified;
			this._sanityLevel = SanityLevel.Terrified;
			DebugManager.Instance.SanityDebug("\tSanity reached level of " + this._sanityLevel);
			this._minAlpha = 0.5f;
			DebugManager.Instance.EffectsDebug("Changing camera FOV and vignette effect to " + this._sanityLevel + " level");
			AudioManager.Instance.ChangeAmbientSound(SanityLevel.Terrified);
		}
		else if (this._sanityValue >= (int)SanityLevel.Scared && this._sanityLevel == SanityLevel.Sane)
		{
			this._minCameraFov = 70;
			this._maxCameraFov = 100;
			this._sanityValue = (int)SanityLevel.Scared;
			this._sanityLevel = SanityLevel.Scared;
			DebugManager.Instance.SanityDebug("\tSanity reached level of " + this._sanityLevel);
			this._minAlpha = 0.25f;
			DebugManager.Instance.EffectsDebug("Changing camera FOV and vignette effect to " + this._sanityLevel + " level");
			AudioManager.Instance.ChangeAmbientSound(SanityLevel.Scared);
		}
		// Runs after any level change, so the stress FOV derives from the new level's
		// _maxCameraFov.
		switch (sT)
		{
		case ScareType.Weak:
			this.CharacterStressed(false, this._maxCameraFov - 20, 10f);
			break;
		case ScareType.Strong:
			BreathManager.Instance.PlayBreath(BreathType.Frighten);
			this.CharacterStressed(false, this._maxCameraFov - 10, this._defaultScaredSpeed);
			break;
		case ScareType.Chase:
			DebugManager.Instance.PlayerDebug("Setting being chased variable to true");
			GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().BeingChased = true;
			base.StartCoroutine(this.ChaseTimer(1f));
			break;
		}
	}
	public void Faint()
	{
		// Falls back to the Scared state, with the same values the Scared branch of ScareCharacter
		// sets.
		this._sanityLevel = SanityLevel.Scared;
		this._sanityValue = (int)SanityLevel.Scared;
		GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().StopSlowCamera();
		base.camera.GetComponent<CameraShake>().StopInsaneShakeEffect();
		this._minAlpha = 0.25f;
		this._minCameraFov = 70;
		this._maxCameraFov = 100;
		AudioManager.Instance.ChangeAmbientSound(SanityLevel.Scared);
	}
	public void ObjectiveDone(ObjectiveType objType)
	{
		// Only the meter drops; the level is never lowered here, and the meter can go below its
		// threshold or below zero.
		this._sanityValue -= (int)objType;
		DebugManager.Instance.SanityDebug("Decreasing sanity level by " + (int)objType + " now:" + this._sanityValue);
	}
	public void IncreaseSanityLevel()
	{
		// Adding 1000 puts the meter past every threshold, so the weak scare raises exactly one
		// level and snaps the meter back, e.g. Scared at 200 becomes Terrified at 500.
		this._sanityValue += 1000f;
		this.ScareCharacter(ScareType.Weak);
	}
}
