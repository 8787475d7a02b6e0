/*
 * Moves the player from one checkpoint area to another once the player is inside the start point
 * and the entry conditions for its type hold. Update checks those conditions, marks the player as
 * transitioning, swaps its tag, and then calls StartTransition on every frame. StartTransition
 * handles the departure, with an optional start animation, a fade countdown in TransitionEffect
 * and a first placement at the destination's points[0]. It then switches to EndTransition, which
 * fades back in and waits for the destination checkpoint to report the player. EndTransition then
 * places the player at points[1] and restores the player's state. The started, reachDestination,
 * startFading and resetAnim fields carry this sequence across frames. The two countdown timers are
 * refilled from their holders so the teleporter can fire again.
 */
using UnityEngine;

/// <summary>
/// Drives one teleporter as a per-frame state machine: trigger sets started, StartTransition runs
/// until reachDestination, then EndTransition runs until it clears both flags. The destination is
/// endPoint[0], or endPoint[1] for a both-ways ladder going down.
/// </summary>
public class Teleport : MonoBehaviour
{
    /// <summary>
    /// Selects which entry check Update runs. LADDER needs UP or DOWN input, PORTAL also needs
    /// doorIsOpenable, requiredInputForPortal and a grounded player, and INSTANT starts as soon as
    /// the player is inside the start point.
    /// </summary>
    public enum TeleportType { LADDER, PORTAL, INSTANT }
    public TeleportType teleportType;

    /// <summary>
    /// NONE has no case in Update's ladder switch, so a ladder set to NONE never starts.
    /// </summary>
    public enum LadderOption { NONE, UP, DOWN, BOTHWAYS }
    public LadderOption ladderOption;

    /// <summary>
    /// Start maps IDLE, CLIMBING and FALLING to animator state names and leaves NONE unassigned.
    /// NONE also makes TransitionEffect move the player only on x, keeping its current y.
    /// </summary>
    public enum StartTeleportStance { IDLE, CLIMBING, FALLING, NONE}
    public StartTeleportStance startTeleportStance;

    /// <summary>
    /// NONE makes EndTransition take only x from endPoints.points[1] and keep the player's y.
    /// </summary>
    public enum EndTeleportStance { IDLE, JUMPING, FALLING, NONE }
    public EndTeleportStance endTeleportStance;

    public PlayerMovement.LastInput requiredInputForPortal;

    private FollowCamera followCamera;
    private Transform rightEnd;
    private Transform leftEnd;
    public TeleportManager nextLevelTeleportManager;
    string choosenEndStance;
    string choosenStartStance;
    public float ladderSpeed;
    public int nextLevelToBeActivated;
    /// <summary>
    /// Counted down by TransitionEffect before the player is moved. ScreenFadingOut refills it from
    /// fadeTimerHolder.
    /// </summary>
    public float fadeTimer;
    /// <summary>
    /// Two countdowns share this timer: AnimationDelay uses it before departure and EndTransition
    /// uses it after arrival. TransitionEffect refills it from delayTimerHolder between the two, so
    /// the second wait starts full.
    /// </summary>
    public float delayForAnimationTimer;
    float delayTimerHolder;

    public bool doorIsOpenable;

    float fadeTimerHolder;
    LevelHandler levelHandler;
    public GameObject nextLevelStageLimit;

    public Checkpoints startPoint;
    public Checkpoints[] endPoint;
    /// <summary>
    /// False while StartTransition runs the departure steps. It stays true from the placement at
    /// points[0] until EndTransition finishes.
    /// </summary>
    bool reachDestination = false;
    /// <summary>
    /// Only Update reads it, to pause the downward ladder translation. TransitionEffect sets it
    /// during the fade and EndTransition sets it during an end animation.
    /// </summary>
    bool stopMovement = false;
    /// <summary>
    /// Pairs ScreenFadingIn with ScreenFadingOut so each acts once per transition, even though both
    /// are called every frame.
    /// </summary>
    bool startFading = false;
    /// <summary>
    /// Decides whether the ladder crossing test looks for the player above or below
    /// startPoint.points[1].
    /// </summary>
    bool directionUp;

