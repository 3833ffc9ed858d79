using UnityEngine;

/// <summary>
/// The lights of a light wall.
/// </summary>
public class LightBehaviour : MonoBehaviour
{
	public void TurnOffLight()
	{
	}
}
