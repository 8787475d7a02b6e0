/*
 * Opens the first tutorial dialog. Update starts the coroutine on every active frame. After one
 * second, a run flags the player's dialog as on, sets timescale to 0, shows the dialog canvas,
 * switches context and deactivates this object. Deactivating the object stops any runs still
 * pending.
 */
using System.Collections;
using UnityEngine;

public class FirstTutorialTrigger : MonoBehaviour
{
  public Canvas cutsceneDialog;
  public Player player;

  void Awake()
  {
    player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
  }


	// Use this for initialization
	void Start ()
  {
    cutsceneDialog.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
  {
    StartCoroutine(TriggerFirstTutorial());
	}

  IEnumerator TriggerFirstTutorial()
  {
    yield return new WaitForSeconds(1f);
    player.dialogAreOn = true;
    // With timeScale at zero the game pauses behind the dialog. PostDialogUnpauser restores it to
    // 1.
    Time.timeScale = 0;
    cutsceneDialog.gameObject.SetActive(true);
    GetComponent<ContextChanger>().ChangeToThisContext();
    gameObject.SetActive(false);
  }
}