	/// <summary>
	/// Set by Update when the entry conditions hold and cleared by EndTransition. It blocks a
	/// second start and keeps StartTransition running on each frame.
	/// </summary>
	public bool started;

    Player player;
    PlayerMovement movement;
    AnimationClass playerAnim;
    Animator playerAnimator;
    ScreenFader screenFader;
    SpriteRenderer playerSprite;
    public bool playerShouldBeDeactivatedPortal;
    public bool resetLimits;

    public bool teleportIsTelepad;
    /// <summary>
    /// Indexes endPoint. Only a BOTHWAYS ladder going down uses 1, so such a ladder needs two
    /// entries in endPoint.
    /// </summary>
    int endPointNum;
	/// <summary>
	/// vulnerable is the player's tag as read in Start. During a transition the player is given
	/// invulnerable instead, and EndTransition puts vulnerable back.
	/// </summary>
	string invulnerable, vulnerable;
	/// <summary>
	/// Guards playAnimation so AnimationDelay and EndTransition each set it once per countdown
	/// rather than on every frame.
	/// </summary>
	bool resetAnim;

	// Sound stuff
	public SoundEffectHandler soundEffectHandler;
	public BackgroundHandler backgroundHandler;

	GameData gameData;
	GameDataHandler gameDataHandler;

    /// <summary>
    /// Start uses levelHandler as found here, which holds because Unity calls Awake before Start.
    /// </summary>
    private void Awake()
    {
		gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
		gameDataHandler = gameData.GetComponent<GameDataHandler>();

        levelHandler = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();
        followCamera = Camera.main.GetComponent<FollowCamera>();
        

        // Get player and components
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        movement = player.GetComponent<PlayerMovement>();
        playerAnim = player.GetComponent<AnimationClass>();
        playerAnimator = playerAnim.GetComponent<Animator>();
        screenFader = GameObject.Find("GameFader").GetComponent<ScreenFader>();
        playerSprite = player.GetComponent<SpriteRenderer>();

		soundEffectHandler = GameObject.Find("SoundEffectHandler").GetComponent<SoundEffectHandler>();
		backgroundHandler = GameObject.Find("OptionSoundHandler").GetComponent<BackgroundHandler>();
    }

    private void Start()
    {
        // Child 0 of the stage limit object becomes the left end and child 1 the right end.
        // SwitchCamera hands both to the follow camera when the player is placed at the
        // destination.
        nextLevelStageLimit = levelHandler.stageLimits[nextLevelToBeActivated];
        leftEnd = nextLevelStageLimit.transform.GetChild(0).GetComponent<Transform>();
        rightEnd = nextLevelStageLimit.transform.GetChild(1).GetComponent<Transform>();

        // The holders keep the inspector values so both countdowns can be refilled after each
        // transition.
        fadeTimerHolder = fadeTimer;
        delayTimerHolder = delayForAnimationTimer;

        if (endTeleportStance == EndTeleportStance.IDLE)
            choosenEndStance = "gulgor_idle_";
        else if (endTeleportStance == EndTeleportStance.JUMPING)
            choosenEndStance = "gulgor_jump";
        else if (endTeleportStance == EndTeleportStance.FALLING)
            choosenEndStance = "gulgor_idle_air";

        if (startTeleportStance == StartTeleportStance.IDLE)
            choosenStartStance = "gulgor_idle_transition";
        else if (startTeleportStance == StartTeleportStance.CLIMBING)
            choosenStartStance = "climb";
        else if (startTeleportStance == StartTeleportStance.FALLING)
            choosenStartStance = "gulgor_idle_air";
		invulnerable = "Untagged";
		vulnerable = player.tag;
    }

