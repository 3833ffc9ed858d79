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
}
