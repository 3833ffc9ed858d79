/*
 * An end screen that frees the cursor. Its first button loads level 1 and the second quits; both
 * first destroy the object tagged "Audio" if one exists.
 */
using UnityEngine;

public class endGameGUI : MonoBehaviour {
	
	public GUISkin skin;
	
	private void Awake () {
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
	
	private void OnGUI () {
		GUI.skin = skin;
		
		if(GUI.Button(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.6f, 300, 60), "MAiN meNu"))
		{
			if(GameObject.FindGameObjectWithTag("Audio") != null)
			{
				DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
			}
			Application.LoadLevel(1);
		}
		
		if(GUI.Button(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.6f + 80, 300, 60), "exIT"))
		{
			if(GameObject.FindGameObjectWithTag("Audio") != null)
			{
				DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
			}
			// Application.Quit has no effect inside the editor.
			Application.Quit();
		}
	}
}
