/*
 * Reports whether any collider tagged "hostile" overlaps this object's 2D collider.
 * CollideExecuter asks it before firing non-transition triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RelocatePreventerOnEnemyProximity : MonoBehaviour {

	private Collider2D thisCollider;
    
    void Start () {
		thisCollider = GetComponent<Collider2D>();
	}

	void Update () {
	}

	public bool NoEnemiesNearby () {
		var result = new Collider2D[100];
		var cf = new ContactFilter2D();
		cf.NoFilter();
		// Only up to 100 overlaps are recorded. Unused slots stay null and are skipped below.
		thisCollider.OverlapCollider(cf, result);
		return result.Where(c => c != null && c.tag == "hostile").Count() <= 0;
	}
}
