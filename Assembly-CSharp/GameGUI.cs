/*
 * Draws a corner HUD of the glowstick count, a lit note and a keys icon: ShowUI records the values
 * and the time, and OnGUI draws them for showTime seconds after each call.
 */
using UnityEngine;

/// <summary>
/// Shows what the player carries.
/// </summary>
public class GameGUI : MonoBehaviour
{
	public static GameGUI Instance { get; private set; }
	public Texture2D keysTexture;
	public Texture2D glowstickTexture;
	public GUISkin skin;
	public float showTime = 4f;
	/// <summary>
	/// Negative infinity keeps the HUD hidden until the first ShowUI, since the elapsed time is
	/// then infinite.
	/// </summary>
	private float _showStart = float.NegativeInfinity;
	private bool _keys;
	private int _glowsticks;
	private bool _lit;

	private void Awake()
	{
		Instance = this;
	}

	public void ShowUI(bool keys, int glowsticks, bool lit)
	{
		_keys = keys;
		_glowsticks = glowsticks;
		_lit = lit;
		_showStart = Time.time;
	}

	private void OnGUI()
	{
		if(Time.time - _showStart > showTime)
			return;

		GUI.skin = skin;
		GUI.DrawTexture(new Rect(Screen.width - 160.0f, 32.0f, 64.0f, 64.0f), glowstickTexture);
		GUI.Label(new Rect(Screen.width - 96.0f, 48.0f, 96.0f, 32.0f), "x " + _glowsticks + (_lit ? " (one lit)" : ""));
		if(_keys)
			GUI.DrawTexture(new Rect(Screen.width - 160.0f, 104.0f, 64.0f, 64.0f), keysTexture);
	}
}
