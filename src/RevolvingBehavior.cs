using UnityEngine;

public class RevolvingBehavior : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () {
		// Clockwise spin at 50 degrees per second, slowed or stopped with time scale.
		transform.Rotate (0.0f, 0.0f, Time.deltaTime * -50.0f);
	}
}
