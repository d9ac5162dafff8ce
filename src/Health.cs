/*
 * Stores the player's hit points and makes the player's two visuals blink after each hit. Damage
 * clamps the health value and starts FlashVisuals, which toggles both renderers on a fixed timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour
{
    [SerializeField]
    private float _current = 3f;

    [SerializeField]
    private float _max = 3f;

    [SerializeField]
    private int numFlashes = 6;

    [SerializeField]
    private float timeBetweenFlash = .1f;

    [SerializeField]
    private GameObject _playerVisuals;

    [SerializeField]
    private GameObject _playerVisuals2;


    public float CurrentHealth => _current;

    public void Damage(int damage)
    {
        _current -= damage;
        _current = Mathf.Clamp(_current, 0f, _max);
        StartCoroutine(FlashVisuals());
    }

    IEnumerator FlashVisuals()
    {
        // The enabled state of the first renderer decides the state of both. With the defaults,
        // six toggles at 0.1 seconds take 0.6 seconds.
        for (int i = 0; i < numFlashes; i++)
        {
            if (_playerVisuals.GetComponent<Renderer>().enabled)
            {
                _playerVisuals.GetComponent<Renderer>().enabled = false;
                _playerVisuals2.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                _playerVisuals.GetComponent<Renderer>().enabled = true;
                _playerVisuals2.GetComponent<Renderer>().enabled = true;
            }
            yield return new WaitForSeconds(timeBetweenFlash);
        }
        // Turns both renderers back on after the loop, so the player is visible when the blinking
        // ends.
        _playerVisuals.GetComponent<Renderer>().enabled = true;
        _playerVisuals2.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(1);

    }
}
