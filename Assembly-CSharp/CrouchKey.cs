/*
 * After the player enters the trigger, shows a crouch-key image labelled "to Crouch" for three
 * seconds. OnTriggerEnter sets _active and records the start time; OnGUI draws until _textDelay
 * has passed and then disables the component.
 */
using UnityEngine;

public class CrouchKey : MonoBehaviour
{
    float _textTime;
    float _textDelay = 3f;
    bool _active = false;
    public Texture2D crouchKey;
    public GUISkin skin;

    void Start()
    {
        
    }

    void OnGUI()
    {
        // Nothing is drawn until the player has entered, because _textTime is only set then.
        if(!_active)
            return;

        GUI.skin = skin;
        if(Time.time - _textTime <= _textDelay)
        {
            GUI.DrawTexture(new Rect(Screen.width * 0.5f - 128.0f, Screen.height * 0.7f - 32.0f, 128.0f, 64.0f), crouchKey);
            GUI.Label(new Rect(Screen.width * 0.5f - 32.0f, Screen.height * 0.7f, 128.0f, 32.0f), "to Crouch");
        }
        else
        {
            this.enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            _active = true;
            _textTime = Time.time;
        }
    }
}
