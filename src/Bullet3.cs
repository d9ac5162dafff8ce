using UnityEngine;

public class Bullet3 : MonoBehaviour
{
    public float velocity = 10f;
    private Rigidbody2D rb;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Flies along local right, which the spawner aligns with the firing point's up axis.
        rb.linearVelocity = transform.right * velocity;
    }
}
