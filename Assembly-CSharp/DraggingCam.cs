/*
 * Moves this object left one unit at a time. Each Update eases it toward the current target with
 * Lerp, and the next step starts once it is within 0.05. When the step count exceeds 20, it loads
 * scene 1 and destroys the object tagged Audio.
 */
using UnityEngine;

public class DraggingCam : MonoBehaviour
{
    Transform _myTransform;
    bool _active;
    bool _dragging;
    Vector3 _newPos;
    int _drags;

    void Awake()
    {
        _myTransform = transform;
    }

    void Start()
    {
        _active = true;
        _dragging = false;
        _drags = 0;
    }
	
	void Update ()
    {
        if(!_active)
            return;

        // _drags grows when each step begins, so the load happens on the Update after the 21st
        // step has started.
        if(_drags > 20)
        {
            Application.LoadLevel(1);
            DestroyObject(GameObject.FindGameObjectWithTag("Audio"));
        }

	    if(!_dragging)
        {
            _drags++;
            // Only x moves; y is pinned to 0.13 and z to 0.
            _newPos = new Vector3(_myTransform.position.x - 1.0f, 0.13f, 0.0f);
            _dragging = true;
        }
        else
        {
            if(Vector3.Distance(_myTransform.position, _newPos) > 0.05f)
                _myTransform.position = Vector3.Lerp(_myTransform.position, _newPos, Time.deltaTime);
            else
                _dragging = false;
        }
	}
}
