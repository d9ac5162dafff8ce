using UnityEngine;

/// <summary>
/// Spawns one bullet at bulletPos every 2 seconds, with no rotation; the bullet aims itself.
/// </summary>
public class EnemyBullet : MonoBehaviour
{
    public GameObject bullet;
    public Transform bulletPos;
    private float timer;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer > 2)
        {
            timer = 0;
            Shoot();
        }
    }

    void Shoot()
    {
        Instantiate(bullet, bulletPos.position, Quaternion.identity);
    }
}
