/*
 * Polls the trigger handler's current trigger every frame, hiding all story objects at start and
 * then removing invisible walls and revealing story objects as the trigger reaches 2, 4 and 5.
 */
using UnityEngine;

public class TutorialStoryController : MonoBehaviour {

	public GameObject[] storyGameObjects;
	public GameObject[] inviWall;

	public TriggerHandler trigHandler;

	private int currentTrigger;

	private bool doneWithThis;

	void Awake(){
		foreach (GameObject story in storyGameObjects) {
			story.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		currentTrigger = trigHandler.currentTrigger;

		if (currentTrigger.Equals(2)) {
			inviWall[0].SetActive(false);
			storyGameObjects[0].SetActive(true);
		}
		if (currentTrigger.Equals(4)) {
			inviWall[1].SetActive(false);
			storyGameObjects[1].SetActive(true);
		}

		if (currentTrigger.Equals(5) && !doneWithThis) {
			inviWall[2].SetActive(false);
			// Starts at index 1, so story object 0 is left as it is; doneWithThis keeps this step
			// to a single run.
			for (int i = 1; i < storyGameObjects.Length; i++) {
				storyGameObjects[i].SetActive(true);
			}

			doneWithThis = true;
		}
	}
}
