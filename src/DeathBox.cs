/*
 * Kill zone: touching it makes the player play the splash animation and sets their health to 0. A
 * collider tagged "hostile" has its Enemy health zeroed and its sprite made transparent. While
 * deathByWater is set, Update holds the player's rigidbody kinematic for deathTimer seconds, then
 * moves them to the first child's position and returns them to idle and dynamic physics. When
 * lives has gone negative, it runs a game-over branch once instead. Start finds the player and
 * respawn handler by object name, so those objects must exist in the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathBox : MonoBehaviour
{
    // get gulgor
    Player player;
    Animator gulgorAnimator;
    SpriteRenderer gulgorSprite;
    Rigidbody2D gulgorRigidbody;

    AnimationClass playerAnimClass;

    int gulgorIdle = "gulgor_idle_".GetHashCode();
    int gulgorSwim = "gulgor_splashOnWater".GetHashCode();


    // get target location
    Transform respawnPointOnDeath;

    // timer
    float deathTimer = 0.1f;

    // get respawnHandler
    RespawnPlayer respawner;

    // deathByWater, check if Gulgor has fallen in water
    public bool deathByWater = false;


    // OnDeath - swim(underwater until deathTimer is 0) - transport - idle
    bool playAnim;
    bool died = false;

    void Awake()
    {
        // The first child marks where the player is put after drowning.
        respawnPointOnDeath = transform.GetChild(0).GetComponent<Transform>();
    }


    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        playerAnimClass = player.GetComponent<AnimationClass>();
        respawner = GameObject.Find("RespawnHandler").GetComponent<RespawnPlayer>();
        gulgorAnimator = player.GetComponent<Animator>();
        gulgorRigidbody = player.GetComponent<Rigidbody2D>();
    }

    public void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.name.Equals("Player_Gulgor"))
        {
            deathByWater = true;
            gulgorAnimator.Play("gulgor_splashOnWater");
            player.health = 0;
        }
        else if (collider2D.gameObject.tag.Equals("hostile"))
        {
            collider2D.GetComponent<Enemy>().health = 0;
            collider2D.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (deathByWater)
        {
            // A lives count of 0 still takes the respawn branch; only a count below 0 leads to
            // game over.
            if (player.lives >= 0)
            {
                if (deathTimer > 0)
                {
                    gulgorRigidbody.isKinematic = true;
                    player.deathByWater = true;
                    deathTimer -= Time.deltaTime;
                }

                else if (deathTimer <= 0)
                {
                    player.gameObject.transform.position = respawnPointOnDeath.position;
                    gulgorAnimator.Play("gulgor_idle_");
                    gulgorRigidbody.isKinematic = false;
                    // Every drown here waits 0.1 seconds.
                    deathTimer = 0.1f;
                    playAnim = false;
                    deathByWater = false;
                }
            }

            else if (player.lives < 0 && died == false)
            {
                // deathByWater stays true in this branch, so died is what keeps the game-over
                // steps from repeating each frame.
                died = true;
                //Game Over
                player.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                gulgorAnimator.Play("gulgor_idle_");
                gulgorRigidbody.isKinematic = true;
                player.deathByWater = false;
                player.gameObject.transform.position = respawnPointOnDeath.position;
                playerAnimClass.Dead();
            }
        }

    }


}
