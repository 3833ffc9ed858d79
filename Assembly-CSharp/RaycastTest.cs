/*
 * While _active is set, casts a ray each frame from this object toward the Player-tagged object
 * found at Start. It logs and draws in green only when something is hit.
 */
using UnityEngine;

public class RaycastTest : MonoBehaviour {

    public bool _active;
    private Vector3 rayDirection = Vector3.zero;
    public Transform player;
    // Use this for initialization
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (!_active)
            return;
        rayDirection = player.position - transform.position;

        RaycastHit hit;
        // There is no length limit, so the reported hit is the first collider along that
        // direction, which need not be the player.
        if (Physics.Raycast(transform.position, rayDirection, out hit))
        {
            Debug.DrawRay(transform.position, rayDirection, Color.green);
            Debug.Log(hit.transform.name);
        }
    }

    void OnGUI()
    {
    }
}
