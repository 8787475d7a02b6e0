/*
 * Starts hidden; when Player_Gulgor enters this trigger, it takes damage from that player's
 * health, flags the hit on its movement, then hides again.
 */
using UnityEngine;

public class TrapHitBox : MonoBehaviour {
	public float damage;
	private Player player;
	private PlayerMovement pMovement;

	void Awake()
	{
		// The player is looked up by name once, so a missing object fails here.
		player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
		pMovement = player.GetComponent<PlayerMovement>();
	}

	void Start () {
		this.gameObject.SetActive(false);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.name.Equals("Player_Gulgor"))
		{
			player.health -= damage;
			pMovement.isHit = true;
			this.gameObject.SetActive(false);
		}
	}

}
