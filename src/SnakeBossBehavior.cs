/*
 * Drives the snake boss by keeping its health in the shared save data, picking random attack
 * animation states and steering a parent Animator through move flags and a trigger. Awake looks up
 * GameData. Start then either caches the animators and the ladder object or, when the saved health
 * is zero or below, deactivates mainParentObject so a defeated boss stays gone. Update writes the
 * health back to the save data every frame, and once it reaches zero it plays the death state and
 * fires the parent's dead trigger.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SnakeBossBehavior : MonoBehaviour
{

        #region Variables

    public Animator animator;
    private Animator parentAnimator;
    private Animator poisonMistAnimator;
    public GameObject slimeEmitter;

    public GameObject mainParentObject;

    private GameObject snakeLadder;

    GameData gameData;

    public float health = 200f, maxHealth = 200f;

    /// <summary>
    /// These are the state names played by RandomAttack, which picks each one with equal odds.
    /// </summary>
    string[] attacks = {"snake_boss_mist", "snake_boss_bite", "snake_boss_coil_lunge_start", "snake_boss_1kcuts_startup", "snake_boss_tailsting", "snake_boss_spit", "snake_boss_tailwhip", "snake_boss_jump_cling"};

        #endregion

        #region Main Functions

        private void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
    }

    void Start() 
    {
        if (gameData.data.boss_snake_health > 0f)
        {
            animator = GetComponent<Animator>();

            // The search starts at the parent, so the Animator on this object is never returned.
            parentAnimator = transform.parent.GetComponentInParent<Animator>();
            poisonMistAnimator = transform.Find("venomspray").GetComponent<Animator>();

            snakeLadder = GameObject.Find("LadderUpStarterSnakeStone");
        }
        else if (gameData.data.boss_snake_health <= 0f)
        {
            mainParentObject.gameObject.SetActive(false);
        }
    }
    #endregion

        #region Animation Functions

    public void PlayAnimation(string name)
    {
        animator.Play(name);
    }

    private void Update() {
        // Copied every frame, so the save data holds the current health, including damage written
        // straight to the public field.
        gameData.data.boss_snake_health = health;

        if (health <= 0)
        {
            // The achievement is reported only for an authenticated local user, and the callback
            // ignores whether it succeeded.
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) =>
                {
                    return;
                });
            }

            animator.Play("snake_boss_death");
            parentAnimator.SetTrigger("dead");
        }

        // Keeps the ladder hidden every frame this component runs; EnableSnakeLadder is the method
        // that turns it on.
        snakeLadder.SetActive(false);
    }

    public void RandomAttack()
    {
        // The integer Random.Range excludes its upper bound, so this gives a 50% chance to attack
        // at all. The next call picks index 0 to 7; for example, 3 plays
        // snake_boss_1kcuts_startup.
        if (Random.Range(0, 2) == 0)
        {
            int rand = Random.Range(0, attacks.Length);

            if (rand == 0)
            {
                Debug.Log("mist");
            }

            animator.Play(attacks[rand]);
        }
    }

    public void MovementLungingAttack()
    {
        // The lunge always sets the horizontal flag, flips a coin for the vertical one and leaves
        // halfway off before firing move.
        bool isHorizontal = true, isVertical = Random.Range(0, 2) == 0 ? true : false, isHalfway = false;
        parentAnimator.SetBool("horizontal", isHorizontal);
        parentAnimator.SetBool("vertical", isVertical);
        parentAnimator.SetBool("halfway", isHalfway);
        parentAnimator.SetTrigger("move");
    }

    public void MovementClinging()
    {
        bool isHorizontal = false, isVertical = true, isHalfway = false;
        parentAnimator.SetBool("horizontal", isHorizontal);
        parentAnimator.SetBool("vertical", isVertical);
        parentAnimator.SetBool("halfway", isHalfway);
        parentAnimator.SetTrigger("move");
    }

    public void MovementNullify()
    {
        // Clears all three flags without firing the move trigger.
        bool isHorizontal = false, isVertical = false, isHalfway = false;
        parentAnimator.SetBool("horizontal", isHorizontal);
        parentAnimator.SetBool("vertical", isVertical);
        parentAnimator.SetBool("halfway", isHalfway);
    }

    public void PlayMist()
    {
        poisonMistAnimator.Play("snake_boss_venom_mist");
    }

    public void StartFight()
    {
        animator.SetBool("started", true);
    }
#endregion

        #region Monster Functions

    public void ReleaseSlime()
    {
        GameObject emitter;
        emitter = Instantiate(slimeEmitter);
        // The copy is placed two world units above the boss and then activated, so it runs even if
        // the prefab is stored inactive.
        emitter.transform.position = transform.position + Vector3.up * 2;
        emitter.SetActive(true);
    }

    public void EnableSnakeLadder()
    {
        snakeLadder.SetActive(true);
        mainParentObject.gameObject.SetActive(false);
        snakeLadder.SetActive(true);
    }

        #endregion
}
