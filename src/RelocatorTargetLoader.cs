/*
 * On start, points this object's Relocator at the GameObject named by the saved teleporterOutside
 * value.
 */
using UnityEngine;

public class RelocatorTargetLoader : MonoBehaviour {

	void Start () {
		// Any failure, such as no saved name or no object with that name, is swallowed, and the
		// Relocator keeps its current target.
		try{
			GameData gameData = GameObject.Find("GameDataHandler").GetComponent<GameData>();
			string targetGameObjectName = gameData.data.teleporterOutside;
			GetComponent<Relocator>().targetLocation = GameObject.Find(targetGameObjectName).transform;
		}catch{
			
		}
	}
}
