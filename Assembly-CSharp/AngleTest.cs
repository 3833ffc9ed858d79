/*
 * Logs whether the Player-tagged object faces this object within 45 degrees and has a clear line
 * to it. The check lives in AngleTestF, which needs Start to have cached the player first.
 */
using UnityEngine;

public class AngleTest : MonoBehaviour {

    private Transform _player;
	// Use this for initialization
	void Start () {
        _player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void AngleTestF()
    {
        Vector3 targetDir = transform.position - _player.position;
        Quaternion targetRotation = Quaternion.LookRotation(targetDir);

        Vector3 ray = _player.position - transform.position;

        RaycastHit hit;
        // The angle is between the player's rotation and one looking from the player toward this
        // object, so a player turned 30 degrees away passes and one turned 50 degrees fails. The
        // ray then runs back from this object toward the player.
        if (Quaternion.Angle(targetRotation,_player.rotation)<45 && Physics.Raycast(transform.position, ray, out hit))
        {
            if(hit.transform.gameObject.tag =="Player")
                Debug.Log("seeing creature "+Quaternion.Angle(targetRotation, _player.rotation));
            else
                Debug.Log("hitting "+hit.transform.gameObject.tag);
        }
        else
        {
            Debug.Log("not seeing creature " + Quaternion.Angle(targetRotation, _player.rotation));
        }
    }
}
