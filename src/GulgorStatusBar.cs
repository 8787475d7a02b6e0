/*
 * Keeps two UI fill images in step with the health and energy of the Player on the object named
 * Player_Gulgor, read every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GulgorStatusBar : MonoBehaviour {
    
    float healthFillAmount;
    float energyFillAmount;

    public Image healthContent;
    public Image energyContent;

    Player player;

    private float currHealth, currEnergy;

	// Use this for initialization
	void Awake ()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        HandleBar();
	}

    public void HandleBar()
    {
        // Multiplying by 1f makes this a float division whatever the field types, so 30 of 100
        // gives 0.3; fillAmount is clamped to 0..1 by Image.
        currHealth = (player.Health * 1f )/ player.MaxHealth;
        currEnergy = (player.Energy * 1f) / player.MaxEnergy;

        healthFillAmount = currHealth;
        healthContent.fillAmount = healthFillAmount;

        energyFillAmount = currEnergy;
        energyContent.fillAmount = energyFillAmount;
    }
}
