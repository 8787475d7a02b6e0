/*
 * Holds the boss worm's health, copies it into saved game data every frame, and runs a one-time
 * death sequence once health reaches zero. Other scripts lower health directly or through the hurt
 * box adapter. When Update sees zero, it reports an achievement, hides the hurt boxes and starts
 * DeathRoutine. After four seconds, DeathRoutine hands over to the next-level cutscene by setting
 * its startCutscene flag. IdleCycle and AttackNumber keep their values in Animator integer
 * parameters, not in fields.
 */
using System.Collections;
using UnityEngine;

public class SludgeWormBehavior : MonoBehaviour
{
    public GameObject castEmitter;
    public GameObject[] itemsToActivateOnDeath;
    public float health = 200;

    private Animator animator;
    public float maxHealth;
    public GameObject slimeEmitter;
    public int maxSlimeTokenDrop;
    public GameObject DevourAttackPrototype;
    public GameObject bossHandler;
    public GameObject hurtBoxes;
    public GameObject earthquackSound;
    private GameData gameData;
    private bool deathRoutineStarted;
    private bool addJump;
    private FollowCamera followCamera;
    private SludgeWormNextLevel nextLevel;
    private bool dramaticPanning;

    void Awake()
    {
        followCamera = Camera.main.GetComponent<FollowCamera>();
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        animator = gameObject.GetComponent<Animator>();
        nextLevel = GameObject.Find("SludgeWormNextLevel").GetComponent<SludgeWormNextLevel>();
    }

    void Start()
    {
        // A worm already beaten in saved data starts at zero health and its bossHandler is
        // deactivated, so the first Update runs the death sequence again.
        if (gameData.data.boss_worm_health <= 0)
        {
            health = 0;
            bossHandler.gameObject.SetActive(false);
        }

        earthquackSound.SetActive(false);
    }

    void Update()
    {
        // Written each frame while active, so the saved value follows the live health, including
        // the zero Start restores.
        gameData.data.boss_worm_health = health;

        if (health <= 0 && !deathRoutineStarted)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) =>
                {

                });
            }

            hurtBoxes.SetActive(false);

            // Set before the coroutine starts so the sequence runs once even though health stays
            // at zero on later frames.
            deathRoutineStarted = true;
            StartCoroutine(DeathRoutine());
        }

        // The death items stay hidden while the worm lives and show once it is dead.
        foreach (GameObject item in itemsToActivateOnDeath)
        {
            item.SetActive(health <= 0);
        }
    }

    IEnumerator DeathRoutine()
    {
        GetComponent<Animator>().Play("Worm_Death");
        GameObject slimeTokenEmitter = Instantiate(slimeEmitter);
        slimeTokenEmitter.transform.position = transform.position + Vector3.up * 2;
        slimeTokenEmitter.SetActive(true);

        GameObject.Find("wormEncounterHandler").GetComponent<RatKingEncounterCutsceneScripts>().TransferTargetFromCenteringObjectToPlayer();

        // The wait uses scaled time; after it the next-level cutscene takes over and the worm
        // deactivates itself.
        yield return new WaitForSeconds(4);
        nextLevel.startCutscene = true;
        gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Stored in the Animator's IdleCycle parameter; IncrementIdleCycle reads and writes it there.
    /// </summary>
    public int IdleCycle
    {
        set
        {
            animator.SetInteger("IdleCycle", value);
        }
        get
        {
            return animator.GetInteger("IdleCycle");
        }
    }

    public int AttackNumber
    {
        set
        {
            animator.SetInteger("AttackNumber", value);
        }
        get
        {
            return animator.GetInteger("AttackNumber");
        }
    }

    public void InstantiateDevourAttack()
    {
        GameObject devourAttack = Instantiate(DevourAttackPrototype);
        float gulgorPlayerXPosition = GameObject.Find("Player_Gulgor").transform.position.x;
        // The attack appears at the player's current x, at the fixed height -10.5, keeping the
        // prototype's own z.
        Vector3 pos = new Vector3(gulgorPlayerXPosition, -10.5f, devourAttack.transform.position.z);

        devourAttack.transform.position = pos;
        devourAttack.SetActive(true);
    }

    public void IncrementIdleCycle()
    {
        addJump = false;
        IdleCycle += 1;
    }

    public void IncrementAttackNumber()
    {
        AttackNumber += 1;
    }

    public void ToggleHasSpoken()
    {
        // Only ever sets HasSpoken to true; repeated calls leave it true.
        GetComponent<Animator>().SetBool("HasSpoken", true);
    }
}
