/*
 * Each frame casts an unlimited ray toward _target, logs the first object hit, draws the ray, and
 * stores its angle from this object's forward axis.
 */
using UnityEngine;

public class Ray2Test : MonoBehaviour {

    Vector3 _rayDirection;
    public Transform _target;
    public float angle;
    RaycastHit _hit;
    // Update is called once per frame
    void Update()
    {
        _rayDirection = _target.position - transform.position;
        if (Physics.Raycast(transform.position, _rayDirection, out _hit))
            Debug.Log(_hit.transform.gameObject.name);
        Debug.DrawRay(transform.position, _rayDirection);
        // The angle is in degrees, from 0 to 180.
        angle = Vector3.Angle(_rayDirection, transform.forward);
    }
}
