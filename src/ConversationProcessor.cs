/*
 * Parses a speaker-and-line script into dialog entries and plays them back on a two-sided dialog
 * panel. Configure fills the list and stores a completion callback. Assigning CurrentDisplayedLine
 * draws that line, and assigning a value at or past the end runs the callback instead. Update
 * moves on one line after the timerContinue delay, followed by either three seconds of wall-clock
 * time while the game runs or a mouse click while it is paused; it also manages the skip and
 * continue buttons. Deconfigure hides the panel and clears the list and the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One parsed script line: the trimmed speaker name and the untrimmed text after the first colon.
/// </summary>
struct Dialog
{
    public string Speaker;
    public string Line;

    public Dialog(string speaker, string line)
    {
        Line = line;
        Speaker = speaker;
    }
}

public class ConversationProcessor : MonoBehaviour
{
    public delegate void AllLinesPassedCallBack();
    public Text leftSpeakerText;
    public Animator leftSpeakerPortrait;
    public Text rightSpeakerText;
    public Animator rightSpeakerPortrait;
    public GameObject skipButton;
    public GameObject continueButton;
    public GameObject pauseActive;
    private List<Dialog> dialogs;
    private AllLinesPassedCallBack whenAllLinesArePassedCallBack;
    private UserDataHandler userDataHandler;

    #region Dialog progression
    private Image skipImg;
    public bool randomTrivia;
    public bool skipPressed;
    public bool overSkipButton;

    #region Timer for display automatic string writing
    public float timerContinue;
    private float timerContineHolder;
    #endregion

    public int NumberOfLines
    {
        get
        {
            if (dialogs != null)
            {
                return dialogs.Count;
            }
            else {
                return 0;
            }
        }
    }
    /// <summary>
    /// Wall-clock time at which the last line was displayed, used by Update's three-second
    /// auto-advance.
    /// </summary>
    private DateTime lastTextChange;
    private int currentDisplayedLine;
    public int CurrentDisplayedLine
    {
        get
        {
            return currentDisplayedLine;
        }
        set
        {
            // Negative indexes are ignored, and so is any index while no script is configured.
            if (dialogs != null && dialogs.Count > value && value >= 0)
            {
                try
                {
                    lastTextChange = DateTime.Now;
                    currentDisplayedLine = value;

                    // Only the speaker Gulgor goes on the left; any other name goes on the right.
                    // The portrait Animator plays a state named "anim_" plus the speaker, for
                    // example "anim_Gulgor".
                    switch (dialogs[value].Speaker)
                    {
                        case "Gulgor":

                            leftSpeakerText.gameObject.SetActive(true);
                            leftSpeakerText.text = dialogs[currentDisplayedLine].Line;
                            leftSpeakerPortrait.gameObject.SetActive(true);
                            leftSpeakerPortrait.Play("anim_" + dialogs[currentDisplayedLine].Speaker);
                            rightSpeakerText.gameObject.SetActive(false);
                            rightSpeakerPortrait.gameObject.SetActive(false);
                            break;
                        default:
                            rightSpeakerText.gameObject.SetActive(true);
                            rightSpeakerText.text = dialogs[currentDisplayedLine].Line;
                            rightSpeakerPortrait.gameObject.SetActive(true);
                            rightSpeakerPortrait.Play("anim_" + dialogs[currentDisplayedLine].Speaker);
                            leftSpeakerText.gameObject.SetActive(false);
                            leftSpeakerPortrait.gameObject.SetActive(false);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    Debug.LogError("error with anim_" + dialogs[currentDisplayedLine].Speaker);
                }
            }
            else if (dialogs != null && dialogs.Count <= value && whenAllLinesArePassedCallBack != null)
            {
                // Runs on every assignment at or beyond Count while a script is configured, not
                // just the first, for example when Update keeps adding 1 after the last line.
                whenAllLinesArePassedCallBack();
            }
        }
    }
    #endregion


    private void Awake()
    {
        userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
    }

    private void Start()
    {
        timerContineHolder = timerContinue;
    }

    public void OverSkipButton()
    {
        if (skipButton.activeInHierarchy)
        {
            if (!pauseActive.activeInHierarchy)
            {
                overSkipButton = true;
            }
            else
            {
                overSkipButton = false;
            }
        }
    }

    public void NotOverSkipButton()
    {
        if (overSkipButton)
        {
            overSkipButton = false;
        }
    }

    public void SkipButton()
    {
        if (!pauseActive.activeInHierarchy)
        {
            skipPressed = true;
            // Jumping to Count runs the completion callback at once; skipPressed then stops Update
            // from advancing further until Deconfigure clears it.
            CurrentDisplayedLine = dialogs.Count;
        }
    }

    void Update()
    {
        if (!pauseActive.activeInHierarchy)
        {
            // The continue button is shown only while time is stopped, which is when a click is
            // needed to move on.
            continueButton.SetActive(Time.timeScale == 0f);
        }
        if ((randomTrivia))
        {
            skipButton.SetActive(false);
        }
        else if ((!randomTrivia))
        { 
            // The skip button appears only for non-trivia dialogs, and only once numberOfNewGame
            // exceeds 1.
            if (userDataHandler.numberOfNewGame > 1)
            {
                skipButton.SetActive(true);
            }
            else
            {
                skipButton.SetActive(false);
            }
        }
        if (!overSkipButton && !pauseActive.activeInHierarchy)
        { 
            // After timerContinue runs out, a line advances when either the game is running and 3
            // s have passed since the last line, or the mouse is clicked while paused. The timer
            // is reset whether or not the line advanced, so each advance waits the full delay
            // again.
            if ((timerContinue > 0))
            {
                // Uses unscaled time, so the delay still counts down while timeScale is 0.
                timerContinue -= Time.unscaledDeltaTime;
            }
            else if ((Time.timeScale > 0) && (DateTime.Now - lastTextChange >= TimeSpan.FromSeconds(3)) || (Input.GetMouseButtonDown(0) && Time.timeScale == 0))
            {
                if ((!skipPressed))
                {          
                    CurrentDisplayedLine += 1;
                    timerContinue = timerContineHolder;
                }
                timerContinue = timerContineHolder;
            }
        }
        // Clears a stale hover flag when the button is hidden, because that flag alone blocks
        // advancing.
        if (!skipButton.activeInHierarchy)
        { 
            overSkipButton = false;
        }
    }

    /// <summary>
    /// Lines without ':', such as blank ones, are skipped; trailing newlines are dropped first.
    /// Only the text between the first and second colon is kept, and it is not trimmed. The first
    /// line is not displayed here; setting CurrentDisplayedLine does that.
    /// </summary>
    public void Configure(TextAsset conversationSource, AllLinesPassedCallBack allLinesArePassedCallBack)
    {
        dialogs = new List<Dialog>();
        string[] linedDialog = conversationSource.text.TrimEnd().Split(new char[] {'\n'});
        foreach (string s in linedDialog)
        {
            // For "Gulgor: Wait: no" the pieces are "Gulgor", " Wait" and " no", so the stored
            // line is " Wait".
            string[] componentDialog = s.Split(new char[] { ':' });
            if (componentDialog.Length < 2) { continue; }
            string speaker = componentDialog[0].Trim();
            string line = componentDialog[1];
            dialogs.Add(new Dialog(speaker, line));
        }
        // Sets the field rather than the property, so nothing is drawn until a caller assigns
        // CurrentDisplayedLine.
        currentDisplayedLine = 0;
        whenAllLinesArePassedCallBack = allLinesArePassedCallBack;
    }

    public void Deconfigure()
    {
        leftSpeakerText.gameObject.SetActive(false);
        leftSpeakerPortrait.gameObject.SetActive(false);
        rightSpeakerText.gameObject.SetActive(false);
        rightSpeakerPortrait.gameObject.SetActive(false);
        skipButton.SetActive(false);
        whenAllLinesArePassedCallBack = null;
        skipPressed = false;
        overSkipButton = false;
        // With dialogs null, NumberOfLines returns 0 and any further CurrentDisplayedLine
        // assignment does nothing.
        dialogs = null;
    }
}
