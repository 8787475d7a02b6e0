/*
 * Sends the player to another scene after they enter this trigger, either at once or after a
 * required input while grounded. Update runs a one-time sequence guarded by done. It freezes the
 * player and marks the transition, fades the screen and counts down waitTime. It then hides the
 * active level, autosaves with desiredCurrentLevel set and saveFromLab cleared, stores the save
 * path and target build index in PlayerPrefs, and loads the loading-screen scene. The flags
 * transitionStarted, startTimer and startFade make each stage run once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NextMapController : MonoBehaviour
{
    
    public bool isInside;

    GameData gameData;
    GameDataHandler gameDataHandler;

    FollowCamera followCamera;
    Player player;
    PlayerMovement pMovement;
    Animator playerAnimator;
    SpriteRenderer playerSprite;
    public PlayerMovement.LastInput requiredInput;
    
    ScreenFader screenFader;

    public enum TeleporterStyle { INSTANT, WITH_INPUTS };
    public TeleporterStyle style;

    bool transitionStarted;
    bool startTimer;
    public float waitTime;

    public int nextLevelBuildIndex;

    bool notSetPath;

    public int desiredCurrentLevel;

    bool done;
    bool startFade;

    /// <summary>
    /// acquireInitPos latches initPos to the first grounded position seen inside the trigger, and
    /// WITH_INPUTS snaps the player back to that height when it starts.
    /// </summary>
    bool acquireInitPos;
    public Vector3 initPos;

    LevelHandler levelHandler;


    void Awake() {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        gameDataHandler = gameData.GetComponent<GameDataHandler>();
        followCamera = Camera.main.GetComponent<FollowCamera>();
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        pMovement = player.GetComponent<PlayerMovement>();
        playerAnimator = player.GetComponent<Animator>();
        playerSprite = player.GetComponent<SpriteRenderer>();
        screenFader = GameObject.Find("GameFader").GetComponent<ScreenFader>();
        levelHandler = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();
    }

    void Update() {
        if (!done) {
            if (isInside && !transitionStarted) {
                // The level handler is told of the transition as soon as the player is inside,
                // before any input check.
                levelHandler.transitionToAnotherMap = true;
                if (pMovement.isGrounded && !acquireInitPos) {
                    acquireInitPos = true;
                    initPos = player.transform.position;
                }
                switch (style) {
                    // INSTANT starts on the first frame inside: movement is disabled, the tag is
                    // cleared and the non-kinematic transition flag is set, with no position snap.
                    case TeleporterStyle.INSTANT:
                        transitionStarted = true;
                        pMovement.canMove = false;
                        player.tag = "Untagged";
                        pMovement.transitionNotKinematic = true;
                        player.pstate = Player.PlayerStates.TRANSITIONING;
                        break;
                    case TeleporterStyle.WITH_INPUTS:
                        // WITH_INPUTS checks every frame until the player is grounded and pressing
                        // requiredInput, then resets the player's y to initPos.
                        if (pMovement.isGrounded && pMovement.currentInput == requiredInput) {
                            player.transform.position = new Vector3(player.transform.position.x, initPos.y, player.transform.position.z);
                            playerAnimator.Play("gulgor_idle_transition");
                            transitionStarted = true;
                            pMovement.canMove = false;
                            player.tag = "Untagged";
                            player.pstate = Player.PlayerStates.TRANSITIONING;
                        }
                        break;
                    default:
                        break;
                }
            }

            if (transitionStarted && !startTimer) {
                // For WITH_INPUTS the fade and timer begin only once the player is grounded, while
                // INSTANT starts them on the same frame the transition starts.
                if (pMovement.isGrounded && style == TeleporterStyle.WITH_INPUTS) {
                    if (!startFade) {
                        startFade = true;
                        screenFader.FadeIN();
                    }
                    playerAnimator.Play("gulgor_idle_transition");
                    startTimer = true;
                    player.pstate = Player.PlayerStates.TRANSITIONING;
                } else if (style == TeleporterStyle.INSTANT) {
                    if (!startFade) {
                        startFade = true;
                        screenFader.FadeIN();
                    }
                    startTimer = true;
                }
            }

            if (transitionStarted && startTimer) {
                // waitTime is consumed in place, so a value of 1 gives about one second before
                // loading, and a zero or negative value loads on the frame the timer starts.
                if (waitTime > 0f) {
                    waitTime -= Time.deltaTime;
                } else {
                    // The autosave is written before PlayerPrefs records its path and the target
                    // build index, and only then is the loading-screen scene requested.
                    levelHandler.levels[levelHandler.activeLevel].SetActive(false);
                    gameData.data.player_currentLevel = desiredCurrentLevel;
                    gameData.data.saveFromLab = false;
                    gameDataHandler.AutoSave();
                    pMovement.transitionNotKinematic = false;
                    string filePath = Application.persistentDataPath + "/SavedGames/autosave_data.json";
                    PlayerPrefs.SetString("dataPath", filePath);
                    PlayerPrefs.SetInt("SceneToLoad", nextLevelBuildIndex);
                    SceneManager.LoadScene("scene_loadingScreen");
                    // done stops all further Update work on this object, so the sequence cannot
                    // repeat.
                    done = true;
                    transitionStarted = false;
                    startTimer = false;
                }
            }

        }
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if(col.name.Equals("Player_Gulgor")) {
            isInside = true;
        }
    }
    /// <summary>
    /// Only the hero leaving clears isInside.
    /// </summary>
    private void OnTriggerExit2D(Collider2D col) {
        if(col.name.Equals("Player_Gulgor")) {
            isInside = false;
        }
    }
}
