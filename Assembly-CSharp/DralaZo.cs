/*
 * Shows a splash screen for five seconds: it fades in over 0.3 s and starts a one-second fade-out
 * in its last second. It then loads level 1 if a brightness value was saved before, or level 5
 * otherwise.
 */
using UnityEngine;

public class DralaZo : MonoBehaviour {
	private float _curTime;
	private float _screenDuration;
	
	private void Start () {
		Camera.main.GetComponent<FadeInOut>().FadeIn(0.3f);
		_screenDuration = 5.0f;
		_curTime = Time.time;
	}
	
	private void Update () {
		if(Time.time - _curTime > _screenDuration)
		{
			if(PlayerPrefs.HasKey("_gama"))
			{
				Application.LoadLevel(1);
			}
			else
			{
				// First time starting the game.
				if(!PlayerPrefs.HasKey("_resolution"))
				{
					Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
					System.Collections.Generic.List<Resolution> resolutions = new System.Collections.Generic.List<Resolution>(Screen.resolutions);
					
					// On a first run, the display goes fullscreen at the desktop resolution and
					// that resolution's index in Screen.resolutions is stored. IndexOf gives -1 if
					// it isn't listed, and SavedResolutionListed in the main menu rejects -1.
					PlayerPrefs.SetInt("_resolution", resolutions.IndexOf(Screen.currentResolution));
					PlayerPrefs.SetInt("_fullscreen", 1);
				}
				
				Application.LoadLevel(5);
			}
		}
		else if(Time.time - _curTime > _screenDuration - 1.0f)
		{
			// FadeOut(1.0f) is called again on every frame of that last second.
			Camera.main.GetComponent<FadeInOut>().FadeOut(1.0f);
		}
	}
}
