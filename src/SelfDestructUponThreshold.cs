using UnityEngine;

public class SelfDestructUponThreshold : MonoBehaviour {

    public Transform reference;
    public float xThreshold = 20, yThreshold = 20;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Destroyed once the distance on either axis exceeds its threshold, 20 units by default.
		if(Mathf.Abs(reference.position.x - transform.position.x) > xThreshold || Mathf.Abs(reference.position.y - transform.position.y) > yThreshold)
        {
            Destroy(gameObject);
        }
	}
}
