/*
 * Pauses the game when Escape is pressed or the window loses focus, shows a countdown panel with
 * quality-level buttons, and loads scene 1 when the countdown runs out or Main Menu is clicked.
 * Update and OnApplicationFocus share _counting and the stopwatch. Each pause resets the
 * stopwatch, sets Time.timeScale to 0, frees the cursor and disables map input, and each resume
 * undoes those steps. OnGUI draws the panel only while _counting is set, and focus changes are
 * ignored until Start has waited five seconds.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class AFKTimer : MonoBehaviour
{
	private bool _counting;
	private bool _active;
	/// <summary>
	/// Measures real time, so the countdown keeps advancing while Time.timeScale is 0.
	/// </summary>
	private readonly Stopwatch stopwatch = new Stopwatch();
	public Texture BackgroundImage;
	private float _maxTime = 15f;
	public GUISkin SkinGUI;
	private string _qualitySettingsText;
	private void Awake()
	{
		// A component disabled in Awake gets no Start, so _active stays false and focus changes
		// are ignored too, not just Update and OnGUI.
		if (UnityEngine.Debug.isDebugBuild)
		{
			base.enabled = false;
		}
	}
	private IEnumerator Start()
	{
		Application.runInBackground = true;
		this._active = false;
		this._qualitySettingsText = QualitySettings.names[QualitySettings.GetQualityLevel()];
		// WaitForSeconds counts scaled time, so an Escape pause during these five seconds
		// postpones activation.
		yield return new WaitForSeconds(5f);
		this._active = true;
	}
	private void OnGUI()
	{
		if (!this._counting)
		{
			return;
		}
		GUI.skin = this.SkinGUI;
		// Rounded up for display, e.g. 12.3 s elapsed gives Ceil(2.7) = 3.
		float secondsLeft = Mathf.Ceil(this._maxTime - this.stopwatch.ElapsedMilliseconds / 1000f);
		GUI.DrawTexture(new Rect(0f, Screen.height * 0.5f - 100f, Screen.width, 200f), this.BackgroundImage);
		GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 150f, Screen.height * 0.5f - 80f, 300f, 200f));
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Warning", "TitlePause");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(10f);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Not retuning to the game in " + ((secondsLeft <= 0f) ? 0f : secondsLeft) + " sec will take you to the Main Menu automatically", "LabelPause");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(10f);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("<", "ButtonPause"))
		{
			QualitySettings.DecreaseLevel();
			this._qualitySettingsText = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		GUILayout.Space(20f);
		GUILayout.Label(this._qualitySettingsText, "TitlePause");
		GUILayout.Space(20f);
		if (GUILayout.Button(">", "ButtonPause"))
		{
			QualitySettings.IncreaseLevel();
			this._qualitySettingsText = QualitySettings.names[QualitySettings.GetQualityLevel()];
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(20f);
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		// Time scale is restored before loading so the menu scene does not start frozen.
		if (GUILayout.Button("Main Menu", "ButtonPause"))
		{
			Time.timeScale = 1f;
			UnityEngine.Object.DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
			Application.LoadLevel(1);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	private void Update()
	{
		// The long division counts whole seconds: at 15.9 s it gives 15 - 15 = 0, which is not
		// below zero, so the scene loads only once 16 whole seconds have passed, about a second
		// after the label reaches 0.
		if (this._counting && this._maxTime - this.stopwatch.ElapsedMilliseconds / 1000L < 0f)
		{
			Time.timeScale = 1f;
			UnityEngine.Object.DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
			Application.LoadLevel(1);
		}
		// Escape toggles the pause even before _active is set, unlike focus changes.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this._counting = !this._counting;
			if (this._counting)
			{
				this.stopwatch.Reset();
				this.stopwatch.Start();
				Time.timeScale = 0f;
				Screen.showCursor = true;
				Screen.lockCursor = false;
				MapManager.Instance.DisableInput();
			}
			else
			{
				Time.timeScale = 1f;
				Screen.showCursor = false;
				Screen.lockCursor = true;
				MapManager.Instance.EnableInput();
			}
		}
	}
	private void OnApplicationFocus(bool focusStatus)
	{
		if (!this._active)
		{
			return;
		}
		if (!focusStatus)
		{
			this._counting = true;
			this.stopwatch.Reset();
			this.stopwatch.Start();
			Time.timeScale = 0f;
			Screen.showCursor = true;
			Screen.lockCursor = false;
			MapManager.Instance.DisableInput();
		}
		else
		{
			this._counting = false;
			Time.timeScale = 1f;
			Screen.showCursor = false;
			Screen.lockCursor = true;
			MapManager.Instance.EnableInput();
		}
	}
}
