/*
 * Links teleporter points found among this object's children, inactive ones included, and hands
 * control to paired controllers once the player uses the last one. Each Update reads hasEntered on
 * the first and last teleporter, moves the follow camera's bounds to this controller's stage
 * limit, fades the screen out, and switches itself, pairedController and toBeDisabled on or off.
 * Its own active state follows thisActive at the end of every Update.
 */
using UnityEngine;

public class TeleportController : MonoBehaviour
{
    public InstantTransportBehavior[] teleporters;
    public int currentLevel;
    private ScreenFader fader;
    public bool play;


    public Transform leftEnd;
    public Transform rightEnd;

    private FollowCamera followCam;

    private float currTimer;

    public int arrayLength;

    public TeleportController[] pairedController;
    public TeleportController toBeDisabled;

    public GameObject stageLimit;

    public bool thisActive;
    public bool automaticTeleport;

    public float waitTime;
    float waitHold;

    bool next;

    private void Awake()
    {
        teleporters = GetComponentsInChildren<InstantTransportBehavior>(true);
        fader = GameObject.Find("GameFader").GetComponent<ScreenFader>();

        followCam = Camera.main.GetComponent<FollowCamera>();
        leftEnd = stageLimit.transform.GetChild(0).GetComponent<Transform>();
        rightEnd = stageLimit.transform.GetChild(1).GetComponent<Transform>();
    }
    void Start()
    {
        waitHold = waitTime;
        // arrayLength is the last index: 0 means a single teleporter, and with none it is -1, so
        // neither branch in Update reads the array.
        arrayLength = teleporters.Length - 1;
    }

    // Update is called once per frame
    void Update()
    {
        // With two or more teleporters, manual mode enters at the first and leaves at the last,
        // while automatic mode reacts only to the last; play set there becomes one FadeOUT call in
        // the same frame.
        if (arrayLength > 0)
        {
            if (automaticTeleport == false)
            {
                ForNotAutomaticControl();
            }
            else if (automaticTeleport == true)
            {
                ForAutomaticControl();
            }

            if (play == true)
            {
                fader.FadeOUT();
                play = false;
            }
        }
        else if (arrayLength == 0 && teleporters[0].hasEntered == true)
        {
            // With a single teleporter, entering it moves the camera, hands off to the paired
            // controllers and fades out in one frame; clearing the entry flag below makes this
            // fire once per entry.
            if (play == false)
            {
                play = true;
                TransferCamera();
                thisActive = false;

                for (int i = 0; i < pairedController.Length; i++)
                {
                    pairedController[i].gameObject.SetActive(true);
                    pairedController[i].thisActive = true;
                }
                if (toBeDisabled != null)
                {
                    toBeDisabled.gameObject.SetActive(false);
                    toBeDisabled.thisActive = false;
                }
            }
            if (play == true)
            {
                fader.FadeOUT();
                play = false;
            }
            teleporters[0].hasEntered = false;
        }


        // When thisActive turns false, this object deactivates and its Update stops until another
        // controller turns it back on with thisActive true.
        if (thisActive == true)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void TransferCamera()
    {
        followCam.leftEnd = leftEnd;
        followCam.rightEnd = rightEnd;
    }

    void ForAutomaticControl()
    {
        if (teleporters[arrayLength].hasEntered == true)
        {
            waitTime = waitHold;
            TransferCamera();

            play = true;
            thisActive = false;

            for (int i = 0; i < pairedController.Length; i++)
            {
                pairedController[i].gameObject.SetActive(true);
                pairedController[i].thisActive = true;
            }
            if (toBeDisabled != null)
            {
                toBeDisabled.gameObject.SetActive(false);
                toBeDisabled.thisActive = false;
            }

            teleporters[0].hasEntered = false;
            teleporters[arrayLength].hasEntered = false;
        }
    }

    void ForNotAutomaticControl()
    {
        // Entering the first teleporter turns on the last one and moves the camera bounds.
        // Entering the last turns on the paired controllers, then turns off that teleporter, this
        // controller and toBeDisabled.
        if (teleporters[0].hasEntered == true)
        {
            teleporters[0].hasEntered = false;
            teleporters[arrayLength].gameObject.SetActive(true);
            play = true;
            TransferCamera();
        }

        if (teleporters[arrayLength].hasEntered == true)
        {
            teleporters[arrayLength].hasEntered = false;
            for (int i = 0; i < pairedController.Length; i++)
            {
                pairedController[i].gameObject.SetActive(true);
                pairedController[i].thisActive = true;
            }
            teleporters[arrayLength].gameObject.SetActive(false);
            thisActive = false;
            if (toBeDisabled != null)
            {
                toBeDisabled.gameObject.SetActive(false);
                toBeDisabled.thisActive = false;
            }
        }
    }
}
