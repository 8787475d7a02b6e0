/*
 * Valve in the slime network that passes slime on only while turned on. Awake wires parent and
 * child links the same way the round flask does. Start restores the saved on/off state (stored as
 * 1 or 0 in the shared allocation arrays) or registers the valve as off, and OnDisable writes it
 * back. IsConnectedToSource walks up through the parents, and the valve always reports itself as
 * full.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class SlimeFilledValveBehavior : SlimeFilledBehavior {

	public bool isTurnedOn;

	/// <summary>
	/// Animator on the child "lever". Its isTurnedOn bool mirrors the field.
	/// </summary>
	Animator lever;
	public bool originValve;

	void Awake() {
		lever = transform.Find("lever").GetComponent<Animator>();
		// Only nested behaviors whose nearest behavior above their parent is this valve become
		// children. Each child then records this valve as a parent.
		foreach(SlimeFilledBehavior child in transform.GetComponentsInChildren<SlimeFilledBehavior>()){
			SlimeFilledBehavior parent = child.transform.parent.GetComponentInParent<SlimeFilledBehavior>();
			if(parent == this && !parent.childConnections.Contains(child)){
				parent.childConnections.Add(child);
			}
		}
		foreach(SlimeFilledBehavior child in this.childConnections){
			if(!child.parentConnections.Contains(this))
				child.parentConnections.Add(this);
		}
	}

	void Start () {
		if(containersStartingCount == -1){
			containersStartingCount = 0;
		}
		containersStartingCount++;
		GameObject gameDataHandler = GameObject.FindGameObjectWithTag("GameDataHandler");
		if(gameDataHandler != null){
			var gameData = gameDataHandler.GetComponent<GameData>();
			if(gameData.data.unlockableSkillAllocationKeys == null){
				gameData.data.unlockableSkillAllocationKeys = new string[]{};
				gameData.data.unlockableSkillAllocationValues = new float[]{};
			}
			int i = System.Array.IndexOf(gameData.data.unlockableSkillAllocationKeys, this.gameObject.name);
			if(i > -1){
				// Any stored value above 0 counts as on. New entries are stored as 0 and turned
				// off.
				Turn(gameData.data.unlockableSkillAllocationValues[i] > 0);
			}else{
				List<string> skillKeys = new List<string>(gameData.data.unlockableSkillAllocationKeys);
				skillKeys.Add(this.gameObject.name);
				gameData.data.unlockableSkillAllocationKeys = skillKeys.ToArray();
				List<float> skillValues = new List<float>(gameData.data.unlockableSkillAllocationValues);
				skillValues.Add(0);
				gameData.data.unlockableSkillAllocationValues = skillValues.ToArray();
				Turn(false);
			}
		}
		containersStartingCount--;
	}

	public override bool IsConnectedToSource(){
		// An on valve with no parents is itself a source. With parents, it connects only if some
		// parent is both full and connected, checked recursively. Under a flask that is not yet
		// full, it returns false.
		if(parentConnections.Count > 0 && isTurnedOn){
			foreach(SlimeFilledBehavior parentConnection in parentConnections){
				if(parentConnection.IsFull && parentConnection.IsConnectedToSource()){
					return true;
				}
			}
		}else if(parentConnections.Count == 0 && isTurnedOn){
			return true;
		}
		return false;
	}

	public override void Drain(bool turnOffIfvalve = false) {
		// Drain turns a valve off only when asked to and otherwise leaves it as it is.
		if (turnOffIfvalve) {
			Turn(false);
		}
	}

	void OnEnable() {
		// Playing the state directly snaps the lever to its resting pose on enable, and setting
		// the bool keeps the animator in step.
		if (isTurnedOn) {
			lever.Play("on");
		} else {
			lever.Play("off");
		}
		lever.SetBool("isTurnedOn", isTurnedOn);
	}

	public void Turn(bool turnOn){
		// Setting only the bool lets the animator run its switch transition.
		lever.SetBool("isTurnedOn", turnOn);
		isTurnedOn = turnOn;
	}
	
	public void OnDisable() {
		var gameDataHandler = GameObject.FindGameObjectWithTag("GameDataHandler");
		if(gameDataHandler != null){
			var gameData = gameDataHandler.GetComponent<GameData>();
			int i = System.Array.IndexOf(gameData.data.unlockableSkillAllocationKeys, this.gameObject.name);
			// Saved as 1 or 0 at the index that Start registered.
			GameObject.FindWithTag("GameDataHandler").GetComponent<GameData>().data.unlockableSkillAllocationValues[i] = isTurnedOn ? 1 : 0;
		}
	}

	public void Turn() {
		// Toggles the current state.
		Turn(!isTurnedOn);
	}

	public override bool IsFull{
		// Always full, so anything below it depends only on the connection check.
		get {return true;}
	}
}
