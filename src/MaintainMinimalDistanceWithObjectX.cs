using UnityEngine;

// Ensures that the object is not left behind by the target or advances too much forward
// IF: The object is beyond a certain distance from the target along the x-axis
// THEN: The object relocates to a desired position relative to the target, but only along the x-axis.
// Strongly adheres to thresholds.
public class MaintainMinimalDistanceWithObjectX : MonoBehaviour 
{
	public Transform target;

	public float maximumDistance;

	public float relativeRelocatePointX;   // Point from target where object repositions itself. 

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Once farther than maximumDistance on x, the object jumps to relativeRelocatePointX on
		// its own side of the target.
		if (Mathf.Abs (transform.position.x - target.position.x) > maximumDistance)
		{
			// Example: target at 10, object at -5, max 12, relocate 8: object moves to 10 - 8 = 2.
			transform.position = new Vector3 (target.position.x 
				+ relativeRelocatePointX * (transform.position.x  < target.position.x ? 1 : -1), 
				transform.position.y, transform.position.z);
		}
	}
}