    private void Update()
    {
        // A one-shot request: the ends are read again from nextLevelStageLimit and the flag is
        // cleared, so it acts on one frame only.
        if (resetLimits)
        {
            resetLimits = false;
            leftEnd = nextLevelStageLimit.transform.GetChild(0).GetComponent<Transform>();
            rightEnd = nextLevelStageLimit.transform.GetChild(1).GetComponent<Transform>();
        }

        switch (teleportType)
        {
            case TeleportType.LADDER:
                switch (ladderOption)
                {
                    case LadderOption.UP:
                        // Entry needs the player inside the start trigger, no transition running,
                        // no resurrection or DAMAGED state, and UP as the current input.
                        if (startPoint.isInside && !started && !player.resurrecting && player.pstate != Player.PlayerStates.DAMAGED && InputRequired(PlayerMovement.LastInput.UP, movement.currentInput))
                        {
							// Make sure player can't attack during the transition, could be where saves break because of teleporter without animation
							started = true;
                            directionUp = true;
                            player.pstate = Player.PlayerStates.TRANSITIONING;
                            // UP and DOWN both go to endPoint[0].
                            endPointNum = 0;
                            playerAnimator.Play(choosenStartStance);
							player.tag = invulnerable;
                            if (startPoint.hasAnAnimator)
                            {
                                // With an animated start point the player sprite is made fully
                                // transparent, and the start point plays its own animation
                                // instead.
                                playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                                startPoint.playAnimation = true;
                            }
                        }
                        break;
                    case LadderOption.DOWN:
                        if (startPoint.isInside && !started && !player.resurrecting && player.pstate != Player.PlayerStates.DAMAGED && InputRequired(PlayerMovement.LastInput.DOWN, movement.currentInput))
                        {
							// Make sure player can't attack during the transition, could be where saves break because of teleporter without animation
							started = true;
                            directionUp = false;
                            player.pstate = Player.PlayerStates.TRANSITIONING;
                            endPointNum = 0;
                            if (startPoint.hasAnAnimator)
                            {
                                playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                                startPoint.playAnimation = true;
                            }
                            playerAnimator.Play(choosenStartStance);
							player.tag = invulnerable;
                        }
                        break;
                    case LadderOption.BOTHWAYS:
                        if (startPoint.isInside && !started && !player.resurrecting && player.pstate != Player.PlayerStates.DAMAGED)
                        {
                            // Make sure player can't attack during the transition, could be where saves break because of teleporter without animation
                            if (InputRequired(PlayerMovement.LastInput.UP, movement.currentInput))
                            {
                                started = true;
                                directionUp = true;
                                player.pstate = Player.PlayerStates.TRANSITIONING;
                                endPointNum = 0;
                                playerAnimator.Play(choosenStartStance);
                            }
                            else if (InputRequired(PlayerMovement.LastInput.DOWN, movement.currentInput))
                            {
                                started = true;
                                directionUp = false;
                                player.pstate = Player.PlayerStates.TRANSITIONING;
                                // BOTHWAYS goes down to endPoint[1].
                                endPointNum = 1;
                                playerAnimator.Play(choosenStartStance);
                            }
                            // started was false on entry to this block, so it is true here only if
                            // one of the inputs matched this frame. The sprite hiding and tag swap
                            // then apply to either direction.
                            if (started)
                            {
                                if (startPoint.hasAnAnimator)
                                {
                                    playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                                    startPoint.playAnimation = true;
                                }
                                player.tag = invulnerable;
                            }
                        }
                        break;
                }
                if (started)
                {
                    // Called on each frame while started. StartTransition itself picks departure
                    // or arrival from reachDestination.
                    StartTransition(startPoint, endPoint[endPointNum], teleportType, startPoint.hasAnAnimator, endPoint[endPointNum].hasAnAnimator);

                    // Move player downwards over time; upward movement is left to the player
                    if (directionUp && !stopMovement)
                    {
                    }
                    else if (!directionUp && !stopMovement)
                    {
                        // Translate moves in local space by default. At a ladderSpeed of 2 and 60
                        // fps the player drops about 0.033 units per frame until stopMovement is
                        // set.
                        player.transform.Translate(new Vector3(0, -ladderSpeed * Time.deltaTime, 0));
                    }
                }
                break;
            case TeleportType.INSTANT:
                // INSTANT has no input condition, so entering the start point is enough.
                if (startPoint.isInside && !started && !player.resurrecting && player.pstate != Player.PlayerStates.DAMAGED)
                {
                    // Make sure player can't attack during the transition, could be where saves break because of teleporter without animation
                    started = true;
                    player.pstate = Player.PlayerStates.TRANSITIONING;
                    endPointNum = 0;
                    playerAnimator.Play(choosenStartStance);
					player.tag = invulnerable;
                }
                if (started)
                {
                    StartTransition(startPoint, endPoint[0], teleportType, startPoint.hasAnAnimator, endPoint[0].hasAnAnimator); 
                }
                break;
            case TeleportType.PORTAL:
                if (startPoint.isInside && !started && !player.resurrecting && player.pstate != Player.PlayerStates.DAMAGED && doorIsOpenable && InputRequired(requiredInputForPortal, movement.currentInput) && movement.isGrounded && player.pstate != Player.PlayerStates.DAMAGED)
                {
                    // Make sure player can't attack during the transition, could be where saves break because of teleporter without animation
                    started = true;
                    player.pstate = Player.PlayerStates.TRANSITIONING;
                    endPointNum = 0;
                    playerAnimator.Play(choosenStartStance);
					player.tag = invulnerable;
                }
                if (started)
                {
                    StartTransition(startPoint, endPoint[0], teleportType, startPoint.hasAnAnimator, endPoint[0].hasAnAnimator);
                }
                break;
        }       
    }

