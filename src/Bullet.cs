/*
 * Moves a player projectile along its local up axis and handles its hits on objects tagged Enemy1,
 * Enemy2 and Enemy3. A hit damages or destroys the enemy, adds points through PlayerController,
 * moves the player's combo fields forward or resets them, and then deactivates the bullet. The
 * player's own Update pays the combo bonus once comboNum reaches 3.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [Range(1f, 10f)]
    [SerializeField] private float _speed = 10f;

    [Range(1f, 10f)]
    [SerializeField] private float _lifeTime = 3f;

    private Rigidbody2D _rb;
    private PlayerController player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        _rb = GetComponent<Rigidbody2D>();
        // Removes the bullet _lifeTime seconds after it spawns, so a missed shot with the default
        // of 3 is gone three seconds later.
        Destroy(gameObject, _lifeTime);
    }

    private void FixedUpdate()
    {
        // Velocity is set again on every physics step, so the bullet keeps _speed along the
        // direction it faced when it was spawned.
        _rb.linearVelocity = transform.up * _speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy1")
        {
            // Enemy1 loses one point per hit and shrinks to half scale; with the EnemyHealth
            // default of 3 it takes three hits to kill.
            if (collision.gameObject.GetComponent<EnemyHealth>().CurrentHealth > 0)
            {
                collision.gameObject.GetComponent<EnemyHealth>().Damage(1);
                collision.gameObject.GetComponent<Transform>().localScale = new Vector2(0.5f, 0.5f);
            }
            if (collision.gameObject.GetComponent<EnemyHealth>().CurrentHealth == 0)
            {
                player.UpScore(10);
                Destroy(collision.gameObject);
                // A kill adds to the combo only if the count is under 3 and this enemy kind is not
                // yet in comboarr; any other kill resets the combo. Killing Enemy1, then Enemy2,
                // then Enemy3 reaches 3, but killing Enemy1 twice resets the count to 0.
                if(player.comboNum < 3 && !player.comboarr.Contains(1))
                {
                    player.comboNum += 1;
                    player.comboarr.Add(1);
                    player.combo.enabled = true;
                    player.combo.text = "x" + player.comboNum;
                }
                else
                {
                    player.combo.enabled = false;
                    player.comboNum = 0;
                    player.comboarr.Clear();
                }
            }
            gameObject.SetActive(false);
        }
        // Enemy2 has no health check, so the first hit destroys it.
        if (collision.gameObject.tag == "Enemy2")
        {
            player.UpScore(5);
            Destroy(collision.gameObject);
            if (player.comboNum < 3 && !player.comboarr.Contains(2))
            {
                player.comboNum += 1;
                player.comboarr.Add(2);
                player.combo.enabled = true;
                player.combo.text = "x" + player.comboNum;
            }
            else
            {
                player.combo.enabled = false;
                player.comboNum = 0;
                player.comboarr.Clear();
            }
            gameObject.SetActive(false) ;
        }
        if (collision.gameObject.tag == "Enemy3")
        {
            if (collision.gameObject.GetComponent<EnemyHealth>().CurrentHealth > 0)
            {
                collision.gameObject.GetComponent<EnemyHealth>().Damage(1);
                collision.gameObject.GetComponent<Transform>().localScale = new Vector2(0.7f, 0.7f);
            }
            if (collision.gameObject.GetComponent<EnemyHealth>().CurrentHealth == 0)
            {
                player.UpScore(20);
                Destroy(collision.gameObject);
                if (player.comboNum < 3 && !player.comboarr.Contains(3))
                {
                    player.comboNum += 1;
                    player.comboarr.Add(3);
                    player.combo.enabled = true;
                    player.combo.text = "x" + player.comboNum;
                }
                else
                {
                    player.combo.enabled = false;
                    player.comboNum = 0;
                    player.comboarr.Clear();
                }
            }
            gameObject.SetActive(false);
        }
    }
}
