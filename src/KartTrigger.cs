using UnityEngine;

public class KartTrigger : MonoBehaviour
{
	KartGulgorController controller;
	public bool hasEntered;
	// Use this for initialization
	void Awake ()
	{
		controller = GetComponentInParent<KartGulgorController> ();
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		// Entry is ignored while the controller is resetting.
		if (col.name.Equals ("Player_Gulgor") && !controller.resetTrigger) {
			hasEntered = true;
		}
	}
	private void OnTriggerExit2D(Collider2D col)
	{
		// Only the player leaving clears the flag.
		if (col.name.Equals ("Player_Gulgor")) {
			hasEntered = false;
		}
	}
}
