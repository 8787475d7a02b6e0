/*
 * Shows the level-up tutorial once. On each enable after the first, if the saved flag is unset, it
 * activates the tutorial elements, configures and shows the dialog, and sets the flag. Otherwise
 * it hides the elements. Its context is hidden when the dialog callback runs or when the object is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUpSystemTutorial : MonoBehaviour {

	public GameObject[] tutorialElements;
	public ConversationProcessor conversationProcessor;
	public TextAsset dialogSource;
	private int numberOfEnables;
	private GameData gameData;
    
    void Start () {
        gameData = GameObject.FindWithTag("GameDataHandler").GetComponent<GameData>();
	}

	void OnEnable () {
		// The first enable is skipped because Unity runs it before Start, so gameData would still
		// be null.
		if(numberOfEnables == 0){
			numberOfEnables++;
			return;
		}
		if(!gameData.data.levelUpSystemTutorialDone){
			foreach(GameObject element in tutorialElements){
				element.SetActive(true);
			}
			conversationProcessor.Configure(dialogSource, CallBack);
			GetComponent<ContextChanger>().ShowThisContext();
			conversationProcessor.CurrentDisplayedLine = 0;
			gameData.data.levelUpSystemTutorialDone = true;
		}else{
			foreach(GameObject element in tutorialElements){
				element.SetActive(false);
			}
		}
	}

	private void CallBack() {
		GetComponent<ContextChanger>().HideThisContext();
	}

	private void OnDisable() {
		GetComponent<ContextChanger>().HideThisContext();
	}
}
