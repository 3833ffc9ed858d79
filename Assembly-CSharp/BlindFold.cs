using UnityEngine;

/// <summary>
/// Draws a full-screen blindfold over a brightness overlay until bfStatus becomes Up, then slides
/// it off and fades the overlay.
/// </summary>
public class BlindFold : MonoBehaviour
{
	// Blindfold texture image
	public Texture2D blindFoldTexture;
	public Texture2D brightnessTexture;
	public Material brightnessMaterial;
	private int _drawDepth = 0;
	
	// Blindfold status
	public BlindFoldStatus bfStatus = BlindFoldStatus.On;
	public enum BlindFoldStatus { Up, On }
	float brightnessAlphaMax;

	// Textures transparency
	public float alpha = 1.0f;

	// Textures Initial and End position
	Rect bfPosition = new Rect(0, 0, Screen.width, Screen.width);

	// Animation time
	float bfAnimationTime = 0.5f;
	float brightAnimationTime = 3.0f;
	float brightnessAlpha;
	float bfAnimationCurrentTime;
	float brightAnimationCurrentTime;

	float _textTime;
	float _textDelay = 5.0f;

	public GUISkin skin;
		
	// Use this for initialization
	void Start ()
	{
		brightnessAlphaMax = 1.0f;
		
		bfAnimationCurrentTime = 0.0f;
		brightAnimationCurrentTime = 0.0f;

		// Start of the window during which the skip hint is shown.
		_textTime = Time.time;

		Screen.lockCursor = true;
		Screen.showCursor = false;
	}
        
	// Called each frame
	void OnGUI () 
	{
		// Tell unity to use our custom GUISkin
		GUI.skin = skin;
		GUI.depth = _drawDepth;
		
		// If this is about the repaint the gui, draw the drawing image
		if ((Event.current.type == EventType.Repaint) && (bfStatus == BlindFoldStatus.Up))
		{
			// The overlay is drawn while Update runs the Up animation, fading as the blindfold slides off.
			brightnessMaterial.SetColor("_TintColor", new Color(0.5f , 0.5f , 0.5f, brightnessAlpha));
			

			// Draw drawing texture
			Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), brightnessTexture, brightnessMaterial);
			
		}
		
		// Set texture "alpha"
		GUI.color = new Color ( GUI.color.r, GUI.color.g, GUI.color.b, alpha );
		
		// Move and resize Blindfold textures
		GUI.DrawTexture( bfPosition, blindFoldTexture );

		// The skip hint shows for _textDelay seconds, 5 by default, after Start.
		if(Time.time - _textTime <= _textDelay)
		{
			GUI.Label(new Rect(Screen.width * 0.5f - 80.0f , Screen.height - 100.0f, 160.0f, 50.0f), "Press Enter to skip");
		}
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Enter, or the end of the skip hint's time, switches bfStatus to Up to start the reveal.
		if (Input.GetKeyDown(KeyCode.Return) || Time.time - _textTime > _textDelay)
			bfStatus = BlindFoldStatus.Up;
		switch ( bfStatus )
		{
			// Move up the textures
			case BlindFoldStatus.Up:
			{
				// Move up
				bfPosition = new Rect(0, Mathf.Lerp(0, -Screen.width, bfAnimationCurrentTime), bfPosition.width, bfPosition.height);
				
				// Fade out the brightness
				brightnessAlpha = Mathf.Lerp(brightnessAlphaMax, 0.0f, brightAnimationCurrentTime);
												
				// Increment the time
				if(bfAnimationCurrentTime < 1.0f)
				{
					// Lerp clamps t at 1, so overshooting the last step past 1 is harmless; 0.5 s
					// at 60 fps is about 30 frames.
					bfAnimationCurrentTime += Time.deltaTime / bfAnimationTime;
				}
				
				// Increment the time
				if(brightAnimationCurrentTime < 1.0f)
				{
					// The brightness fade takes 3 s, longer than the slide, so the script disables
					// itself only after the fade ends.
					brightAnimationCurrentTime += Time.deltaTime / brightAnimationTime;
				}
				else
				{
					this.enabled = false;
				}
				
				break;
			}
			// Static BlindFold
			case BlindFoldStatus.On:
			{
				break;
			}
				
			default: break;
		}


	}
}
