/*
 * Once marked done, counts waitTime down and then switches the tutorial player's enabled
 * controllers to controllersToBeOn; does nothing if no TutorialPlayerController object was found
 * at Awake.
 */
using UnityEngine;

public class TutorialTriggerController : MonoBehaviour {

	public bool isDone;

	public bool shouldActivateControls;
	public float waitTime;

	private TutorialPlayerController tutorialPlayerController;
	public TutorialPlayerController.Controllers controllersToBeOn;

	// Use this for initialization
	void Awake () {
		if (GameObject.Find("TutorialPlayerController") != null) {
			tutorialPlayerController = GameObject.Find("TutorialPlayerController").GetComponent<TutorialPlayerController>();
		}
	}

	// Update is called once per frame
	void Update () {
		if (tutorialPlayerController == null) {
			return;
		}
		if (shouldActivateControls && isDone) {
			if (waitTime > 0) {
				// Unscaled time keeps the countdown running while Time.timeScale is zero or
				// reduced.
				waitTime -= Time.unscaledDeltaTime;
			} else {
				tutorialPlayerController.controllers = controllersToBeOn;
			}
		}
	}
}
