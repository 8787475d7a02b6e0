/*
 * Damages objects tagged 'hostile' when they enter this trigger. An Enemy component takes
 * priority: it is flagged as hittable and hit, and its health drops by damage. Otherwise an
 * IHealth component has CurrentHealth lowered by the same amount.
 */
using UnityEngine;

public class ExplosionHitBox : MonoBehaviour {
    public float damage;
    
    Vector3 hitPosition;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag.Equals("hostile"))
        {
            if (col.GetComponent<Enemy>() != null)
            {
                var enemy = col.GetComponent<Enemy>();

                enemy.canBeHit = true;
                hitPosition = enemy.transform.position;
                enemy.isHit = true;

                enemy.health -= damage;
            }
            else if (col.GetComponent<IHealth>() != null)
            {
                var health = col.GetComponent<IHealth>();

                health.CurrentHealth -= damage;
            }
        }
    }
}
