using System.Collections;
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
	public float InsaneSpeed = 1f;
	public float FaintTime = 5f;
	public float glowstickTime;
	private bool _slowed;
	private float _faintTime;
	private float _shake;
	private CameraShake _cameraShake;

	private void Awake()
	{
		this._cameraShake = base.GetComponentInChildren<CameraShake>();
	}

	// Run, walk and the camera's shake; LateUpdate so the shake follows CameraShake's FixedUpdate.
	private void LateUpdate()
	{
		this.isRunning = Input.GetButton("Run");
		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		base.transform.Translate(move * (this._slowed ? this.InsaneSpeed : this.WalkSpeed) * Time.deltaTime);
		// The shake rolls the camera by the published offsets, in degrees, on top of where it looks.
		float now = this._cameraShake.insaneShakeVar + this._cameraShake.chaseShakeVar;
		this._cameraShake.transform.Rotate(0f, 0f, now - this._shake);
		this._shake = now;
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