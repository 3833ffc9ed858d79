/*
 * Keeps up to maxMaggots maggot instances alive inside the box spanned by this object's child
 * positions. Start measures the box, and Update adds at most one maggot per frame while the list
 * is short. Each maggot's Spider component gets this spawner so it can remove itself from maggots
 * when it expires.
 */
using UnityEngine;
using System.Collections.Generic;

public class Vexter : MonoBehaviour {

    //Bounds of the children's positions
    //Used to get the spawning positions for maggots
    public float maxX, minX, maxY, minY, maxZ, minZ;
    public List<GameObject> maggots;
    public float maxMaggots;
    public GameObject maggotPrefab;
	// Use this for initialization
	void Start () {
	    
        // Needs at least one child. The bounds start from child 0 and widen over the rest, so
        // children at x 1 and 5 give an x range of 1 to 5.
        maxX = transform.GetChild(0).position.x;
        minX = transform.GetChild(0).position.x;

        maxY = transform.GetChild(0).position.y;
        minY = transform.GetChild(0).position.y;

        maxZ = transform.GetChild(0).position.z;
        minZ = transform.GetChild(0).position.z;

        for (int i = 1; i < transform.childCount; i++)
        {
            Vector3 child = transform.GetChild(i).position;
            if (child.x > maxX)
                maxX = child.x;
            if (child.x < minX)
                minX = child.x;

            if (child.y > maxY)
                maxY = child.y;
            if (child.y < minY)
                minY = child.y;

            if (child.z > maxZ)
                maxZ = child.z;
            if (child.z < minZ)
                minZ = child.z;
        }
	}
	
	// Update is called once per frame
	void Update () {

        if (maggots.Count < maxMaggots)
        {
            GameObject go = Instantiate(maggotPrefab, 
                new Vector3(Random.Range(minX,maxX), Random.Range(minY,maxY), Random.Range(minZ,maxZ)),
                Quaternion.identity) as GameObject;
            // Each maggot takes the spawner's rotation, then a random turn about its own up axis.
            go.transform.rotation = transform.rotation;
            go.transform.Rotate(Vector3.up, Random.Range(0, 360));
            maggots.Add(go);
            go.GetComponent<Spider>().spawner = this;
        }
	}
}
