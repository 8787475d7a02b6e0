/*
 * Plays the cutscene that reveals the second-map teleporter after the worm dies, as a three-phase
 * state machine in Update that starts when the worm's death routine sets startCutscene. The first
 * phase freezes game time, pans the camera to the teleporter, holds the player, and shakes the
 * camera with sound until the pipe animation ends and the timers run out. The second returns the
 * camera and its bounds to the current stage. The third waits showTimer, activates the extra
 * items, saves map2TeleporterUnlocked and disables this object. teleportNow serves as a run-once
 * guard in the first two phases.
 */
using UnityEngine;

public class SludgeWormNextLevel : MonoBehaviour
{
    private FollowCamera levelCamera;
    public bool isNextLevelShown = false;
    public float cutsceneTimer;
    public float waitTimer;
    public float showTimer;
    private float originalCameraY;

    private LevelHandler levelHandler;
    private GameObject currentStageLimit;
    private GameObject targetStageLimit;
    private Transform leftEnd;
    private Transform rightEnd;
    private PlayerMovement pMovement;
    private bool teleportNow = false;
    private bool restartDramaticPanning = false;
    public Transform levelTeleporterArea;
    private Animator levelTeleporterAnim;
    public bool startCutscene;
    private bool transferToGulgor;
    public GameObject[] otherItemsToActivate;
    private bool isDone;
    public AudioSource earthquackSound;
    private GameData gameData;
    private ContextChanger context;

    void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        levelCamera = Camera.main.GetComponent<FollowCamera>();
        pMovement = GameObject.Find("Player_Gulgor").GetComponent<PlayerMovement>();
        levelHandler = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();
        levelTeleporterAnim = levelTeleporterArea.GetComponent<Animator>();
        context = GetComponent<ContextChanger>();
    }

    void Start()
    {
        // Comment came from game designer: The final 2 maps (first is levelIndex 13, 2nd is levelIndex 9)
        currentStageLimit = levelHandler.stageLimits[13];
        targetStageLimit = levelHandler.stageLimits[9];

        // Comment came from game designer: If move to the second teleporting pipe, destroy this script.
        if (gameData.data.map2TeleporterUnlocked || gameData.data.boss_worm_health <= 0)
        {
            // A saved unlock, or a worm already dead at load, means the cutscene never plays in
            // this session.
            gameObject.SetActive(false);
        }

        earthquackSound.gameObject.SetActive(false);
    }

    void Update()
    {
        if (startCutscene)
        {
            if (!isNextLevelShown && !isDone)
            {
                // Comment came from game designer: Where the target (second teleporter area) will be panned to.
                if (!teleportNow)
                {
                    // Runs once: points the camera at the teleporter, swaps its bounds to the
                    // target stage's first two children, and records the camera height the shake
                    // is built on.
                    CameraToTargetLevel();
                    teleportNow = true;
                    leftEnd = targetStageLimit.transform.GetChild(0).transform;
                    rightEnd = targetStageLimit.transform.GetChild(1).transform;
                    SwitchCamera();
                }
                // Repeated every frame of this phase so the context, level 9 and the movement lock
                // stay forced while the cutscene plays.
                context.ChangeToThisContext();
                levelHandler.ForceActiveLevel(9);
                pMovement.canMove = false;

                // Comment came from game designer: cutscene timing of the pipe/teleporter expanding. 
                if (cutsceneTimer > 0)
                {
                    // With the time scale at zero, every countdown and the shake in this phase use
                    // unscaled time, because Time.time would not advance.
                    Time.timeScale = 0;
                    cutsceneTimer -= Time.unscaledDeltaTime;
                    levelTeleporterAnim.SetBool("down", true);

                    // Comment came from game designer: camera shakes a tiny bit.
                    levelCamera.transform.position = new Vector3(
                                levelCamera.transform.position.x,
                                originalCameraY + (Mathf.PingPong(Time.unscaledTime, 0.05f) * 4),
                                levelCamera.transform.position.z
                    );

                    // Enabled each frame the timer is positive but started only when not already
                    // playing, so the clip is not restarted every frame.
                    earthquackSound.gameObject.SetActive(true);
                    if (!earthquackSound.isPlaying)
                    {
                        earthquackSound.Play();
                    }
                }


                // Comment came from game designer: once teleporter spawns fully, proceed.
                if (levelTeleporterAnim.GetCurrentAnimatorStateInfo(0).IsName("anim_pipe_map1tomap2_end"))
                {
                    // Past 90% of the pipe's end state counts as finished, but the hand-over also
                    // needs cutsceneTimer to have gone below zero.
                    if (levelTeleporterAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                    {
                        Debug.Log("done with pipe transition");

                        // satisfy if cutscene (mostly teleporter spawning) is done, transfer to gulgor! 
                        if (cutsceneTimer < 0)
                        {
                            transferToGulgor = true;
                            earthquackSound.gameObject.SetActive(false);
                        }
                    }
                }


                // satisfy if cutscene (mostly teleporter spawning) is done, transfer to gulgor! 
                if (transferToGulgor)
                {
                    // waitTimer then holds the view on the teleporter, still in unscaled time,
                    // before normal time resumes.
                    if (waitTimer > 0)
                    {
                        waitTimer -= Time.unscaledDeltaTime;
                    }
                    else
                    {
                        // return game state to normal, transfer camera back to gulgor
                        Time.timeScale = 1;
                        levelCamera.transform.position = new Vector3(
                                    levelCamera.transform.position.x,
                                    originalCameraY,
                                    levelCamera.transform.position.z
                        );
                        // Cleared so the second phase's own run-once block fires on the next
                        // frame.
                        teleportNow = false;
                        isNextLevelShown = true;
                    }
                }
            }
            else if (isNextLevelShown && !isDone)
            {
                // Camera bounds return to the first stage's ends, and SwitchCamera re-records the
                // height before the target moves back to the player.
                if (!teleportNow)
                {
                    teleportNow = true;
                    leftEnd = currentStageLimit.transform.GetChild(0).transform;
                    rightEnd = currentStageLimit.transform.GetChild(1).transform;
                    SwitchCamera();
                    CameraToCurrentLevel();
                }
                pMovement.canMove = true;
                levelHandler.ForceDeactivateLevel(9);
                // isDone makes later frames skip both phases and go straight to the showTimer
                // countdown below.
                isDone = true;
            }

            if (isDone)
            {
                if (showTimer > 0)
                {
                    // Counts in scaled time, which runs again because the first phase restored the
                    // time scale to 1.
                    showTimer -= Time.deltaTime;
                }
                else
                {
                    foreach (GameObject theOtherItems in otherItemsToActivate)
                    {
                        theOtherItems.SetActive(true);
                    }
                    context.ChangeToOppositeContext();
                    // Saving the unlock makes Start disable this object on later loads.
                    gameData.data.map2TeleporterUnlocked = true;
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void CameraToTargetLevel()
    {
        levelCamera.target = levelTeleporterArea;
        levelCamera.secondaryTarget = null;
        levelCamera.dramaticCameraPanning = false;
    }

    void CameraToCurrentLevel()
    {
        levelCamera.target = pMovement.transform;
    }

    void SwitchCamera()
    {
        levelCamera.leftEnd = leftEnd;
        levelCamera.rightEnd = rightEnd;
        // The shake and the reset both offset from this recorded height, so it must be taken
        // before any shaking starts.
        originalCameraY = levelCamera.transform.position.y;
    }
}
