/*
 * Detect turns a trigger circle into a one-shot player sensor for the parent's EnemyController.
 * The first stay of the object named Player_Gulgor inside the circle sets detected and disables
 * the circle. Update re-arms the circle while the player is resurrecting or transitioning. Enemy
 * only holds state enums and public tuning fields and has no behaviour of its own.
 */
using UnityEngine;

public class Detect : MonoBehaviour
{
    private EnemyController enemyController;
    private Enemy enemy;
    private CircleCollider2D circleCol;
    private Player player;

    private void Awake()
    {
        enemy = GetComponentInParent<Enemy>();
        enemyController = GetComponentInParent<EnemyController>();
        circleCol = GetComponent<CircleCollider2D>();
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
    }
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerStay2D(Collider2D col)
    {
        // Every condition must hold. Once the circle is disabled, this stays quiet until Update
        // re-enables it.
        if (player.resurrecting == false && (col.name.Equals("Player_Gulgor") && circleCol.enabled && player.pstate != Player.PlayerStates.TRANSITIONING))
        {
            enemyController.detected = true;
            circleCol.enabled = false;
        }
    }

    void Update()
    {
        // The sensor is re-armed in exactly the states that OnTriggerStay2D refuses, so a new
        // detection can only happen after resurrection or the transition ends.
        if (player.resurrecting == true || player.pstate == Player.PlayerStates.TRANSITIONING)
        {
            circleCol.enabled = true;
        }
    }

}

public class Enemy : MonoBehaviour
{
    public enum EnemyState
    {
        WALKING,
        IDLE,
        CHASING,
        ATTACKING,
        DAMAGED
    }

    public enum EnemyType
    {
        WALKING,
        STATIONARY
    }
    public enum EnemyStatus
    {
        NORMAL,
        STUNNED
    }

    public float moveSpeed, distanceCovered, rotationTimer, gapClose, distanceToPrepare,
                 health, moveSpeedModifier, deathTimer, hitDurationTimer, attackTimer, forceMove;

    public int numberOfAttacks;

    public bool isHit, canBeHit;

    public EnemyState eState, prevState;
    public EnemyType eType;
    public EnemyStatus eStatus;
}
