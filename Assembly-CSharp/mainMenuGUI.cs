/*
 * The main menu, with three screens chosen by flags: root buttons, an instructions image and an
 * options panel. Awake restores brightness, sound level, resolution index and fullscreen from
 * PlayerPrefs, falling back to defaults or the current display, and applies the resolution. In
 * options, brightness and volume change live, resolution and fullscreen change on Apply, and only
 * Save stores them; Cancel reloads the stored values. Proceed sets _levelToLoad, after which
 * Update polls the streamed level until it can load it and OnGUI shows only progress.
 */
using UnityEngine;

public class mainMenuGUI : MonoBehaviour {
	/// <summary>
	/// An empty string means nothing is loading. Any other value switches OnGUI to the progress
	/// display and makes Update poll that level.
	/// </summary>
	private string _levelToLoad = string.Empty;
	private float _percentLoaded;
	public GUISkin skin;
	private bool _optionsMenu;
	private bool _keyboardMenu;
	/// <summary>
	/// A 0–1 value used for all three channels of RenderSettings.ambientLight.
	/// </summary>
	private float _currentGama;
	private float _currentSoundLevel;
	private bool _instructionsMenu;
	public Texture instructionsImage;
	/// <summary>
	/// An index into Screen.resolutions for the resolution picker, which wraps at both ends.
	/// </summary>
	private int _resIndex;
	private bool _fullscreen;
		
	private void Awake () {
		Screen.showCursor = true;
		Screen.lockCursor = false;
		
		if(PlayerPrefs.HasKey("_gama"))
		{
			_currentGama = PlayerPrefs.GetFloat("_gama");
		}
		else
		{
			_currentGama = 0.0f;
		}
		
		if(PlayerPrefs.HasKey("_soundlevel"))
		{
			_currentSoundLevel = PlayerPrefs.GetFloat("_soundlevel");
		}
		else
		{
			_currentSoundLevel = 1.0f;
		}
		
		_optionsMenu = false;
		_instructionsMenu = false;
		_resIndex = 0;
		
		if (SavedResolutionListed())
		{
			_resIndex = PlayerPrefs.GetInt("_resolution");
		}
		else
		{
			// Without a saved index in the current list, the entry matching the current desktop
			// resolution is used, or 0 if none matches.
			for (int n = 0; n < Screen.resolutions.Length; n++)
			{
				if (Screen.resolutions[n].Equals(Screen.currentResolution))
				{
					_resIndex = n;
					break;
				}
			}
		}

		if (PlayerPrefs.HasKey("_fullscreen"))
		{
			// Any non-zero stored value counts as fullscreen.
			_fullscreen = PlayerPrefs.GetInt("_fullscreen") == 0 ? false : true;
		}
		else
			_fullscreen = Screen.fullScreen;
		
		// The resolved resolution and fullscreen mode are applied on every menu load.
		Screen.SetResolution(Screen.resolutions[_resIndex].width, Screen.resolutions[_resIndex].height, _fullscreen);
	}
	
	private void Update () {
		
		// If we have started loading a level.
		if(_levelToLoad != string.Empty)
		{
			// If the level has loaded (100%).
			if(Application.GetStreamProgressForLevel(_levelToLoad) == 1.0f)
			{
				_percentLoaded = 1.0f;
				// Load the file.
				if(Application.CanStreamedLevelBeLoaded(_levelToLoad))
				{
					Application.LoadLevel(_levelToLoad);
				}
			}
			else
			{
				_percentLoaded = Application.GetStreamProgressForLevel(_levelToLoad);
			}
		}
	}
	
