/*
 * Plays a talking animation for the current speaker every frame. The name at index next in
 * curSpeaker picks the 'Gulgor' state on the left animator or one of four states on the right.
 * Setting nextSpeaker advances next by one and clears the flag in the same frame. TextImport fills
 * curSpeaker and raises nextSpeaker as it shows each line.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeakerChooser : MonoBehaviour
{
    public Animator leftAnim;
    public Animator rightAnim;
    public List<string> curSpeaker = new List<string>();
    private string actor;

    /// <summary>
    /// State-name hashes are computed once per instance, so Play takes an int instead of hashing a
    /// string every frame.
    /// </summary>
    private int gulgorTalk = Animator.StringToHash("anim_Gulgor");
    private int scientist1Talk = Animator.StringToHash("anim_Scientist1");
    private int scientist2Talk = Animator.StringToHash("anim_Scientist2");
    private int scientist3Talk = Animator.StringToHash("anim_Scientist3");
    private int mayorTalk = Animator.StringToHash("anim_Mayor");

    public bool nextSpeaker;
    private int next;
    private int animatedNum;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (nextSpeaker)
        {
            next++;
            nextSpeaker = false;
        }

        actor = curSpeaker[next];

        // A name not listed here leaves both animators untouched.
        switch (actor)
        {
            case "Gulgor":
                leftAnim.Play(gulgorTalk);
                break;
            case "Scientist1":
                rightAnim.Play(scientist1Talk);
                break;
            case "Scientist2":
                rightAnim.Play(scientist2Talk);
                break;
            case "Scientist3":
                rightAnim.Play(scientist3Talk);
                break;
            case "Mayor":
                rightAnim.Play(mayorTalk);
                break;
        }
    }
}
