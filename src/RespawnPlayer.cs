/*
 * Brings the player back after death through a coroutine that a caller starts and that runs one
 * step per frame. With lives left and health at zero, it moves the body to a respawn point and
 * refills its stats from values cached in Start. It then restarts the player's update coroutines
 * and blinks the sprite for about three seconds while the player is untagged; an attack ends that
 * phase early. With lives below zero, it switches context, waits for the death animation to nearly
 * finish, freezes time and opens the game-over and ads panels. The public flags carry this state
 * between frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RespawnPlayer : MonoBehaviour
{
    Player player;
    PlayerMovement movement;
    AnimationClass anim;
    PlayerAttacks attack;
    LevelHandler level;
    
    //Bools testes para o player ressurgir
    public bool reset;
    public Transform lastPosition;
    public float moveSpeedHolder;
    public float healthHolder;
    public float energyHolder;
    public bool canMoveHolder;
    public bool animate;
    public bool shouldStart;
    public bool done;
    public bool instantiatePlayer;
    public bool fading;
    bool disappear;
    float timer1;
    float timer2;
    float currTimer;
    SpriteRenderer playerRenderer;

    //For keeping the player in the stage by respawning below its limits
    public GameObject respawnerLimit;

    //For fixing the inventory button
    public Button inventoryButton;


    //For GAME OVER
    public GameObject deathPanel;
    public GameObject adsPanel;
    ContextChanger contextForDeath;
    Animator playerAnimator;
    Animator deathAnimator;

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        playerAnimator = player.GetComponent<Animator>();
        // The level handler is optional; without it, respawnerLimit keeps whatever the inspector
        // assigned, which may be null.
        if(GameObject.FindGameObjectWithTag("levelHandler") != null)
        {
            level = GameObject.FindGameObjectWithTag("levelHandler").GetComponent<LevelHandler>();
        }
        movement = player.GetComponent<PlayerMovement>();
        playerRenderer = player.GetComponent<SpriteRenderer>();
        attack = player.GetComponent<PlayerAttacks>();
        anim = player.GetComponent<AnimationClass>();

        //For Game Over
        deathAnimator = deathPanel.GetComponent<Animator>();
        if(GameObject.Find("ContextChangerForDeath") != null)
        {
            contextForDeath = GameObject.Find("ContextChangerForDeath").GetComponent<ContextChanger>();
        }

        // Arms the loop in Resetter; a finished respawn or a game over clears it.
        shouldStart = true;
    }

    void Start()
    {
        moveSpeedHolder = player.moveSpeed;
        healthHolder = player.baseHealth;
        energyHolder = player.baseEnergy;
        canMoveHolder = this.movement.canMove;
        // Length in seconds of the post-respawn blinking phase, reset to 3 each time that phase
        // ends.
        currTimer = 3;
        timer1 = 0;
        timer2 = 0;
    }

    public IEnumerator Resetter()
    {
        // Each pass ends with yield return null, so the body runs once per frame until shouldStart
        // is cleared.
        while(this.shouldStart)
        {
            //if player is alive or does not have more lives(for game over)
            if(player.lives > -1)
            {
                //if player is dead
                if(player.Health <= 0 && !instantiatePlayer)
                {
                    if(GameObject.FindGameObjectWithTag("levelHandler") != null)
                    {
                        // The fifth child of the active stage's limits object acts as the highest
                        // y at which a respawn may place the player.
                        this.respawnerLimit = level.stageLimits[level.activeLevel].transform.GetChild(4).gameObject;

                    }
                    instantiatePlayer = true;
                    this.reset = true;
                    this.lastPosition = player.gameObject.transform;
                    if(!player.deathByWater)
                    {
                        if(this.respawnerLimit != null)
                        {
                            // Example with the limit at y = 5: a death at y = 1 respawns at y = 3,
                            // and a death at y = 4 is placed at y = 5. A death at exactly y = 3
                            // matches neither test, so the position stays.
                            if(this.lastPosition.position.y + 2f < this.respawnerLimit.transform.position.y)    
                            {
                                player.transform.position = new Vector3(this.lastPosition.position.x, this.lastPosition.position.y + 2f, this.lastPosition.position.z);
                            }
                            else if(player.transform.position.y + 2f > this.respawnerLimit.transform.position.y)
                            {
                                player.transform.position = new Vector3(this.lastPosition.position.x, this.respawnerLimit.transform.position.y, this.lastPosition.position.z);
                            }
                        }
                        else
                        {
                             player.transform.position = new Vector3(this.lastPosition.position.x, this.lastPosition.position.y + 2f, this.lastPosition.position.z);
                        }
                    }
                    else if(player.deathByWater)
                    {
                        // A water death respawns at the same spot and clears the flag, so the next
                        // death is judged afresh.
                        player.transform.position = new Vector3(this.lastPosition.position.x, this.lastPosition.position.y, this.lastPosition.position.z);
                        player.deathByWater = false;
                    }
                    
                    player.moveSpeed = this.moveSpeedHolder;
                    // Health and energy are set to the base value cached in Start plus the current
                    // maximum.
                    player.Health = this.healthHolder + player.MaxHealth;
                    player.Energy = this.energyHolder + player.MaxEnergy;
                    this.movement.isHit = false;
                    player.attack = false;
                    this.movement.canMove = true;

                    fading = true;
                    // These coroutines run on this component, so they stop if this object is
                    // disabled or destroyed.
                    StartCoroutine(this.player.StateUpdate());
                    StartCoroutine(this.movement.UpdatePlayerMovement());
                    StartCoroutine(attack.UpdatePlayerAttack());
                    anim.Resurrected();

                }
                else if(player.Health > 0 && instantiatePlayer && reset)
                {
                    if(this.fading)
                    {
                        if(!disappear)
                        {
                            timer2 = 0;
                            // The timer grows by 4 per second, so alpha (1 - timer) hits 0 after
                            // 0.25 s. Shower brings it back to 1 in another 0.25 s, giving a
                            // half-second blink.
                            timer1 += 4 * Time.deltaTime;
                            playerRenderer.color = Fader(playerRenderer.color, timer1);
                            if(playerRenderer.color.a <= 0)
                            {
                                disappear = true;
                            }
                        }
                        else if(disappear)
                        {
                            timer1 = 0;
                            timer2 += 4 * Time.deltaTime;
                            playerRenderer.color = Shower(playerRenderer.color, timer2);
                            if(playerRenderer.color.a >= 1)
                            {
                                disappear = false;
                            }
                        }
                    }

                    if(this.currTimer > 0 && !player.attack)
                    {
                        this.currTimer -= Time.deltaTime;
                        // During the three-second countdown the player carries no tag, so lookups
                        // by the "Player" tag do not find it.
                        player.tag = "Untagged";
                    }
                    else if(this.currTimer <= 0 && !player.attack)
                    {
                        timer1 = 0;
                        timer2 = 0;
                        this.reset = false;
                        this.shouldStart = false;
                        fading = false;
                        currTimer = 3;
                        if(inventoryButton != null)
                        {
                            this.inventoryButton.interactable = true;
                            
                        }
                        playerRenderer.color = new Color(1f, 1f, 1f, 1f);
                        this.instantiatePlayer = false;
                        player.tag = "Player";
                        done = true;
                        player.resurrecting = false;
                    }
                    else if (player.attack)
                    {
                        timer1 = 0;
                        timer2 = 0;
                        this.reset = false;
                        this.shouldStart = false;
                        fading = false;
                        this.instantiatePlayer = false;
                        currTimer = 3;
                        done = true;
                        if(inventoryButton != null)
                        {
                            this.inventoryButton.interactable = true;
                        }
                        playerRenderer.color = new Color(1f, 1f, 1f, 1f);
                        player.tag = "Player";
                        player.resurrecting = false;
                    }
                }
            }
            else//GAME OVER
            {
                    //play Game Over animation
                    Debug.Log("should be dead forever");
                    if(contextForDeath != null)
                    {
                        contextForDeath.ChangeToThisContext();
                    }
                    // Layer 0 must be playing the death clip and be past 90% of its normalized
                    // time before the game-over screen opens.
                    if(playerAnimator.GetCurrentAnimatorStateInfo(0).IsName("gulgor_death"))
                    {
                        if(playerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > .9)
                        {
                            // Freezes scaled time; Time.deltaTime reads 0 for every script until
                            // timeScale is raised again.
                            Time.timeScale = 0;
                            deathAnimator.SetTrigger("play");
                            adsPanel.SetActive(true);
                            this.shouldStart = false;
                            StopCoroutine(Resetter());
                        }
                    }
            }
            yield return null;
        }
        // After a finished respawn, this rearms shouldStart so the next call to Resetter can run.
        // After a game over, done stays false and the loop stays disarmed.
        if(done)
        {
            done = false;
            this.instantiatePlayer = false;
            StopCoroutine(Resetter());
            shouldStart = true;
        }
    }

    /// <summary>
    /// Returns the respawn state to idle and sets done, so a running Resetter exits at its next
    /// loop check and then rearms shouldStart.
    /// </summary>
    public void ResetValues()
    {
        timer1 = 0;
        timer2 = 0;
        this.reset = false;
        this.shouldStart = false;
        fading = false;
        this.instantiatePlayer = false;
        currTimer = 3;
        done = true;
    }

    private Color Fader(Color color, float elapsedTime)
    {
        // Alpha is 1 minus the fade timer, not clamped; the incoming RGB is replaced with white.
        float alpha = 1f - elapsedTime / 1f;
        color = new Color(1f, 1f, 1f, alpha);
        return color;
    }

    private Color Shower(Color color, float elapsedTime)
    {
        float alpha = elapsedTime / 1f;
        color = new Color(1f, 1f, 1f, Mathf.Clamp(alpha, 0, 1));
        return color;
    }
}
