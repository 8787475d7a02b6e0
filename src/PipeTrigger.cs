/*
 * Shows pointer while the player stays in the trigger and hides it when any collider exits, and
 * isPlaying limits activation to once per stay.
 */
using UnityEngine;

public class PipeTrigger : MonoBehaviour
{

    bool isPlaying;

    public GameObject pointer;

    void OnTriggerStay2D(Collider2D col) {
        if (col.name.Equals("Player_Gulgor") && !isPlaying) {
            isPlaying = true;
            pointer.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D col) {
        isPlaying = false;
        pointer.SetActive(false);
    }
}
