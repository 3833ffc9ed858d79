using UnityEngine;

/// <summary>
/// The lights of a light wall.
/// </summary>
public class LightBehaviour : MonoBehaviour
{
	public void TurnOffLight()
	{
		foreach(Transform child in transform)
		{
			if(child.light != null)
				child.light.enabled = false;
		}
	}
}