    /// <summary>
    /// Per-frame departure step. endPoints is the chosen destination, and the two bools are the
    /// hasAnAnimator values of the start and end checkpoints, passed in by Update.
    /// </summary>
    void StartTransition(Checkpoints startPoint, Checkpoints endPoints, TeleportType teleportType, bool startPointAnimator, bool endPointAnimator)
    {
        if (!reachDestination)
        {
            switch (teleportType)
            {
                case TeleportType.LADDER:
                    // The player's x is locked to startPoint.points[0] on every frame, so the
                    // climb stays on the ladder's column while y changes.
                    player.transform.position = new Vector3(startPoint.points[0].transform.position.x, player.transform.position.y, player.transform.position.z);

                    if (directionUp)
                    {
                        // Going up, the fade starts once the player's y passes points[1]. With
                        // points[1] at y 5, a player at 5.1 triggers it. TransitionEffect needs
                        // later calls to finish its countdown, so the player has to stay past that
                        // line. Going down, stopMovement halts the translation there.
                        if (player.transform.position.y > startPoint.points[1].transform.position.y)
                        {
                            if (endPointAnimator)
                            {
                                // Hiding the sprite here as well keeps the player invisible
                                // through the fade when the end point plays its own arrival
                                // animation.
                                playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                            }

                            ScreenFadingIn();
                            TransitionEffect(endPoints, endPointAnimator);
                        }
                    }
                    else if (!directionUp)
                    {
                        if (player.transform.position.y < startPoint.points[1].transform.position.y)
                        {
                            if (endPointAnimator)
                            {
                                playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                            }

                            ScreenFadingIn();
                            TransitionEffect(endPoints, endPointAnimator);
                        }
                    }
                    break;
                case TeleportType.INSTANT:
                    // Without a start animation the fade begins at once. With one, the sprite is
                    // hidden and AnimationDelay lets the animation run before the fade.
                    if (!startPointAnimator)
                    {
                        ScreenFadingIn();
                        TransitionEffect(endPoints, endPointAnimator);
                    }
                    else if (startPointAnimator)
                    {
                        playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                        AnimationDelay();
                    }
                    break;
                case TeleportType.PORTAL:
                    if (!startPointAnimator)
                    {
                        ScreenFadingIn();
                        TransitionEffect(endPoints, endPointAnimator);
                    }
                    else if (startPointAnimator)
                    {
                        // Hiding the sprite is optional for portals, so the player can stay
                        // visible while the portal animates.
                        if (playerShouldBeDeactivatedPortal)
                        {
                            playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
                        }
                        AnimationDelay();
                    }
                    break;
            }
        }
        else if (reachDestination)
        {
            EndTransition(endPoints, startPointAnimator, endPointAnimator);
        }
    }

