/*
 * On contact, adds healthEffect and energyEffect to the player.
 */
using UnityEngine;

public class SwarmBossHealthEnergyEffect : MonoBehaviour {

    public float energyEffect;
    public float healthEffect;
    Player player;
    PlayerMovement pMovement;

	// Use this for initialization
	void Start () {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        pMovement = player.GetComponent<PlayerMovement>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject == player.gameObject)
        {
            player.Health += healthEffect;
            player.Energy += energyEffect;

            // Only a negative health change knocks the player back, with stagger force 4; healing
            // or zero applies no stagger.
            if (healthEffect < 0)
            {
                pMovement.horizontalStaggerForce = 4f;
                pMovement.isHit = true;
            }
        }
    }
}
