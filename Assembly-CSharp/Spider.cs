using UnityEngine;

public class Spider : MonoBehaviour {
    float _spawnTime;
    public Vexter spawner;
    float _TTL = 4;
	// Use this for initialization
	void Start () {
        _spawnTime = Time.time;
        animation["idle"].speed = 2;
    }
	
	// Update is called once per frame
	void Update () {
        // Removes itself from the spawner list before being destroyed, so Vexter can spawn a
        // replacement.
        if (Time.time - _spawnTime > _TTL ){
            spawner.maggots.Remove(this.gameObject);
            Destroy(this.gameObject);
        }
	}
}
