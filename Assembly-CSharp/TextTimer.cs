/*
 * Destroys its GameObject once _delay seconds have passed since Awake.
 */
using UnityEngine;

public class TextTimer : MonoBehaviour {
	private float _initTime;
	public float _delay;
	
	void Awake () {
		_initTime = Time.time;
	}
	
	
	void Update () {
		if(Time.time - _initTime > _delay)
			Destroy(gameObject);
	}
}
