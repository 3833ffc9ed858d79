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

	public float getFaintProgress()
	{
		return 0f;
	}

	public void GoInsane()
	{
	}

	public void StopSlowCamera()
	{
	}

	// Glowstick: the Glowstick button lights one while some are left and none is lit; the
	// Glowstick child starts inactive, so its lights stay dark until the first one is lit.
	public float glowstickTime;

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