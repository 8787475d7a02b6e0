using UnityEngine;

/// <summary>
/// Child trigger that damages hostiles on first contact while canDamage is set by the parent
/// missile.
/// </summary>
public class MissileDamage : MonoBehaviour {
	//prefab for my explosion, where the enemy is hit
	public GameObject hitBullet;
	//the missiles damage
	public float damage;
	//if it can damage the enemy
	public bool canDamage;
	Enemy enemy;

	void Awake() {
		canDamage=true;
	}
	//  Use this method for collision detection with triggers to occur
	void OnTriggerEnter2D (Collider2D col) {
		//if it hits an enemy and can damage them do the following
		if (canDamage && col.gameObject.tag.Equals("hostile")) {
			//if the collision object has the Enemy class in it, do the following
			if(col.GetComponent<Enemy>()!=null) {
				//if the enemy hit can be affected by hits
				if(!col.GetComponent<EnemyController>().unaffectedByHits) {
					//get the enemy collider's object
					enemy = col.GetComponent<Enemy>();
					//is hit, is true
					enemy.isHit = true;
					//decrement it's health
					enemy.health-=damage;
					//create an explosive epic to hit the enemy
					InitiateHitEffect(enemy.transform.position);
				}
			} else if(col.GetComponent<IHealth>()!=null) {
				IHealth enemy = col.GetComponent<IHealth>();
				if(enemy!=null) {
					if (!enemy.IsEnergyImmune) {
						//decrement it's health
						enemy.CurrentHealth-=damage;
						//create an explosive epic to hit the enemy
						InitiateHitEffect(col.GetComponent<Transform>().position);
					}
				}
			}
		}
	}
	void InitiateHitEffect(Vector3 hitPos) {
		//instantiate the hit bullet
		GameObject hitEffect = Instantiate(hitBullet,
			                     new Vector3(hitPos.x,hitPos.y,transform.position.z), 
			                     Quaternion.identity);
		//destroy it within 0.5 seceonds
		Destroy(hitEffect, 0.5f);
	}
}
