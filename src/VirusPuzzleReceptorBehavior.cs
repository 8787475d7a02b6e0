/*
 * Holds only a color, Red, Green or Blue, which receptees compare on trigger contact.
 */
using UnityEngine;

public class VirusPuzzleReceptorBehavior : MonoBehaviour {

    public enum ReceptorColor { Red, Green, Blue }
    public ReceptorColor receptorColor;

    void Start () {
	
	}
	
	void Update () {
	
	}
}
