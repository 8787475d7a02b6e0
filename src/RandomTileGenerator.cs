/*
 * Every changeSceneTimeInSeconds, deactivates all tile generator objects and activates one random
 * entry that was not active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RandomTileGenerator : MonoBehaviour {

	public GameObject[] tileGeneratorObjects;
	public double changeSceneTimeInSeconds = 30;
	private DateTime lastSwitch;
	private bool firstUpdateOver;
    
    void Start () {
	    
	}
	
	public void Update () {
		// The timer starts at the first Update. With 30 s, the first switch happens on the first
		// frame more than 30 s after that.
		if(firstUpdateOver){
        	if(DateTime.Now - lastSwitch > TimeSpan.FromSeconds(changeSceneTimeInSeconds)){
				StartCoroutine(StartEnvironmentSwitchingEffect());
				lastSwitch = DateTime.Now;
			}
		}else{
			firstUpdateOver = true;
			lastSwitch = DateTime.Now;
		}
	}

	IEnumerator StartEnvironmentSwitchingEffect() {
		int newActiveStage;
		// Rerolls until it picks an entry that is inactive in the hierarchy, so the current stage
		// is never chosen again. The loop needs at least one such entry to end.
		do {
			newActiveStage = UnityEngine.Random.Range(0, tileGeneratorObjects.Length);
		} while (tileGeneratorObjects[newActiveStage].activeInHierarchy);
		foreach(GameObject tileGeneratorObject in tileGeneratorObjects){
			tileGeneratorObject.SetActive(false);
		}
		tileGeneratorObjects[newActiveStage].SetActive(true);
		// The whole switch happens before the only yield, so it finishes in the frame it starts.
		yield return null;
	}
}
