using UnityEngine;

public class GenericPickup : MonoBehaviour
{
	public delegate void OnPickedUpCallback();


	// In case we want to separate this script from Player class in
	// the future, there's no reason why this script can't detect the
	// associated collider on its own.
	public Player designatedPlayer;
	public bool IsPicked = false;

	public OnPickedUpCallback CallbackOnPickup = null;

	// Use this for initialization
	void Start() {
		
	}

	// Update is called once per frame
	void Update() {
		
	}

	void OnTriggerEnter2D(Collider2D collider2D) {
		// Only the collider on designatedPlayer counts; designatedPlayer must be assigned or this
		// throws.
		if (designatedPlayer.GetComponent<Collider2D>() == collider2D) {
			IsPicked = true;
			// The callback is optional; IsPicked is set whether or not one is registered.
			if (CallbackOnPickup != null) {
				CallbackOnPickup();
			}
		}
	}
}
