/*
 * Opens a dialog a set time after this object becomes active, optionally pausing the game, and
 * records its ID in GameData. Update starts TriggerDialog, which configures ConversationProcessor
 * with LinesDeliveredCallBack, waits, shows the dialog context and deactivates the object; the
 * callback later undoes the pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeBasedDialogTrigger : MonoBehaviour
{
    private TutorialTriggerController tutTrigger;

    public Player player;

    public TextAsset dialogSource;
    public ConversationProcessor conversationProcessor;

    public float timeInSeconds;

    public ButtonDisabler buttonDisabler;

    public bool startDialog;

    public ContextChanger pauseButton;
    public GameObject canvasInGameUI;

    GameData gameData;
    ObjectUniqueID myId;

    public bool pauseInducing = true;

    private void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        myId = GetComponent<ObjectUniqueID>();

        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        buttonDisabler = GameObject.FindGameObjectWithTag("disabler").GetComponent<ButtonDisabler>();

        if (GameObject.FindGameObjectWithTag("Canvas_InGameUI") != null)
        {
            canvasInGameUI = GameObject.FindGameObjectWithTag("Canvas_InGameUI");

            pauseButton = canvasInGameUI.transform.GetChild(3).GetComponent<ContextChanger>();
        }
        tutTrigger = GetComponent<TutorialTriggerController>();
    }

    void Update()
    {
        tutTrigger.isDone = true ;

        // A restart or a return to the main menu from the pause button deactivates the object
        // instead of showing the dialog.
        if (pauseButton.restarting == true || pauseButton.returningToMain == true)
        {
            gameObject.SetActive(false);
        }
        else if (!startDialog)
        {
            // One coroutine per activation; it turns the object off when its delay ends.
            startDialog = true;
            StartCoroutine(TriggerDialog());
        }
    }

    void OnDisable()
    {
        // Disabling stops the coroutine, so the next activation starts a new one.
        startDialog = false;
    }

    /// <summary>
    /// Called once the dialog lines are delivered: it restores normal time, switches the context
    /// back, releases the conversation and clears player.dialogAreOn.
    /// </summary>
    void LinesDeliveredCallBack()
    {
        Time.timeScale = 1;
        GetComponent<ContextChanger>().ChangeToOppositeContext();
        conversationProcessor.Deconfigure();
        player.dialogAreOn = false;
    }

    IEnumerator TriggerDialog()
    {

        if (buttonDisabler.returningToMain == false)
        {
            conversationProcessor.Configure(dialogSource, LinesDeliveredCallBack);
            // WaitForSeconds counts scaled time, so the delay does not advance while
            // Time.timeScale is 0.
            yield return new WaitForSeconds(timeInSeconds);


            gameData.itemToBeProcessed.Add(myId.uniqueID);

            // pauseInducing picks between stopping time with a context switch, or only showing the
            // context so the game keeps running.
            if (pauseInducing == true)
            {
                player.dialogAreOn = true;
                Time.timeScale = 0;
                GetComponent<ContextChanger>().ChangeToThisContext();
            }
            else
            {
                GetComponent<ContextChanger>().ShowThisContext();
            }
            conversationProcessor.CurrentDisplayedLine = 0;


            gameObject.SetActive(false);

        }
        else
        {
            // On a return to the main menu the dialog is skipped, the time scale goes back to 1
            // and the object is deactivated.
            Debug.Log("here ver 2");
            Time.timeScale = 1;
            gameObject.SetActive(false);
        }
            
    }
}
