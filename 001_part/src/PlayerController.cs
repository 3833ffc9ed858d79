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
	private bool _slowed;
	private float _faintTime;
	private float _shake;

	// Run, walk and the camera's shake; LateUpdate so the shake follows CameraShake's FixedUpdate.
	private void LateUpdate()
	{
		this.isRunning = Input.GetButton("Run");
		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		base.transform.Translate(move * (this._slowed ? this.InsaneSpeed : this.WalkSpeed) * Time.deltaTime);
		// The shake rolls the camera by the published offsets, in degrees, on top of where it looks.
		CameraShake shake = base.GetComponentInChildren<CameraShake>();
		float now = shake.insaneShakeVar + shake.chaseShakeVar;
		shake.transform.Rotate(0f, 0f, now - this._shake);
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
}
