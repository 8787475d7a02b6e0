/*
 * Runs a dialog once the object named Player_Gulgor enters the trigger. The entry handler disables
 * the collider, queues the unique ID in GameData unless attachToAnObject is set, may report an
 * achievement, marks the tutorial trigger done and starts TriggerDialog. TriggerDialog fires
 * callBackEvents, hands the dialog to the conversation processor with LinesDeliveredCallBack,
 * waits delay in real time, then either pauses the game and switches context or only shows the
 * context. LinesDeliveredCallBack undoes the pause when the lines end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LocationBasedDialogTrigger : MonoBehaviour
{
	public Player player;
	public TextAsset dialogSource;
	public ConversationProcessor conversationProcessor;
	public float delay;
	public UnityEvent[] callBackEvents;

	bool objectTrigger;

	bool startDialog;

	TutorialTriggerController tutTrigger;

	ObjectUniqueID myId;

	GameData gameData;

	public bool attachToAnObject;

	public bool pauseInducing = true;
	//extension for records page
	public bool ratKingEncounterTrigger; //check muna if it is a ratking trigger 
	public PowerUp[] PowerUpToPick; //powerups to check for the achievement
	public StoryItem firstStory; //last item to check for the achievements
	//end of extension

	void Awake(){
		gameData = GameObject.FindGameObjectWithTag ("GameDataHandler").GetComponent<GameData> ();
		if (GetComponent<ObjectUniqueID> () != null) {
			myId = GetComponent<ObjectUniqueID> ();
		}
		if (GetComponent<PowerUp>() != null) {
			objectTrigger = true;
		} else {
			objectTrigger = false;
		}

		// A TutorialTriggerController is added if missing, so tutTrigger.isDone can be set later
		// without a null check.
		if (GetComponent<TutorialTriggerController> () == null) {
			tutTrigger = gameObject.AddComponent<TutorialTriggerController> ();
		} else {
			tutTrigger = GetComponent<TutorialTriggerController> ();
		}

	}

	void Start(){
		if (ratKingEncounterTrigger) {
		}
	}

	void LinesDeliveredCallBack()
	{

		Time.timeScale = 1.0f;
		GetComponent<ContextChanger> ().ChangeToOppositeContext ();
		conversationProcessor.Deconfigure ();
		player.dialogAreOn = false;
	}

	void OnTriggerEnter2D(Collider2D collider2D)
	{
		if (collider2D.name.Equals("Player_Gulgor"))
		{
			// With the collider off, no further enter events arrive.
			GetComponent<Collider2D> ().enabled = false;

			if (GetComponent<ObjectUniqueID> () != null && !attachToAnObject) {
				gameData.itemToBeProcessed.Add (myId.uniqueID);
			}
			if (ratKingEncounterTrigger) {
				// noRecord becomes false as soon as any listed power-up is picked up and is true
				// only if none are. An empty array leaves its previous value.
				foreach (PowerUp pu in PowerUpToPick) {
					if (!pu.pickedUp) {
						noRecord = true;
					} else {
						noRecord = false;
						break;
					}
				}
				if (noRecord) {
					if (firstStory.pickedUp) {
						noRecord = false;
					} else { //achieve "no records"
						// Reported only for a signed-in local user, and the result callback
						// ignores success.
						if(Social.localUser.authenticated)
							Social.ReportProgress ("NO_RECORDS_ACHIEVEMENT_ID", 100.0, (bool success) => {
							});
							}
				}
			}
			if(!startDialog)
			{
				tutTrigger.isDone = true;
				startDialog = true;
				if (ratKingEncounterTrigger) {	
				}
				StartCoroutine(TriggerDialog());

			}
		}
	}
	bool noRecord;

	IEnumerator TriggerDialog()
	{
		if (callBackEvents != null) {
			foreach(UnityEvent item in callBackEvents){
				item.Invoke ();
			}
		}

		conversationProcessor.Configure(dialogSource, LinesDeliveredCallBack);

		// Real time is used, so the wait still ends if timeScale is already zero.
		yield return new WaitForSecondsRealtime(delay);
		if (pauseInducing) {
			player.dialogAreOn = true;
			// Time stays stopped until LinesDeliveredCallBack sets it back to 1.
			Time.timeScale = 0.0f;
			GetComponent<ContextChanger> ().ChangeToThisContext ();
		} else {
			GetComponent<ContextChanger> ().ShowThisContext ();
		}

		conversationProcessor.CurrentDisplayedLine = 0;

		// Objects carrying a PowerUp stay active, and other triggers deactivate themselves.
		if(!objectTrigger)
		{
			gameObject.SetActive(false);
		}
	}
}
