/*
 * Stores an enemy's hit points; Damage subtracts the amount and clamps the result between zero and
 * _max.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviour
{
    [SerializeField]
    private float _current = 3f;

    [SerializeField]
    private float _max = 3f;

    public float CurrentHealth => _current;

    public void Damage(int damage)
    {
        _current -= damage;
        _current = Mathf.Clamp(_current, 0f, _max);
    }
}
