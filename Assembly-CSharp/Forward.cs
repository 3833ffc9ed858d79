using UnityEngine;

public class Forward : MonoBehaviour {

    
	// Update is called once per frame
	void Update () {
        // One unit per second along the object's own forward axis.
        transform.Translate(Vector3.forward*Time.deltaTime);
	}
}
