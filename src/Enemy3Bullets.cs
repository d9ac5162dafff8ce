/*
 * Fires a bullet from every point in bulletPos about every three seconds, turning each bullet so
 * its right axis lines up with that point's up axis.
 */
using UnityEngine;

public class Enemy3Bullets : MonoBehaviour
{
    public GameObject bullet;
    public Transform[] bulletPos;
    private float timer;
    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // Fires once timer passes 3 seconds, then resets timer to 0.
        if (timer > 3f)
        {
            timer = 0;
            Shoot();
        }
    }

    void Shoot()
    {
        foreach (var pos in bulletPos)
        {
            GameObject bulletObj = Instantiate(bullet, pos.position, Quaternion.identity);
            bulletObj.transform.right = pos.transform.up.normalized;
        }
    }
}
