/*
 * Makes the object pace back and forth along x. Each leg targets a point 24 units from where it
 * stands, at height 0.1 and z 0. On arrival the object turns 180 degrees and heads the other way.
 */
using UnityEngine;

public class CreatureShadow : MonoBehaviour {

    Transform _myTransform;
    bool _active;
    bool _moving;
    Vector3 _newPos;
    bool _forward;
	// Use this for initialization
	void Awake () {
        _myTransform = transform;
    }

    void Start()
    {
        _active = true;
        _moving = false;
        _forward = true;
        animation["Floor_Walk"].speed = 3;
    }
	// Update is called once per frame
	void Update () {
        if (!_active)
            return;
        if (!_moving)
        {
            if (_forward)
            {
                _newPos = new Vector3(_myTransform.position.x - 24,
                    0.1f, 0f);
            }
            else
            {
                _newPos = new Vector3(_myTransform.position.x + 24,
                    0.1f, 0);
            }
            // The turn happens once at the start of each leg, so the object faces its new
            // direction before it moves.
            transform.Rotate(new Vector3(0f, 180f, 0f));
            _forward = !_forward;
            _moving = true;
        }
        else
        {
            if (Vector3.Distance(_myTransform.position, _newPos) > 0.05f)
            {
                // Lerp with Time.deltaTime covers only a fraction of the remaining gap each frame,
                // so motion slows near the target. The 0.05 distance check is what ends the leg.
                _myTransform.position = Vector3.Lerp(_myTransform.position,
                    _newPos, Time.deltaTime);
            }
            else
            {
                _moving = false;
            }

        }
	}
}
