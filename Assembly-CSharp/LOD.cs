using UnityEngine;

/// <summary>
/// Shows the details under it while the player is near.
/// </summary>
public class LOD : MonoBehaviour
{
	private float _distance = 12f;
	private Transform _player;

	void Start()
	{
		_player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update()
	{
		bool near = Vector3.Distance(transform.position, _player.position) < _distance;
		foreach(Transform detail in transform)
		{
			if(detail.gameObject.activeSelf != near)
				detail.gameObject.SetActive(near);
		}
	}
}
