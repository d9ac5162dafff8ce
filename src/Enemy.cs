using UnityEngine;

/// <summary>
/// Chases the player, facing it and moving at moveSpeed units per second.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 5f;
    private Transform Player;
    private Rigidbody2D rb;
    Vector2 movement;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 movedir = Player.position - transform.position;
        // Atan2 gives the facing angle in degrees; for a player straight above, that is 90.
        float angle = Mathf.Atan2(movedir.y, movedir.x) * Mathf.Rad2Deg;
        rb.rotation = angle;
        // Normalized so distance to the player does not change speed.
        movedir.Normalize();
        movement = movedir;
    }

    private void FixedUpdate()
    {
        moveEnemy(movement);
    }

    void moveEnemy(Vector2 direction)
    {
        // MovePosition from FixedUpdate keeps the movement in step with physics.
        rb.MovePosition((Vector2)transform.position + (direction * moveSpeed * Time.deltaTime));
    }
}
