/*
 * Handles a collectible story object: hides it at startup if the player's data already has it, and
 * on contact with the player object adds it to the inventory, plays a sound and removes it. On
 * pickup only the visual child is hidden at first, and the object itself turns off after a
 * half-second countdown in Update, so the AudioSource on this object can play the sound. Update
 * also follows the user's sound settings, repeats the ownership check once, and turns on the
 * linked objects while showItems is set.
 */
using UnityEngine;

public class StoryItem : MonoBehaviour {

    /// <summary>
    /// Passed unchanged as the key to PlayerData.StoryItemChecker and AddStoryItemToInventory.
    /// </summary>
    [Tooltip("AIUnitIO, AIUnitMemory, AIUnitProcessor, CommandUnitIO, CommandUnitMemory, CommandUnitProcessor, CommandUnitCamera, CommandUnitAntenna, OverrideChipMotherBoard, OverrideChipIO, OverrideChipMemoryBank, OverrideChipProcessor, OverrideChipCamera, OverrideChipAntenna, OverrideChipConnectors, OverrideChipBattery")]
    public string itemType;
    public AudioClip pickUpClip;
    AudioSource pickUp;
    GameObject childObject;

    /// <summary>
    /// Set on pickup; starts the waitTime countdown in Update that ends by turning the object off.
    /// </summary>
    bool disappear;

    public bool pickedUp;
    public bool showItems;
    public GameObject[] toBeEnabled;

    GameData gameData;
    PlayerData playerData;
    UserDataHandler userData;

    /// <summary>
    /// Makes the ownership check in Update run only once, on the first frame after Start.
    /// </summary>
    bool checkData;
    float waitTime = 0.5f;

    // Use this for initialization
    void Awake()
    {
        pickUp = GetComponent<AudioSource>();
        childObject = transform.GetChild(0).gameObject;
        playerData = GameObject.Find("Player_Gulgor").GetComponent<PlayerData>();
    }
    void Start ()
    {
        pickedUp = playerData.StoryItemChecker(itemType);
        if (pickedUp)
        {
            gameObject.SetActive(false);
        }

        pickUp.clip = pickUpClip;
        pickUp.loop = false;
        pickUp.playOnAwake = false;

        userData = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Matches the player by object name, so a renamed player object will never pick this up.
        if (col.name.Equals("Player_Gulgor"))
        {
            pickUp.PlayOneShot(pickUpClip);

            playerData.AddStoryItemToInventory(itemType);
            disappear = true;
            pickedUp = true;
            // Only the child is hidden here; turning off this object right away would also stop
            // its AudioSource during the sound.
            childObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {

        pickUp.volume = userData.sfxVolume;
        pickUp.mute = userData.sfxMute;

        if (!checkData)
        {
            checkData = true;
            pickedUp = playerData.StoryItemChecker(itemType);
            if (pickedUp)
            {
                gameObject.SetActive(false);
            }
        }

        // Runs every frame while showItems is true, turning on each object in the array again; a
        // null entry would throw here.
        if (toBeEnabled != null && showItems)
        {
            foreach (GameObject item in toBeEnabled)
            {
                item.SetActive(true);
            }
        }

        if (disappear)
        {
            if (waitTime > 0.0f)
            {
                waitTime -= Time.deltaTime;
            }
            else
            {
                disappear = false;
                // Resetting the countdown before turning off means a reactivated item waits the
                // full 0.5 s again.
                waitTime = 0.5f;
                gameObject.SetActive(false);
            }
        }
	}
}
