/*
 * Applies the saved gamma and volume at start and saves numbered screenshots when F11 or F12 is
 * pressed.
 */
using UnityEngine;
using System.IO;

public class GameOptions : MonoBehaviour {
	private int screenshotCount = 0;
	
	// Use this for initialization
	void Start () {
		float gamma;
		if (PlayerPrefs.HasKey("_gama")) {
			gamma = PlayerPrefs.GetFloat("_gama");
		} else {
			// Without a saved gamma, the ambient light is black.
			gamma = 0.0f;
		}
		RenderSettings.ambientLight = new Color(gamma, gamma, gamma, 1.0f);
		if (PlayerPrefs.HasKey("_soundlevel")) {
			AudioListener.volume = PlayerPrefs.GetFloat("_soundlevel");
		} else {
			AudioListener.volume = 1.0f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.F11)) {
			string screenshotFilename;
			// The counter persists, so names that already exist in the working directory are
			// skipped.
			do {
				screenshotCount++;
				screenshotFilename = "screenshot" + screenshotCount + ".png";
			} while (File.Exists(screenshotFilename));
			Application.CaptureScreenshot(screenshotFilename);
		}
		if (Input.GetKeyDown(KeyCode.F12)) {
			string screenshotFilename;
			do {
				screenshotCount++;
				screenshotFilename = "screenshot" + screenshotCount + ".png";
			} while (File.Exists(screenshotFilename));
			// A size factor of 2 saves the screenshot at twice the screen resolution.
			Application.CaptureScreenshot(screenshotFilename, 2);
		}
	}
}
