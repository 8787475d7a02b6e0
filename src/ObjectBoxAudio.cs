/*
 * While the box is on water, plays a one-shot on the parent's AudioSource: boxSound[0] without the
 * player on top, boxSound[1] with the player on top.
 */
using UnityEngine;

public class ObjectBoxAudio : MonoBehaviour
{
	public AudioClip[] boxSound;
	AudioSource audioSource;
	BoxController boxControl;

	void Awake(){
		audioSource = transform.parent.GetComponent<AudioSource> ();
		boxControl = GetComponent<BoxController> ();
	}

	public void OnWaterSound(){
		if (boxControl.onWater && !boxControl.playerOnTop) {
			audioSource.PlayOneShot (boxSound [0]);
		} else if (boxControl.onWater && boxControl.playerOnTop) {
			audioSource.PlayOneShot (boxSound [1]);
		}
	}
}
