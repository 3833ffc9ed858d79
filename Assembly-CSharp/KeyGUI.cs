/*
 * Draws the glowstick key prompt near the screen's lower middle for showTime seconds after
 * ShowGUIGlowsticks.
 */
using UnityEngine;

/// <summary>
/// Shows the key that lights a glowstick.
/// </summary>
public class KeyGUI : MonoBehaviour
{
	public Texture2D glowstickKey;
	public GUISkin skin;
	public float showTime = 5f;
	/// <summary>
	/// Left at 0, it also shows during the game's first showTime seconds, as Time.time counts from
	/// startup.
	/// </summary>
	private float _showStart;

	public void ShowGUIGlowsticks()
	{
		_showStart = Time.time;
	}

	private void OnGUI()
	{
		if(Time.time - _showStart > showTime)
			return;

		GUI.skin = skin;
		GUI.DrawTexture(new Rect(Screen.width * 0.5f - 128.0f, Screen.height * 0.7f - 32.0f, 128.0f, 64.0f), glowstickKey);
		GUI.Label(new Rect(Screen.width * 0.5f - 32.0f, Screen.height * 0.7f, 256.0f, 32.0f), "to Light a Glowstick");
	}
}