	private void OnGUI () {
		GUI.skin = skin;
		
		if(_levelToLoad == string.Empty)
		{
			if(_optionsMenu)
			{
				//Resolution
				GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.45f, 400, 35));
				GUILayout.BeginHorizontal();
				GUILayout.Label("Resolution: ");
				if (GUILayout.Button("< "))
				{
					_resIndex--;
					if(_resIndex < 0)
					{
						// With five resolutions, "<" at index 0 goes to 4, and " >" at index 4
						// goes back to 0.
						_resIndex = Screen.resolutions.Length - 1;
					}
				}
				GUILayout.Label(Screen.resolutions[_resIndex].width + "x" + Screen.resolutions[_resIndex].height);
				if (GUILayout.Button(" >"))
				{
				    _resIndex++;
					if(_resIndex > Screen.resolutions.Length - 1)
					{
						_resIndex = 0;
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				//Fullscreen
				GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.45f + 45, 400, 35));
				GUILayout.BeginHorizontal();
				GUILayout.Label("Fullscreen:");
				
				string fs = _fullscreen ? "Yes" : "No";
				if(GUILayout.Button(fs))
					_fullscreen = !_fullscreen;
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				//Graphics Quality
				GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.45f + 90, 400, 35));
				GUILayout.BeginHorizontal();
				GUILayout.Label("Quality: ");
				if (GUILayout.Button("< "))
				{
					// Quality changes take effect at once, and Cancel does not revert them.
					QualitySettings.DecreaseLevel();
				}
				GUILayout.Label(QualitySettings.names[QualitySettings.GetQualityLevel()]);
				if (GUILayout.Button(" >")) 
				{
					QualitySettings.IncreaseLevel();
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				//Brightness
				GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.45f + 135, 400, 35));
				GUILayout.BeginHorizontal();
				GUILayout.Label("Brightness:");
				_currentGama = GUILayout.HorizontalSlider(_currentGama, 0.0f, 1.0f);
				// Runs on every OnGUI pass while the panel is open, so the slider value is shown
				// as ambient light immediately.
				RenderSettings.ambientLight = new Color(_currentGama, _currentGama, _currentGama, 1.0f);
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				//Sound
				GUILayout.BeginArea(new Rect(Screen.width * 0.5f - 200, Screen.height * 0.45f + 180, 400, 35));
				GUILayout.BeginHorizontal();
				
				GUILayout.Label("Sound:");
				
				_currentSoundLevel = GUILayout.HorizontalSlider(_currentSoundLevel, 0.0f, 1.0f);

				// AudioListener.volume is global, so the slider affects all audio at once.
				AudioListener.volume = _currentSoundLevel;
				
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
				
				//Cancel
				if(GUI.Button(new Rect(Screen.width * 0.5f - 250, Screen.height * 0.6f + 140, 200, 35), "Cancel"))
				{
				
					//Gama
					if(PlayerPrefs.HasKey("_gama"))
					{						
						_currentGama = PlayerPrefs.GetFloat("_gama");
					}
					else
					{
						_currentGama = 0.0f;
					}
					
					RenderSettings.ambientLight = new Color(_currentGama, _currentGama, _currentGama, 1.0f);
					// Writing the reloaded value back means a key that was missing is created with
					// its default value.
					PlayerPrefs.SetFloat("_gama", _currentGama);	
					
					//Sound
					
					if(PlayerPrefs.HasKey("_soundlevel"))
					{
						_currentSoundLevel = PlayerPrefs.GetFloat("_soundlevel");
					}
					else
					{
						_currentSoundLevel = 1.0f;
					}
					
					AudioListener.volume = _currentSoundLevel;
					PlayerPrefs.SetFloat("_soundlevel", _currentSoundLevel);
					
					//Resolution
					if (SavedResolutionListed())
					{
						_resIndex = PlayerPrefs.GetInt("_resolution");
						
						// The saved resolution is reapplied only if the display differs from it,
						// keeping the current fullscreen mode.
						if (!Screen.resolutions.GetValue(_resIndex).Equals(Screen.currentResolution))
						{
							Screen.SetResolution(Screen.resolutions[_resIndex].width, Screen.resolutions[_resIndex].height, Screen.fullScreen);
						}
					}
					else
					{
						for (int n = 0; n < Screen.resolutions.Length; n++)
						{
							if (Screen.resolutions[n].Equals(Screen.currentResolution))
							{
								// With no usable saved index, the current resolution's index is
								// both selected and stored.
								_resIndex = n;
								PlayerPrefs.SetInt("_resolution", n);
								break;
							}
						}
					}
					
					//Fullscreen
					if (PlayerPrefs.HasKey("_fullscreen"))
					{
						_fullscreen = PlayerPrefs.GetInt("_fullscreen") == 0 ? false : true;
						
						if (_fullscreen != Screen.fullScreen)
						{
							// Restores the stored fullscreen mode at the current resolution.
							Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, _fullscreen);
						}
					}
					else
					{
						_fullscreen = Screen.fullScreen;
						PlayerPrefs.SetInt("_fullscreen", Screen.fullScreen ? 1 : 0);
					}
					
					_optionsMenu = false;
				}
				
				//Apply
				if(GUI.Button(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.6f + 140, 200, 35), "Apply"))
				{
					// Apply changes the display without storing anything, so a later Cancel
					// returns to the saved resolution and mode.
					Screen.SetResolution(Screen.resolutions[_resIndex].width, Screen.resolutions[_resIndex].height, _fullscreen);
				}
				
				//Save
				if(GUI.Button(new Rect(Screen.width * 0.5f + 50, Screen.height * 0.6f + 140, 200, 35), "Save"))
				{
					PlayerPrefs.SetFloat("_gama", _currentGama);
					PlayerPrefs.SetFloat("_soundlevel", _currentSoundLevel);
					
					PlayerPrefs.SetInt("_resolution", _resIndex);
					PlayerPrefs.SetInt("_fullscreen", _fullscreen ? 1 : 0);
					
					// The display is switched only when the chosen resolution or mode differs from
					// the current one.
					if (!Screen.resolutions.GetValue(_resIndex).Equals(Screen.currentResolution) || _fullscreen != Screen.fullScreen)
					{
						Screen.SetResolution(Screen.resolutions[_resIndex].width, Screen.resolutions[_resIndex].height, _fullscreen);
					}
					
					_optionsMenu = false;
				}
			}
			else if(_instructionsMenu)
			{
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), instructionsImage);
				
				if(GUI.Button(new Rect(Screen.width - 210, Screen.height - 45, 200, 35), "Proceed ->"))
				{
					// Plays this object's AudioSource as loading begins.
					audio.Play();
					_levelToLoad = "game";
				}
			}
			else
			{
				if(GUI.Button(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.6f, 200, 35), "Start game"))
				{
					_instructionsMenu = true;
				}
				
				if(GUI.Button(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.6f + 70, 200, 35), "Options"))
				{
					_optionsMenu = true;
				}
				
				if(GUI.Button(new Rect(Screen.width * 0.5f - 100, Screen.height * 0.6f + 140, 200, 35), "Exit"))
				{
					Application.Quit();
				}
			}
		}
		else
		{
			// With _percentLoaded at 0.25 on an 800-pixel-wide screen, the bar is 200 pixels long.
			GUI.Label(new Rect(Screen.width * 0.5f - 70, Screen.height - 55, 140, 35), (_percentLoaded * 100) + "%");
			GUI.Box(new Rect(0, Screen.height - 20, Screen.width * _percentLoaded, 15), string.Empty);
		}
	}
	
	// A saved resolution index counts only while the display still lists it.
	private bool SavedResolutionListed () {
		int saved = PlayerPrefs.GetInt("_resolution");
		// GetInt returns 0 for a missing key, so HasKey is what rejects an absent value, and the
		// >= 0 check rejects the -1 a first run can store.
		return PlayerPrefs.HasKey("_resolution") && saved >= 0 && saved < Screen.resolutions.Length;
	}
}
