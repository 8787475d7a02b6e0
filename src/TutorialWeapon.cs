/*
 * Highlights a weapon button with a glow image once a concerned tutorial object goes inactive.
 * Tutorials picks the button and restarts the timer, while Update moves the glow over that pad and
 * hides it after disappearTimer seconds. The whole script is disabled at Start when the saved data
 * has the AI chip story item.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWeapon : MonoBehaviour {

	private Image glowObject;
	public Image[] wPad;

	public enum WEAPON {ATTACK, SWITCH};
	public bool isOn;//True if show arrow
	public float disappearTimer;
	private float currTimer;
	private bool attack;
	private bool switchWeapon;

	public GameObject[] concernedTutorials;

	public WEAPON weapon;

	GameData gameData;

	void Awake (){
		if (GameObject.FindGameObjectWithTag ("GameDataHandler") != null)
			gameData = GameObject.FindGameObjectWithTag ("GameDataHandler").GetComponent<GameData> ();

		// The glow Image must sit on this object's first child.
		glowObject = transform.GetChild (0).GetComponent<Image> ();
	}
	// Use this for initialization
	void Start (){
		// gameData is set only if a GameDataHandler-tagged object existed at Awake.
		if(gameData.data.storyItem_AIChip)
			this.enabled = false;

		isOn = false;
	}
	
	// Update is called once per frame
	void Update () {

		switch(weapon)
		{
		case WEAPON.ATTACK:
			glowObject.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
			// The glow copies the pad's anchors and position at 1.5 scale, so it centres over
			// wPad[0] for ATTACK and wPad[1] for SWITCH.
			glowObject.rectTransform.anchorMax = wPad[0].rectTransform.anchorMax;
			glowObject.rectTransform.anchorMin = wPad[0].rectTransform.anchorMin;
			glowObject.rectTransform.anchoredPosition = wPad[0].rectTransform.anchoredPosition;
			break;
		case WEAPON.SWITCH:
			glowObject.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
			glowObject.rectTransform.anchorMax = wPad[1].rectTransform.anchorMax;
			glowObject.rectTransform.anchorMin = wPad[1].rectTransform.anchorMin;
			glowObject.rectTransform.anchoredPosition = wPad[1].rectTransform.anchoredPosition;
			break;
		}

		Tutorials ();

		if (isOn) {
			glowObject.gameObject.SetActive(true);
			if (currTimer < disappearTimer){
				// Scaled time, so the glow lasts longer while the game is slowed.
				currTimer += Time.deltaTime;
			}
			else if (currTimer >= disappearTimer){
				isOn = false;
			}
		}
		else{
			glowObject.gameObject.SetActive(false);
		}
	}

	private void Tutorials (){
		// Each highlight fires once, as attack and switchWeapon stay true; if both objects go
		// inactive in one frame, SWITCH wins because it is checked last.
		if (!concernedTutorials[0].activeInHierarchy && !attack) {
			weapon = WEAPON.ATTACK;
			attack = true;
			currTimer = 0f;
			isOn = true;
		}

		if (!concernedTutorials[1].activeInHierarchy && !switchWeapon) {
			weapon = WEAPON.SWITCH;
			switchWeapon = true;
			currTimer = 0f;
			isOn = true;
		}
	}
}
