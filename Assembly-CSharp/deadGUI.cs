/*
 * A death screen that frees the cursor. Retry loads level 2 and the main-menu button loads level
 * 1.
 */
using UnityEngine;

public class deadGUI : MonoBehaviour {
	
	public GUISkin skin;
	
	private void Awake () {
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
	
	private void OnGUI () {
		GUI.skin = skin;
		
		if(GUI.Button(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.6f, 300, 60), "Retry"))
		{
			// Before either scene loads, the object tagged "Audio" is destroyed if one exists.
			if(GameObject.FindGameObjectWithTag("Audio") != null)
			{
				DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
			}
			Application.LoadLevel(2);
		}
		
		if(GUI.Button(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.6f + 80, 300, 60), "MAiN mEnu"))
		{
			if(GameObject.FindGameObjectWithTag("Audio") != null)
			{
				DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
			}
			Application.LoadLevel(1);
		}
	}
}
