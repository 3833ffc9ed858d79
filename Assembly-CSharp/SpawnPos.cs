/*
 * Setting spawn in the inspector creates one cube at offset (posx, posy, posz) in this object's
 * local space, then detaches it so it keeps that world position.
 */
using UnityEngine;

public class SpawnPos : MonoBehaviour {

    public float posx;
    public float posy;
    public float posz;
    
    public bool spawn;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if(spawn)
        {
            spawn = false;
            GameObject g = GameObject.CreatePrimitive(PrimitiveType.Cube);
            g.transform.parent = transform;
            g.transform.localPosition = new Vector3(posx, posy, posz);
            g.transform.parent = null;
        }
	}
}