    /// <summary>
    /// Arrival step. It waits until the end checkpoint reports the player inside, which follows
    /// TransitionEffect moving the player to points[0]. The final placement at points[1] then
    /// happens at once, or after the end animation delay.
    /// </summary>
    void EndTransition(Checkpoints endPoints, bool startPointAnimator, bool endPointAnimator)
    {
        if (reachDestination)
        {
            // Called on every frame, but the startFading guard limits the fade-out, the audio
            // restore and the fadeTimer refill to one call.
            ScreenFadingOut();

            if (endPoints.isInside)
            {
                if (!endPointAnimator)
                {
                    // Clearing isInside consumes the arrival. turnOnTeleporters lets the
                    // destination room's TeleportManager set its related teleporters active while
                    // its target level is active.
                    endPoints.isInside = false;
                    nextLevelTeleportManager.turnOnTeleporters = true;

                    if (endTeleportStance != EndTeleportStance.NONE)
                    {
                        player.transform.position = new Vector3(endPoints.points[1].transform.position.x, endPoints.points[1].transform.position.y, player.transform.position.z);
                    }
                    else if (endTeleportStance == EndTeleportStance.NONE)
                    {
						player.transform.position = new Vector3(endPoints.points[1].transform.position.x, player.transform.position.y, player.transform.position.z);
                    }
                    playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 1);
                    playerAnimator.Play(choosenEndStance);
                    // Clearing started and reachDestination and restoring the tag and state return
                    // the teleporter to idle, so a later entry can start it again.
                    started = false;
					resetAnim = false;
					player.tag = vulnerable;
                    levelHandler.DeactivateLevel();
                    player.pstate = Player.PlayerStates.DONETRANSITIONING;
                    reachDestination = false;
                }
                else if (endPointAnimator)
                {
                    stopMovement = true;
                    // Works like AnimationDelay: the first frame sets endPoints.playAnimation
                    // once, and the player is moved only when the delay runs out. A delay of 0.5 s
                    // at 60 fps takes about 30 frames.
                    if (delayForAnimationTimer > 0)
                    {
                        delayForAnimationTimer -= Time.deltaTime;

                        if (!resetAnim)
                        {
                            resetAnim = true; 
                            endPoints.playAnimation = true;
                        }
                    }
                    else if (delayForAnimationTimer <= 0)
                    {
                        if (endTeleportStance != EndTeleportStance.NONE)
                        {
                            player.transform.position = new Vector3(endPoints.points[1].transform.position.x, endPoints.points[1].transform.position.y, player.transform.position.z);
                        }
                        else if (endTeleportStance == EndTeleportStance.NONE)
                        {
							Debug.Log("here");
							player.transform.position = new Vector3(endPoints.points[1].transform.position.x, player.transform.position.y, player.transform.position.z);
                        }
                        playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 1);
                        // Refilled so that the next departure's AnimationDelay starts from the
                        // full value.
                        delayForAnimationTimer = delayTimerHolder;
                        stopMovement = false;
                        endPoints.isInside = false;
                        nextLevelTeleportManager.turnOnTeleporters = true;
                        playerAnimator.Play(choosenEndStance);
                        started = false;
                        resetAnim = false;
                        player.tag = vulnerable;
                        levelHandler.DeactivateLevel();
                        player.pstate = Player.PlayerStates.DONETRANSITIONING;
                        reachDestination = false;
                    }
                }

				// Save gameData
				if (teleportIsTelepad == false)
				{
					gameData.data.player_xPos = endPoints.points[1].transform.position.x;
					gameData.data.player_yPos = endPoints.points[1].transform.position.y;

					gameDataHandler.AutoSave();
				}
            }
        }
    }

    /// <summary>
    /// Per-frame fade step. It counts fadeTimer down, then places the player at points[0] on the
    /// first call after the timer reaches zero or below. A fadeTimer of 1 s at 60 fps gives about
    /// 60 countdown frames before the placement frame.
    /// </summary>
    void TransitionEffect(Checkpoints endPoints, bool endPointAnimator)
    {
        stopMovement = true;
        if (fadeTimer > 0)
        {
            fadeTimer -= Time.deltaTime;
        }
        else if (fadeTimer <= 0 && !reachDestination)
        {
            if (!endPointAnimator)
            {
                playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 1);
            }
            if (endPointAnimator)
            {
                playerSprite.color = new Color(playerSprite.color.r, playerSprite.color.g, playerSprite.color.b, 0);
            }
            // AnimationDelay may have used up this timer, so it is refilled here to give
            // EndTransition's end-animation wait the full value.
            delayForAnimationTimer = delayTimerHolder;
            if (startTeleportStance!= StartTeleportStance.NONE)
            {
                player.transform.position = new Vector3(endPoints.points[0].transform.position.x, endPoints.points[0].transform.position.y, player.transform.position.z);
            }
            else if (startTeleportStance == StartTeleportStance.NONE)
            {
				player.transform.position = new Vector3(endPoints.points[0].transform.position.x, player.transform.position.y, player.transform.position.z);
			}
            stopMovement = false;
            reachDestination = true;
            // ActivateLevel receives the same index Start used to pick nextLevelStageLimit, so the
            // camera ends handed over next belong to the level just activated.
            levelHandler.ActivateLevel(nextLevelToBeActivated);
            SwitchCamera();
        }
        // Runs on every call, whether fading or not, so input and attacks made during the fade are
        // dropped and do not carry into the arrival.
        if (movement.lastInput != PlayerMovement.LastInput.NONE || movement.currentInput != PlayerMovement.LastInput.NONE || player.attack)
        {
            movement.lastInput = PlayerMovement.LastInput.NONE;
            movement.currentInput = PlayerMovement.LastInput.NONE;
            player.attack = false;
        }
    }

    /// <summary>
    /// First phase for animated start points. It counts the delay and starts the start point's
    /// animation once, then hands over to the fade and TransitionEffect with endPoint[0], which
    /// INSTANT and PORTAL always target.
    /// </summary>
    void AnimationDelay()
    {
        if (delayForAnimationTimer > 0)
        {
            delayForAnimationTimer -= Time.deltaTime;
            if (!resetAnim)
            {
				// Fixes anim break. Animator being called multiple times, breaks it.
                resetAnim = true;
                startPoint.playAnimation = true;
            }
        }
        else if (delayForAnimationTimer <= 0)
        {
            // Cleared so that EndTransition can use the same guard for the end point's animation.
            resetAnim = false;
            ScreenFadingIn();
            TransitionEffect(endPoint[0], endPoint[0].hasAnAnimator);
        }
    }
    void SwitchCamera()
    {
        followCamera.leftEnd = leftEnd;
        followCamera.rightEnd = rightEnd;
    }
    /// <summary>
    /// Returns whether the given input equals the required one. Callers pass movement.currentInput,
    /// so a match needs that value on the frame of the check.
    /// </summary>
    bool InputRequired(PlayerMovement.LastInput requiredCurrentInput, PlayerMovement.LastInput input)
    {
        if (requiredCurrentInput == input)
        {
            input = movement.lastInput;
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Mutes sound effects through temporaryTurnOffAudio for the length of the fade.
    /// ScreenFadingOut turns them back on.
    /// </summary>
    void ScreenFadingIn()
    {
        if (!startFading)
        {
            startFading = true;

			// Temporarily turn off audio
			soundEffectHandler.temporaryTurnOffAudio = true;
			screenFader.FadeIN();
        }
    }
    /// <summary>
    /// Also refills fadeTimer, so the next departure's fade countdown starts from the inspector
    /// value.
    /// </summary>
    void ScreenFadingOut()
    {
        if (startFading)
        {
            startFading = false;
            fadeTimer = fadeTimerHolder;

			// Turn audio back on
			soundEffectHandler.temporaryTurnOffAudio = false;

			screenFader.FadeOUT();
        }
    }
}
