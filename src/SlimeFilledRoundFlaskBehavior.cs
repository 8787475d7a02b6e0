/*
 * Round flask in the slime UI that fills while connected to a source, spending the shared pool of
 * acquired points on the skill whose name matches this GameObject. Awake links the skill and wires
 * parent and child connections. Start restores the saved fill level or registers an empty entry.
 * Update pulses the colour when full and adds one fill unit per frame while the pour animation
 * plays. OnDisable saves the level. The fill level doubles as the slime image's local y position,
 * running from -40 (empty) to 58 (full).
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SlimeFilledRoundFlaskBehavior : SlimeFilledBehavior {

	public Animator pouringSlime;
	private UnlockableSkill associatedUnlockableSkill;
	public const float SLIMEEMPTYVALUE = -40f;
	public const float SLIMEFULLVALUE = 58f;
	/// <summary>
	/// Full minus empty: 58 - (-40) = 98, the full travel of the fill.
	/// </summary>
	public const float SLIMEFULLEMPTYDIFFERENCE = 98f;
	private bool isConnectedToSource;
	private Image slimeWavingUIImage;
	private Image slimeWavingUIImageBelow;
	Color originalColor;

	void Awake() {
		// Unknown names fall back to "dummySkill", which has to exist in allUnlockableSkills.
		if(UnlockableSkill.allUnlockableSkills.ContainsKey(gameObject.name) && !string.IsNullOrEmpty(gameObject.name)){
			associatedUnlockableSkill = UnlockableSkill.allUnlockableSkills[gameObject.name];
		} else {
			associatedUnlockableSkill = UnlockableSkill.allUnlockableSkills["dummySkill"];
		}
		// A nested behavior becomes a child only if the nearest behavior above its parent
		// transform is this flask. That excludes the flask itself and anything owned by an
		// intermediate container.
		foreach(SlimeFilledBehavior child in transform.GetComponentsInChildren<SlimeFilledBehavior>()){
			SlimeFilledBehavior parent = child.transform.parent.GetComponentInParent<SlimeFilledBehavior>();
			if(parent == this && !parent.childConnections.Contains(child)){
				parent.childConnections.Add(child);
			}
		}
		// Mirrors each link back so children list this flask as a parent. The Contains checks
		// prevent duplicates.
		foreach(SlimeFilledBehavior child in this.childConnections){
			if(!child.parentConnections.Contains(this))
				child.parentConnections.Add(this);
		}
	}
	void Start () {
		slimeWavingUIImage = slimeImage.transform.Find("wave").Find("slime").GetComponent<Image>();
		slimeWavingUIImageBelow = slimeImage.transform.Find("lowerSlime").GetComponent<Image>();
		originalColor = slimeWavingUIImage.color;

		// The count is raised here and lowered at the end of Start, bracketing the restore. A
		// value of -1 is first turned into 0.
		if(containersStartingCount == -1){
			containersStartingCount = 0;
		}
		containersStartingCount++;
		// The max is set before SlimeLength is assigned, so the setter clamps at 58.
		slimeImageMaxLength = SLIMEFULLVALUE;
		GameObject gameDataHandler = GameObject.FindGameObjectWithTag("GameDataHandler");
		if(gameDataHandler != null){
			var gameData = gameDataHandler.GetComponent<GameData>();
			// The key and value arrays are parallel: key i pairs with value i.
			if(gameData.data.unlockableSkillAllocationKeys == null){
				gameData.data.unlockableSkillAllocationKeys = new string[]{};
				gameData.data.unlockableSkillAllocationValues = new float[]{};
			}
			int i = System.Array.IndexOf(gameData.data.unlockableSkillAllocationKeys, this.gameObject.name);
			// A saved 10 puts the image at y = 10, which is 50 of 98 units above empty, about half
			// full.
			if(i > -1){
				SlimeLength = gameData.data.unlockableSkillAllocationValues[i];
			}else{
				List<string> skillKeys = new List<string>(gameData.data.unlockableSkillAllocationKeys);
				skillKeys.Add(this.gameObject.name);
				gameData.data.unlockableSkillAllocationKeys = skillKeys.ToArray();
				List<float> skillValues = new List<float>(gameData.data.unlockableSkillAllocationValues);
				skillValues.Add(SLIMEEMPTYVALUE);
				gameData.data.unlockableSkillAllocationValues = skillValues.ToArray();
				// A new entry starts at -40, and Drain also empties the flask and zeroes the
				// skill's points.
				Drain(false);
			}
		}
		containersStartingCount--;
	}

	public override bool IsFull {
		// Full at 58. The setter never stores more than that.
		get { return SlimeLength >= slimeImageMaxLength; }
	}

	void Update () {
		if(IsFull){
			// PingPong on unscaled time goes 0→1→0 every 2 s, so the pulse keeps running even when
			// timeScale is 0.
			Color pulseColor = Color.Lerp(originalColor, Color.green, Mathf.PingPong(Time.unscaledTime, 1));
			slimeWavingUIImage.color = pulseColor;
			slimeWavingUIImageBelow.color = pulseColor;
		} else {
			slimeWavingUIImage.color = originalColor;
			slimeWavingUIImageBelow.color = originalColor;
		}
		// The flag stays set until Drain clears it, even if IsConnectedToSource later returns
		// false.
		if (!isConnectedToSource && IsConnectedToSource()) {
			isConnectedToSource = true;
		}
		if(isConnectedToSource && UnlockableSkill.RemainingAquiredPoints > 0 && !IsFull){
			pouringSlime.SetBool("isPouring", true);
			// Fill advances only while the animator is in the pouring state itself, not during the
			// transition into it.
			if (pouringSlime.GetCurrentAnimatorStateInfo(0).IsName("roundFlaskPouringSlime")) {
				float tmpChange = 1f;
				tmpChange = Mathf.Floor(tmpChange);
				UnityEngine.Debug.Log("Fill addition: " + tmpChange);
				// Each step adds 1 of 98 units. With requiredPoints = 196, one step costs 196/98 =
				// 2 points.
				float fullAmountChange = tmpChange / SLIMEFULLEMPTYDIFFERENCE;
				float tmpReq = associatedUnlockableSkill.requiredPoints * fullAmountChange;
				// If too few points remain, all of them are spent and the fill shrinks to match.
				// With 196 required and 0.5 left, tmpChange = 98 × 0.5 / 196 = 0.25.
				if (tmpReq > UnlockableSkill.RemainingAquiredPoints) {
					tmpReq = UnlockableSkill.RemainingAquiredPoints;
					tmpChange = SLIMEFULLEMPTYDIFFERENCE * tmpReq / associatedUnlockableSkill.requiredPoints;
				}
				SlimeLength += tmpChange;
				associatedUnlockableSkill.CurrentPoints += tmpReq;
				// Points move from the shared pool to the skill, so the total is conserved.
				UnlockableSkill.RemainingAquiredPoints -= tmpReq;
			}
		} else {
			pouringSlime.SetBool("isPouring", false);
		}
		// The image is hidden at or below -40 and shown otherwise.
		if(SlimeLength <= SLIMEEMPTYVALUE){
			slimeImage.SetActive(false);
		}else{
			slimeImage.SetActive(true);
		}
	}

	public void OnDisable() {
		var gameDataHandler = GameObject.FindGameObjectWithTag("GameDataHandler");
		if(gameDataHandler != null){
			var gameData = gameDataHandler.GetComponent<GameData>();
			// Expects the key registered in Start. The value is written at the matching index.
			int i = System.Array.IndexOf(gameData.data.unlockableSkillAllocationKeys, this.gameObject.name);
			GameObject.FindWithTag("GameDataHandler").GetComponent<GameData>().data.unlockableSkillAllocationValues[i] = SlimeLength;
		}
	}

	public override void Drain(bool turnOffIfValve = false) {
		// Also places the image at the empty position and clears the source flag, so pouring stops
		// until a connection is found again.
		SlimeLength = SLIMEEMPTYVALUE;
		slimeImage.transform.localPosition = new Vector2(slimeImage.transform.localPosition.x, SLIMEEMPTYVALUE);
		associatedUnlockableSkill.CurrentPoints = 0;
		isConnectedToSource = false;
	}

	public override float SlimeLength {
		get { return slimeLength; }
		set {
			slimeLength = value;
			// Only the upper bound is clamped. Values below -40 are stored as given.
			if(slimeLength > slimeImageMaxLength){ slimeLength = slimeImageMaxLength;}
			slimeImage.transform.localPosition = new Vector2(slimeImage.transform.localPosition.x, slimeLength);
		}
	}
}
