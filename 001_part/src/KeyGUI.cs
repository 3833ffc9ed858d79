using UnityEngine;

/// <summary>
/// Shows the key that lights a glowstick.
/// </summary>
public class KeyGUI : MonoBehaviour
{
	public void ShowGUIGlowsticks()
	{
	}
}
