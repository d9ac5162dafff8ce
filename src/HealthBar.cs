/*
 * Shows the player's health as three icons by turning them on or off each frame. When health
 * reaches 0, all three are hidden and the player's Death is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    [SerializeField]
    private Health _health;
    [SerializeField]
    private Image _health1;
    [SerializeField]
    private Image _health2;
    [SerializeField]
    private Image _health3;
    public PlayerController player;

    // Update is called once per frame
    void Update()
    {
        if (_health == null) return;
        // The exact comparisons work because Damage subtracts whole numbers from 3 and clamps, so
        // the value is always a whole number.
        if(_health.CurrentHealth == 3)
        {
            _health1.enabled = true;
            _health2.enabled = true;
            _health3.enabled = true;
        }
        if (_health.CurrentHealth == 2)
        {
            _health1.enabled = true;
            _health2.enabled = true;
            _health3.enabled = false;
        }
        if (_health.CurrentHealth == 1)
        {
            _health1.enabled = true;
            _health2.enabled = false;
            _health3.enabled = false;
        }
        if (_health.CurrentHealth == 0)
        {
            _health1.enabled = false;
            _health2.enabled = false;
            _health3.enabled = false;
            // Death is called on every frame while health stays 0.
            player.Death();
        }
    }
}
