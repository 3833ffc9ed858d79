/*
 * A full-screen fade overlay reached through the static Instance that Awake sets. OnGUI draws
 * fadeOutTexture at depth -1000, moving its alpha by _fadeDir × fadeSpeed per second and clamping
 * it to 0–1. The FadeIn and FadeOut methods only set direction and speed, so a fade can reverse
 * midway from its current alpha. Start begins fully opaque and fades in.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    public Texture2D fadeOutTexture;
    public float fadeSpeed = 0.3f;
    float _defaultFadeSpeed = 0.3f;
    
    /// <summary>
    /// Lower GUI.depth values draw on top, so the overlay covers other GUI.
    /// </summary>
    private int _drawDepth = -1000;
    private float _alpha = 1.0f;
    private float _fadeDir = -1;

    private static FadeInOut instance;
    public static FadeInOut Instance
    {
        get { return instance; }
        set { instance = value; }
    }

    void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awakened instance is
        // the one Instance returns.
        instance = this;
    }

    void Start()
    {
        _alpha = 1f;
        FadeIn();
    }

    void OnGUI()
    {
        // OnGUI runs for every GUI event; the fade advances once a frame, on its repaint.
        if (Event.current.type != EventType.Repaint)
            return;

        // At the default speed of 0.3, going from opaque to clear takes about 3.3 seconds.
        _alpha += _fadeDir * fadeSpeed * Time.deltaTime;
        
        _alpha = Mathf.Clamp01(_alpha);

        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, _alpha);
        GUI.depth = _drawDepth;

        GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), fadeOutTexture);
    }

    public void FadeIn()
    {
        fadeSpeed = _defaultFadeSpeed;
        _fadeDir = -1;        
    }

    public void FadeOut()
    {
        fadeSpeed = _defaultFadeSpeed;
        _fadeDir = 1;
    }

    public void FadeOut(float speed)
    {
        fadeSpeed = speed;
        _fadeDir = 1;
    }

    public void FadeIn(float speed)
    {
        fadeSpeed = speed;
        _fadeDir = -1;
    }
}
