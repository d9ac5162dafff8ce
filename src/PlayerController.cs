/*
 * Controls the player ship: movement from input, aiming at the mouse, single and automatic fire, a
 * special volley, taking damage from triggers, score, and the game-over screen. Bullet calls
 * UpScore and changes the public combo fields. Update then pays the bonus for a full combo.
 * HealthBar calls Death when health runs out.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private float _moveSpeed = 2f;

    [SerializeField] private GameObject _bulletPrefab;
    [SerializeField] private Transform _firingPoint;

    private Rigidbody2D _rb;
    private Vector2 mousePos;
    private Vector2 _moveDirection;
    bool autofire;
    private TMP_Text score;
    public TMP_Text finalScore;
    int scoreInt;
    int powerupInt;
    public float scorePercent;
    public GameObject final;
    private Health health;
    private float timer;
    public Transform[] bulletPos;
    [SerializeField] private GameObject _specialBulletPrefab;
    public float damageDelay = 2f;
    public TMP_Text combo;
    public int comboNum;
    public List<int> comboarr;
    bool invulnerable;
    // Start is called before the first frame update
    void Start()
    {
        combo.enabled = false;
        scorePercent = 0;
        health = GetComponent<Health>();
        score = GameObject.FindGameObjectWithTag("Score").GetComponent<TMP_Text>();
        scoreInt = 0;
        score.text = scoreInt.ToString();
        _rb = GetComponent<Rigidbody2D>();
        autofire = false;
        // Restores normal time because Death sets the time scale to 0.
        Time.timeScale = 1;
        Cursor.visible = false;
    }

    public void OnMove(InputValue inputValue)
    {
        _moveDirection = inputValue.Get<Vector2>();
    }

    public void OnAttack(InputValue inputValue)
    {
        // A press fires at once and resets the timer, so the next automatic shot follows about 0.2
        // seconds later. Releasing stops automatic fire.
        if (inputValue.isPressed)
        {
            Shoot();
            timer = 0;
            autofire = true;
        }
        if (!inputValue.isPressed)
        {
            autofire = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A full combo of three different enemy kinds earns 50 points. The count is then cleared,
        // and the combo text hides after a second.
        if(comboNum == 3)
        {
            UpScore(50);
            comboNum = 0;
            comboarr.Clear();
            StartCoroutine(HideCombo());
        }

        mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Subtracts 90 degrees so the ship's up axis, not its right axis, points at the mouse.
        float angle = Mathf.Atan2(mousePos.y - transform.position.y, mousePos.x - transform.position.x) * Mathf.Rad2Deg - 90f;
        transform.localRotation = Quaternion.Euler(0, 0, angle);

        if (autofire)
        {
           
            timer += Time.deltaTime;
            if (timer > .2)
            {
                timer = 0;
                Shoot();
            }
        }
    }

    public void OnPowerup()
    {
        // scorePercent reaches 1 after 100 points, for example ten Enemy1 kills. The volley then
        // fires from every bulletPos and the meter resets to 0.
        if (scorePercent >= 1)
        {
            foreach (var pos in bulletPos)
            {
                GameObject bulletObj = Instantiate(_specialBulletPrefab, pos.position, Quaternion.identity);
                bulletObj.transform.right = pos.transform.up.normalized;
            }
            powerupInt = 0;
            scorePercent = 0;
        }
    }

    private void FixedUpdate()
    {
        _rb.linearVelocity = _moveDirection.normalized * _moveSpeed;
    }

    void Shoot()
    {
        Instantiate(_bulletPrefab, _firingPoint.position, _firingPoint.rotation);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Contact on layer 6 costs one health point and deactivates the other object. Layer 8
        // costs one point without deactivating it. Both then block further damage for damageDelay
        // seconds.
        if (collision.gameObject.layer == 6 && health.CurrentHealth > 0)
        {
            if (invulnerable) return;
            invulnerable = true;
            StartCoroutine(DamageDelay());
            health.Damage(1);
            collision.gameObject.SetActive(false);
        }
        if (collision.gameObject.layer == 8 && health.CurrentHealth > 0)
        {
            if (invulnerable) return;
            invulnerable = true;
            StartCoroutine(DamageDelay());
            health.Damage(1);
        }
    }
    /// <summary>
    /// Keeps applying layer 8 contact, so damage repeats each time invulnerability ends while the
    /// contact lasts.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 8)
        {
            OnTriggerEnter2D(collision);
        }
    }
    IEnumerator DamageDelay()
    {
        yield return new WaitForSeconds(damageDelay);
        invulnerable = false;
    }
    public void UpScore(int amount)
    {
        scoreInt += amount;
        powerupInt += amount;
        score.text = scoreInt.ToString();
        // Divides by 100f so the result is a fraction. It can go above 1, because points keep
        // adding up until the powerup is used.
        scorePercent = powerupInt/100f;
    }

    public void Death()
    {
        final.SetActive(true);
        finalScore.text = scoreInt.ToString();
        // Pausing time stops physics and timers while the final panel is shown. The cursor is
        // unlocked and shown so the menu can be clicked.
        Time.timeScale = 0;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    IEnumerator HideCombo()
    {
        yield return new WaitForSeconds(1);
        combo.enabled = false;
    }
}
