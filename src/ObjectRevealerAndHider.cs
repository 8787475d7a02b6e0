/*
 * Deactivates every object in toHide and then activates toReveal, so toReveal ends up active even
 * if it is also listed in toHide.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectRevealerAndHider : MonoBehaviour {

	public GameObject[] toHide;
	public GameObject toReveal;
    
    public void HideAndReveal () {
		foreach(GameObject hide in toHide){
			hide.SetActive(false);
		}
		toReveal.SetActive(true);
	}
}
