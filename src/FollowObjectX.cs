using UnityEngine;

public class FollowObjectX : MonoBehaviour {

    public Transform target;

    public float interval;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // Snaps x to a multiple of interval, rounding toward zero: 23 gives 20 and -23 gives -20
        // with interval 10. interval must not be 0.
        transform.position = new Vector3(
            target.position.x - target.position.x % interval, 
            transform.position.y, 
            transform.position.z);
	}
}
