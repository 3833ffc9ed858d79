/*
 * An access gate the player opens by facing it within range and pressing Use. Entering the sphere
 * trigger appends outlineMaterial as a second material on outlineMesh and makes OnGUI show the key
 * and mouse prompts; leaving restores the single base material. Without the keys, Use plays a
 * random clip from sounds and spawns a ScreenText tooltip. With the keys, _openingDoor blocks
 * further input and prompts, and OpenDoor plays openSound, waits three seconds, runs GateOpen and
 * removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class Door : MonoBehaviour
{
    bool _playerInside = false;
    public List<AudioClip> sounds;
    public AudioClip openSound;
    bool _openingDoor;

    public Material outlineMaterial;
    public MeshRenderer outlineMesh;
    public AudioSource _audio;

    // Textures
    public Texture2D useMouse;
    public Texture2D useKey;
    public GUISkin skin;
    
    // Use this for initialization
	void Start ()
    {
        _audio.playOnAwake = false;
        _audio.volume = 1f;
        _openingDoor = false;
    }

    void OnGUI()
    {
        GUI.skin = skin;

        // The prompts show only while the player is in range and no opening is under way.
        if(!_playerInside || _openingDoor)
            return;

        GUI.DrawTexture(new Rect(Screen.width * 0.5f - 64.0f, Screen.height * 0.7f - 64.0f, 64.0f, 64.0f), useKey);
        GUI.Label(new Rect(Screen.width * 0.5f - 32.0f, Screen.height * 0.7f + 5.0f, 256.0f, 32.0f), "to Use Keys");
        GUI.Label(new Rect(Screen.width * 0.5f - 64.0f, Screen.height * 0.7f + 5.0f, 64.0f, 32.0f), "or");
        GUI.DrawTexture(new Rect(Screen.width * 0.5f - 64.0f, Screen.height * 0.7f + 32.0f, 64.0f, 64.0f), useMouse);
    }

    void Update()
    {
        if(_openingDoor)
            return;

        if(_playerInside)
        {
            // A dot product above 0.5 means the gate lies within about 60 degrees of the camera's
            // view centre.
            float dotProduct = Vector3.Dot(Camera.main.transform.forward, (transform.position - Camera.main.transform.position).normalized);

            if(dotProduct > 0.5f)
            {
                if(Input.GetButtonDown("Use"))
                {
                    if(MapManager.Instance.areKeysPickedUp)
                    {
                        // The flag is set before the coroutine starts, so repeated Use presses
                        // cannot start a second opening.
                        _openingDoor = true;
                        StartCoroutine(OpenDoor());
                    }
                    else
                    {
                        // The isPlaying check keeps repeated presses from restarting the clip and
                        // stacking tooltips while a clip plays.
                        if (!_audio.isPlaying)
                        {
                            //sound effect addition
                            _audio.clip = sounds[Random.Range(0, sounds.Count)];
                            _audio.Play();

                            GameObject toolTip = Instantiate(Resources.Load("ScreenText")) as GameObject;
                            toolTip.GetComponent<GUIText>().text = "You need the keys to the Access Gate";
                        }
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            _playerInside = true;
			
            // Slot 0 is the mesh's own material; the outline is added as a second pass.
            Material[] mats = {outlineMesh.renderer.materials[0], outlineMaterial};
            outlineMesh.renderer.materials = mats;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            _playerInside = false;
			
            // Keeping only slot 0 removes the outline.
            Material[] mats = {outlineMesh.renderer.materials[0]};
            outlineMesh.renderer.materials = mats;
        }      
    }

    IEnumerator OpenDoor()
    {
        _audio.clip = openSound;
        _audio.Play();

        // Remove the mesh outline
        Material[] mats = {outlineMesh.renderer.materials[0]};
        outlineMesh.renderer.materials = mats;

        // Waits three seconds so the open sound plays before the gate moves.
        yield return new WaitForSeconds(3.0f);

        // Play the animation
        animation.Play("GateOpen");

        // Waits for the full length of the clip before cleaning up.
        yield return new WaitForSeconds(animation["GateOpen"].length);

        // Remove the mesh outline
        mats[0] = outlineMesh.renderer.materials[0];
        outlineMesh.renderer.materials = mats;
        
        // With the component gone, Update, OnGUI and the trigger callbacks stop, so the gate
        // cannot be used again.
        Destroy(this);
    }
}
