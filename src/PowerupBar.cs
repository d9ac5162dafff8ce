using UnityEngine;
using UnityEngine.UI;

public class PowerupBar : MonoBehaviour
{
    [SerializeField]
    private Image _fillBar;
    public PlayerController player;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // fillAmount is clamped to 0..1, so an overcharged value shows as full.
        _fillBar.fillAmount = player.scorePercent;
    }
}
