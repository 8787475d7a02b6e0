/*
 * While the player stands in this trigger, slots 0, 1 and 3 of the player's playerClips are
 * swapped for the coin clips, and the originals come back on exit. Slot 2 is left alone.
 */
using UnityEngine;

public class CoinPlatform : MonoBehaviour
{
    public AudioClip coinWalk;
    public AudioClip coinJump;
    public AudioClip coinFall;

    AudioClip[] prevClip;
    PlayerAudio pAudio;

    bool acquired;

    private void Awake()
    {
        pAudio = GameObject.Find("Player_Gulgor").GetComponent<PlayerAudio>();
    }

    // Start is called before the first frame update
    void Start()
    {
        prevClip = new AudioClip[3];
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.name.Equals("Player_Gulgor"))
        {
            // acquired makes the save happen once per stay; the swap below repeats every physics
            // step, so saving again would copy the coin clips over the originals.
            if(acquired == false)
            {
                acquired = true;
                prevClip[0] = pAudio.playerClips[0];
                prevClip[1] = pAudio.playerClips[1];
                prevClip[2] = pAudio.playerClips[3];
            }

            pAudio.playerClips[0] = coinWalk;
            pAudio.playerClips[1] = coinJump;
            pAudio.playerClips[3] = coinFall;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        // Only the player leaving puts back what was saved.
        if(col.name.Equals("Player_Gulgor"))
        {
            acquired = false;
            pAudio.playerClips[0] = prevClip[0];
            pAudio.playerClips[1] = prevClip[1];
            pAudio.playerClips[3] = prevClip[2];
        }
    }
}
