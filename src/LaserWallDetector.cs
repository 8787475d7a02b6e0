/*
 * Probes a short distance past the edge of this object's circle collider, toward the side the
 * parent laser faces, and raises hitWall when the first masked collider reached is tagged "wall";
 * leaving any trigger lowers it.
 */
using UnityEngine;

public class LaserWallDetector : MonoBehaviour {

	public bool hitWall;
	RaycastHit2D hit;
	CircleCollider2D circleCol;
	LaserBehavior laser;
	public LayerMask layerToBeHit;
	public float hitLength;
	void Awake() {
		// Needs a LaserBehavior on this object or a parent.
		laser=GetComponentInParent<LaserBehavior>();
		circleCol=GetComponent<CircleCollider2D>();
	}
	void OnTriggerExit2D(Collider2D col) {
		hitWall=false;
	}
	// Update is called once per frame
	void Update () {
		if (laser.directionRight) {
			Vector3 source=new Vector3(circleCol.bounds.max.x,
			transform.position.y,1);
			Vector3 target=new Vector3(circleCol.bounds.max.x+hitLength,
			transform.position.y,1);

			Debug.DrawLine(source,target,Color.magenta);

			hit=Physics2D.Linecast(source, target,layerToBeHit);
			// A miss leaves hitWall unchanged.
			if (hit.collider!=null) {
				Debug.Log(hit.collider.tag);
				if (hit.collider.tag=="wall") {
					hitWall=true;
				} else {
					hitWall=false;
				}
			}

		} else {
			Vector3 source=new Vector3(circleCol.bounds.min.x,
			transform.position.y,1);

			// Reaches hitLength leftward, matching the right-hand Linecast.
			hit=Physics2D.Raycast(source, Vector2.left, hitLength,layerToBeHit);

			Debug.DrawRay(source, Vector2.left*hitLength, Color.magenta);

			if (hit.collider!=null) {
				Debug.Log(hit.collider.tag);
				if (hit.collider.tag=="wall") {
					hitWall=true;
				} else {
					hitWall=false;
				}
			}
		}
	}
}
