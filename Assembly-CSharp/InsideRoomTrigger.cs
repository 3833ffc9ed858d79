using UnityEngine;

/// <summary>
/// Knows whether the player is inside the room.
/// </summary>
public class InsideRoomTrigger : MonoBehaviour
{
	public bool playerInside;
	private bool _deactivated;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			playerInside = !_deactivated;
			AudioManager.Instance.StartGeneratorSound();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			playerInside = false;
			AudioManager.Instance.StopGeneratorSound();
		}
	}

	/// <summary>
	/// The room no longer reports the player for good; the generator's sound still follows them in
	/// and out.
	/// </summary>
	public void Deactivate()
	{
		playerInside = false;
		_deactivated = true;
	}
}
