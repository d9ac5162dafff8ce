/*
 * Moves the special projectile along its local right axis and destroys any enemy it touches,
 * ignoring that enemy's health. It awards the same points Bullet does, leaves the combo fields
 * unchanged, and deactivates itself.
 */
using UnityEngine;

public class PowerupBullet : MonoBehaviour
{
    public float velocity = 10f;
    private Rigidbody2D rb;
    private PlayerController player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Velocity is reapplied every frame, keeping it constant along the spawn direction.
        rb.linearVelocity = transform.right * velocity;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy1")
        {
            player.UpScore(10);
            Destroy(collision.gameObject);
            gameObject.SetActive(false);
        }
        if (collision.gameObject.tag == "Enemy2")
        {
            player.UpScore(5);
            Destroy(collision.gameObject);
            gameObject.SetActive(false);
        }
        if (collision.gameObject.tag == "Enemy3")
        {
            player.UpScore(20);
            Destroy(collision.gameObject);
            gameObject.SetActive(false);
        }
    }
}
