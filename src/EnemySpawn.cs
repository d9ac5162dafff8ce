/*
 * Every three seconds, spawns a random number of enemies, each using a random prefab at a random
 * spawn point.
 */
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public Transform[] spawnPoints;
    public GameObject[] enemyPrefabs;
    private float timer;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer > 3)
        {
            timer = 0;
            Spawn();
        }
    }

    void Spawn()
    {
        // The int overload excludes its upper bound, so a wave has 1 to 4 enemies.
        int amount = Random.Range(1, 5);
        for (int i = 0; i < amount; i++)
        {
            int enemyNum = Random.Range(0, enemyPrefabs.Length);
            int spawnNum = Random.Range(0, spawnPoints.Length);
            Instantiate(enemyPrefabs[enemyNum], spawnPoints[spawnNum].position, transform.rotation);
        }
    }
}
