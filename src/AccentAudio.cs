using UnityEngine;

/// <summary>
/// Loops: once the clip ends, count down waitTime, then play a random clip.
/// </summary>
public class AccentAudio : MonoBehaviour
{
    public AudioClip[] accentClips;    //audio clips for this script to use
    AudioSource audioSource;
    public bool beginDraw;    //checks if the current clip is done so the wait timer can run
    public int randomizer; //random number to chose clip
    public float waitTime; //allows delay before the next clip is played
    float waitTimeHolder;   //allows reset at end of timer

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // Kept so every cycle restarts from the inspector delay.
        waitTimeHolder = waitTime;  //sets waitTimeHolder equal to whatever waitTime is in inspector
    }

    // Update is called once per frame
    void Update()
    {
        if (audioSource.isPlaying == false && beginDraw == false)
        {
            beginDraw = true;   //allows first phase to complete and begins second phase
        }
        if (beginDraw == true)
        {
            // Unscaled time keeps counting while Time.timeScale is 0; overshoot below zero is
            // dropped.
            if (waitTime > 0)
            {
                //if timer is above zero, keep counting down with delta time (seconds)
                waitTime -= Time.unscaledDeltaTime;
            }
            else
            {
                waitTime = waitTimeHolder;  //resets timer
                // accentClips needs at least one clip or the index below throws.
                randomizer = UnityEngine.Random.Range(0, accentClips.Length);   //picks a random number between 0 and (clips in array) - 1 \\ so if its 5 it will be 0-4
                audioSource.clip = accentClips[randomizer];     //fills in clip source with an audioclip
                audioSource.Play(); //plays source
                beginDraw = false;  //waits for the clip to finish before the timer counts down again
            }
        }
    }
}
