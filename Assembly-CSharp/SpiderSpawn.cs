/*
 * Spawns bursts of spider prefabs as children of this object. The first burst comes after 5
 * seconds and later ones every 0.2 to 1 seconds. Each spider copies the prefab's local pose and
 * gets a random yaw.
 */
using UnityEngine;

public class SpiderSpawn : MonoBehaviour {


    private float _spawnDelay;
    private float _lastSpawn;
    public GameObject spiderPrefab;
	// Use this for initialization
	void Start () {
        _spawnDelay = 5;
        _lastSpawn = 0;
	}
	
	// Update is called once per frame
	void Update () {
        if (Time.time - _lastSpawn > _spawnDelay)
        {
            _lastSpawn = Time.time;            
            SpawnSpiders();
        }
	}
    void SpawnSpiders()
    {
        _spawnDelay = Random.Range(0.2f, 1f);
        // The integer overload of Range gives 3 to 9. Because the loop starts at 1, a burst makes
        // 2 to 8 spiders.
        float spiders = Random.Range(3, 10);
        for (int i = 1; i < spiders; i++)
        {
            GameObject spider = Instantiate(spiderPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Assigns as child
            spider.transform.parent = transform;
            spider.transform.localPosition = spiderPrefab.transform.localPosition;
            spider.transform.localRotation = spiderPrefab.transform.localRotation;
            spider.transform.Rotate(Vector3.up, Random.Range(0,360));
        }
    }
}
