using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own state that the other scripts read and set.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public enum GlowstickState { Off, On }
	public enum FloorType { Concrete, Dirt, Water }

	public GlowstickState glowstickState = GlowstickState.Off;
	public FloorType currentFloortype = FloorType.Concrete;
	public bool isRunning;
	public bool BeingChased { get; set; }
	public float WalkSpeed = 2f;
	public float RunSpeed = 4f;
	public float InsaneSpeed = 1f;
	public float FaintTime = 5f;
	public float glowstickTime;
	// Degrees turned for one unit of a mouse axis, at the lowest and the highest sensitivity.
	public float MinLookSpeed = 1f;
	public float MaxLookSpeed = 10f;
	// A footstep each StepLength walked, drawn from the list of the floor underfoot.
	public float StepLength = 1.5f;
	public List<SoundV> ConcreteSteps;
	public List<SoundV> DirtSteps;
	public List<SoundV> WaterSteps;
	private bool _slowed;
	private float _faintTime;
	private float _shake;
	private CameraShake _cameraShake;
	private CharacterController _controller;
	private float _sensitivity;
	private float _pitch;
	private float _stepDistance;
	private bool _ran;

	private void Awake()
	{
		this._cameraShake = base.GetComponentInChildren<CameraShake>();
		this._controller = base.GetComponent<CharacterController>();
		// As the first-run options saved it.
		this._sensitivity = PlayerPrefs.HasKey("_sensitivity") ? PlayerPrefs.GetFloat("_sensitivity") : 0.5f;
	}

	// Run, walk, look and the camera's shake; LateUpdate so the shake follows CameraShake's FixedUpdate.
	private void LateUpdate()
	{
		bool run = Input.GetButton("Run");
		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		// Letting go of Run after running leaves the player out of breath.
		this._ran |= run && move != Vector3.zero;
		if (!run && this._ran)
		{
			this._ran = false;
			BreathManager.Instance.PlayBreath(BreathType.Exhausted);
		}
		this.isRunning = run;
		float speed = this._slowed ? this.InsaneSpeed : (run ? this.RunSpeed : this.WalkSpeed);
		// The character controller stops the walk at what is solid and slides it along walls.
		this._controller.Move(base.transform.rotation * move * speed * Time.deltaTime);
		this.Step(move.magnitude * speed * Time.deltaTime);
		// The mouse turns the player left and right and tilts the camera up and down.
		float look = Mathf.Lerp(this.MinLookSpeed, this.MaxLookSpeed, this._sensitivity);
		base.transform.Rotate(0f, Input.GetAxis("Mouse X") * look, 0f);
		float pitch = Mathf.Clamp(this._pitch - Input.GetAxis("Mouse Y") * look, -80f, 80f);
		this._cameraShake.transform.Rotate(pitch - this._pitch, 0f, 0f);
		this._pitch = pitch;
		// The shake rolls the camera by the published offsets, in degrees, on top of where it looks.
		float now = this._cameraShake.insaneShakeVar + this._cameraShake.chaseShakeVar;
		this._cameraShake.transform.Rotate(0f, 0f, now - this._shake);
		this._shake = now;
	}

	private void Step(float walked)
	{
		this._stepDistance += walked;
		if (this._stepDistance < this.StepLength)
			return;
		this._stepDistance = 0f;
		List<SoundV> steps = this.currentFloortype == FloorType.Dirt ? this.DirtSteps : (this.currentFloortype == FloorType.Water ? this.WaterSteps : this.ConcreteSteps);
		SoundV step = steps[Random.Range(0, steps.Count)];
		base.audio.PlayOneShot(step.Clip, step.Volume);
	}

	private IEnumerator FaintRoutine()
	{
		for (this._faintTime = 0f; this._faintTime < this.FaintTime; this._faintTime += Time.deltaTime)
		{
			yield return null;
		}
		DebugManager.Instance.SanityDebug("Player fainted");
		AudioManager.Instance.PlayFallDownSound();
		SanityManager.Instance.Faint();
	}

	// Rises from 0 to 0.25 over the faint, darkening the vignette from Insane's 0.75 to black.
	public float getFaintProgress()
	{
		return this._slowed ? 0.25f * Mathf.Clamp01(this._faintTime / this.FaintTime) : 0f;
	}

	public void GoInsane()
	{
		this._slowed = true;
		base.StopCoroutine("FaintRoutine");
		base.StartCoroutine("FaintRoutine");
	}

	public void StopSlowCamera()
	{
		this._slowed = false;
		base.StopCoroutine("FaintRoutine");
	}

	// Glowstick: the Glowstick button lights one while some are left and none is lit; the
	// Glowstick child starts inactive, so its lights stay dark until the first one is lit.
	private void Update()
	{
		if(Input.GetButtonDown("Glowstick") && MapManager.Instance.GlowsticksCount > 0 && glowstickState == GlowstickState.Off)
			LightGlowstick();
	}

	private void LightGlowstick()
	{
		MapManager.Instance.GlowsticksCount--;
		glowstickState = GlowstickState.On;
		DebugManager.Instance.ItemsDebug("Glowstick lit, count: " + MapManager.Instance.GlowsticksCount);
		AudioManager.Instance.PlayGlowstickCrack();
		var glowstick = transform.FindChild("Glowstick");
		glowstick.gameObject.SetActive(true);
		glowstick.GetComponent<GlowstickTimer>().StartTimer(glowstickTime);
		Invoke("GlowstickOut", glowstickTime);
		GameGUI.Instance.ShowUI(MapManager.Instance.areKeysPickedUp, MapManager.Instance.GlowsticksCount, true);
	}

	private void GlowstickOut()
	{
		glowstickState = GlowstickState.Off;
	}
}