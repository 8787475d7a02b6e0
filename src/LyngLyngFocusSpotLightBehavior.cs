using UnityEngine;

/// <summary>
/// Keeps the spotlight on targetTransform, which the intro switches to the boss's "center" child.
/// </summary>
public class LyngLyngFocusSpotLightBehavior : MonoBehaviour {

    public Transform targetTransform;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // targetTransform has to be set before the first Update runs.
        transform.position = targetTransform.position;
	}
}
