using UnityEngine;

/// <summary>
/// First-run options: the 3D sliders report here, each value applies live and is saved, as the main
/// menu saves it, only on Continue.
/// </summary>
public class MenuOptions3D : MonoBehaviour
{
	private static MenuOptions3D instance;
	public Slider3D brightnessSlider;
	public Slider3D soundSlider;
	public Slider3D sensitivitySlider;
	public GUISkin skin;
	private float _gama;
	private float _soundLevel;
	private float _sensitivity;

	public static MenuOptions3D Instance
	{
		get { return instance; }
	}

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		// Defaults match the main menu's: brightness 0, full volume.
		_gama = PlayerPrefs.HasKey("_gama") ? PlayerPrefs.GetFloat("_gama") : 0.0f;
		_soundLevel = PlayerPrefs.HasKey("_soundlevel") ? PlayerPrefs.GetFloat("_soundlevel") : 1.0f;
		_sensitivity = PlayerPrefs.HasKey("_sensitivity") ? PlayerPrefs.GetFloat("_sensitivity") : 0.5f;
		RenderSettings.ambientLight = new Color(_gama, _gama, _gama, 1.0f);
		AudioListener.volume = _soundLevel;
		brightnessSlider.ValueToPosition(_gama);
		soundSlider.ValueToPosition(_soundLevel);
		sensitivitySlider.ValueToPosition(_sensitivity);
	}

	private void OnGUI()
	{
		GUI.skin = skin;
		if(GUI.Button(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.85f, 200, 35), "Continue"))
		{
			// Saving the values marks the player as returning, so the splash goes to the menu from now on.
			PlayerPrefs.SetFloat("_gama", _gama);
			PlayerPrefs.SetFloat("_soundlevel", _soundLevel);
			PlayerPrefs.SetFloat("_sensitivity", _sensitivity);
			Application.LoadLevel(1);
		}
	}

	public void BrightnessChange(float value)
	{
		_gama = value;
		RenderSettings.ambientLight = new Color(value, value, value, 1.0f);
	}

	public void SoundChange(float value)
	{
		_soundLevel = value;
		AudioListener.volume = value;
	}

	public void SensitivityChange(float value)
	{
		_sensitivity = value;
	}
}
