/*
 * Each frame, this may start a random trivia dialog without pausing. Every gate must pass: a
 * processor is set, returningToMain is false, and the player state and active level are not in the
 * ignore lists. At least 20 seconds must have passed since the last dialog, a 1-in-1000 roll must
 * succeed, no counted enemies may be present and time must be running. LinesDeliveredCallBack
 * clears the trivia flag, deconfigures the processor and restores context when the lines end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomRamblingsTimelyTrigger : MonoBehaviour
{
	/// <summary>
	/// Static and shared with RandomRamblingsEnemyCounterBehavior, which raises and lowers it.
	/// </summary>
	public static int enemiesPresent = 0;

	public Player player;
	public TextAsset[] dialogSources;
	public ConversationProcessor conversationProcessor;
	public ContextChanger pauseButton;
	public GameObject canvasInGameUI;
	public bool returningToMain;
	private bool startDialog;

	public List<Player.PlayerStates> statesToIgnore = new List<Player.PlayerStates>();
	public List<int> levelsToIgnore = new List<int>(); 

	LevelHandler level;

	/// <summary>
	/// MinValue lets the first 20-second check pass at once.
	/// </summary>
	DateTime lastRamblingOccurence = DateTime.MinValue;

	void Awake(){		
		if (GameObject.FindGameObjectWithTag ("levelHandler") != null) {
			level = GameObject.FindGameObjectWithTag ("levelHandler").GetComponent<LevelHandler> ();
		}
		player = GameObject.Find ("Player_Gulgor").GetComponent<Player> ();

		if (GameObject.FindGameObjectWithTag ("Canvas_InGameUI") != null) {
			canvasInGameUI = GameObject.FindGameObjectWithTag ("Canvas_InGameUI");
			pauseButton = canvasInGameUI.transform.GetChild (3).GetComponent<ContextChanger> ();
		}
	}



	void Update()
	{
		// Range(0, 1000) returns 0 to 999, so the roll succeeds about once in a thousand eligible
		// frames.
		if (conversationProcessor != null && !returningToMain && !statesToIgnore.Contains(player.pstate) && (level == null || !levelsToIgnore.Contains(level.activeLevel)) &&
			DateTime.Now - lastRamblingOccurence > TimeSpan.FromSeconds( 20 ) &&
			UnityEngine.Random.Range( 0, 1000 ) == 1 && enemiesPresent <= 0 && Time.timeScale != 0)
		{
			lastRamblingOccurence = DateTime.Now;

			conversationProcessor.randomTrivia = true;
			conversationProcessor.Configure(dialogSources[ 
				UnityEngine.Random.Range(0, dialogSources.Length)], LinesDeliveredCallBack);
			
			GetComponent<ContextChanger>().ShowThisContext();
			conversationProcessor.CurrentDisplayedLine = 0;
		}

	}

	void LinesDeliveredCallBack()
	{

		Time.timeScale = 1.0f;
		GetComponent<ContextChanger> ().ChangeToOppositeContext ();
		conversationProcessor.randomTrivia = false;
		conversationProcessor.Deconfigure ();
		player.dialogAreOn = false;
	}

}
