using UnityEngine;

/// <summary>
/// Knows whether the player is inside the room.
/// </summary>
public class InsideRoomTrigger : MonoBehaviour
{
	public bool playerInside;

	public void Deactivate()
	{
	}
}
