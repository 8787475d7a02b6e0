/*
 * Watches the parent enemy's health each frame and, whenever it drops while the player is in the
 * melee attack state, pulls a hit effect from a child pool picked by the player's weapon. The
 * effect is then placed, flipped to face the right way and set to switch itself off after 0.2
 * seconds. Awake gathers the references, Start records the starting health, and Update compares
 * against that stored value so each drop fires one effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyHitEffects : MonoBehaviour
{

    /// <summary>
    /// Indexed by weapon number 0 to 3, so the order of the child pools must match that numbering.
    /// </summary>
    ClonePooler[] clonePooler;
    GameObject playerHitBoxHolder;
    SpawnedBehavior spawn;
    Player player;
    PlayerMovement pmovement;
    Enemy enemy;
    EnemyController movement;
    GameObject meleeInstance;
    SpriteRenderer myRenderer;
    bool dead;
    int currentWeapon;
    /// <summary>
    /// Last health seen; a hit is detected only when health falls below this value.
    /// </summary>
    float temporaryHealthHolder;
    List<HitBox> hitbox = new List<HitBox>();

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        pmovement = player.GetComponent<PlayerMovement>();
        enemy = GetComponentInParent<Enemy>();

        clonePooler = new ClonePooler[transform.childCount];
        clonePooler = transform.GetComponentsInChildren<ClonePooler>();

        myRenderer = transform.parent.GetComponent<SpriteRenderer>();
        movement = GetComponentInParent<EnemyController>();


        // The player's child at index 8 is expected to hold the hit boxes; only the first one is
        // used, for the height of the normal effect.
        playerHitBoxHolder = player.transform.GetChild(8).gameObject;
        for (int i = 0; i < playerHitBoxHolder.transform.childCount; i++)
        {
            hitbox.Add(playerHitBoxHolder.transform.GetChild(i).GetComponent<HitBox>());
        }

    }

    // Use this for initialization
    void Start()
    {
        temporaryHealthHolder = enemy.health;
    }

    // Update is called once per frame
    void Update()
    {
        //Get Weapon
        if (player.attackstate == Player.PlayerAttackState.MELEE)
        {
            // Only updated while in melee, so outside melee it keeps the last melee weapon.
            if (player.weaponEye == Player.WeaponEye.NORMAL)
                currentWeapon = 0;
            else if (player.weaponEye == Player.WeaponEye.AXE)
                currentWeapon = 1;
            else if (player.weaponEye == Player.WeaponEye.HAMMER)
                currentWeapon = 2;
            else if (player.weaponEye == Player.WeaponEye.PORCUSPIKE)
                currentWeapon = 3;
        }

        //Melee Effects
        if (enemy.health >= 0)
        {
            // A health of exactly 0 lands in this branch, so the death branch below runs only for
            // negative health.
            if (enemy.health < temporaryHealthHolder)
            {
                temporaryHealthHolder = enemy.health;
                if (player.attackstate == Player.PlayerAttackState.MELEE)
                {
                    EffectHandler(currentWeapon, .2f);
                }
            }
        }
        else if (enemy.health <= 0)
        {
            // The dead flag limits the death effect to a single firing.
            if (dead == false)
            {
                dead = true;
                if (player.attackstate == Player.PlayerAttackState.MELEE)
                {
                    EffectHandler(currentWeapon, .2f);
                }
            }

        }


    }

    void EffectHandler(int num, float deactivationTimer)
    {
        EffectLoader(num);
        // The timer is set on the pooled object after it has been placed.
        spawn = meleeInstance.GetComponent<SpawnedBehavior>();
        spawn.shouldDeactivate = true;
        spawn.deactivationTimer = deactivationTimer;
    }

    void EffectLoader(int num)
    {
        meleeInstance = clonePooler[num].AquireFromPool();

        if (num.Equals(0))
        {
            // The normal weapon's effect sits at the enemy's x, 0.1 below the first hit box, at z
            // 1; other weapons use the centre of the enemy sprite.
            meleeInstance.transform.position = new Vector3(enemy.transform.position.x, hitbox[0].transform.position.y - .1f, 1);
        }
        else
            meleeInstance.transform.position = myRenderer.bounds.center;

        // Porcuspike (3) flips by the enemy's facing; other weapons flip by the player's last
        // horizontal direction, so -1 gives flipX true.
        if (!num.Equals(3))
        {
            if (pmovement.lastHorizontalPos >= 0)
            {
                meleeInstance.GetComponent<SpriteRenderer>().flipX = false;
            }
            else
            {
                meleeInstance.GetComponent<SpriteRenderer>().flipX = true;
            }
        }
        else
        {
            if (movement.facingRight == false)
            {
                meleeInstance.GetComponent<SpriteRenderer>().flipX = false;
            }
            else
            {
                meleeInstance.GetComponent<SpriteRenderer>().flipX = true;
            }
        }


    }



}
