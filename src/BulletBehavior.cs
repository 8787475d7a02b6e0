/*
 * Moves a pooled projectile sideways, settles its trigger hits separately for player-owned and
 * enemy-owned shots, and returns it to its pool. The shot is pooled when it lands a hit, strikes a
 * wall, or travels too far or too long. ResetBulletScaleAndVelocity sets the launch velocity from
 * the origin object's facing. Update checks range and lifetime each frame and, once the shot is
 * deflected, drives its bounce-away velocity. OnTriggerEnter2D applies damage through Enemy or
 * IHealth, marks deflection against immune targets, and spawns effects through InitiateHitEffect,
 * sharing the deflected and rotated flags with Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BulletBehavior : MonoBehaviour
{
    /// <summary>
    /// Base travel range from origin; expirationDistanceUpgrade is added while the skill keyed by
    /// expirationDistanceUpgradeTag is complete, e.g. 5 + 5 = 10 units.
    /// </summary>
    public float expirationDistance = 5;
    public float expirationDistanceUpgrade = 5;
    public string expirationDistanceUpgradeTag = "TopMostMainSkill";

    public float velocity = 4;

    /// <summary>
    /// Damage per hit; damageUpgrade is added only while the skill keyed by damageUpgradeTag in
    /// UnlockableSkill.allUnlockableSkills is complete.
    /// </summary>
    public float damage = 5;
    public string damageUpgradeTag = "TopMostMainSkill";
    public float damageUpgrade = 0;

    /// <summary>
    /// Horizontal stagger handed to PlayerMovement when an enemy-owned shot hits the player.
    /// </summary>
    public float force = 1.5f;

    public enum ProjectileOwner
    {
        Player, Enemy
    }

    public enum ProjectileType
    {
        NORMAL, PASSINGTHROUGH
    }

    public GameObject origin, hitBullet, wallHitBullet;

    public ProjectileType projectileType;
    public ProjectileOwner projectileOwner;

    PooledClone clone;

    Vector3 enemyPos;
    Vector2 dirPos;

    /// <summary>
    /// Seconds left before forced expiry; Update counts it down and resets it to 5 when the bullet
    /// is returned.
    /// </summary>
    private float lifetimer = 5.0f;

    /// <summary>
    /// Set when the target is unaffected or energy immune; for NORMAL bullets Update then sends the
    /// bullet away diagonally instead of removing it on the hit.
    /// </summary>
    public bool deflected;

    /// <summary>
    /// Limits the deflection spin to one rotation until the bullet expires and the flag is cleared.
    /// </summary>
    bool rotated;

    Rigidbody2D rb;

    Player player;
    PlayerMovement pMovement;

    void Awake()
    {
        clone = GetComponent<PooledClone>();
        rb = GetComponent<Rigidbody2D>();

        // Only enemy-owned bullets look up the player, because only that branch of
        // OnTriggerEnter2D uses player and pMovement; the owner is read in Awake, so it has to be
        // set on the prefab.
        if(projectileOwner == ProjectileOwner.Enemy)
        {
            player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
            pMovement = player.GetComponent<PlayerMovement>();
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Facing counts as left only for an exact localScale of (-1, 1, 1); any other scale counts
        // as facing right.
        if (transform.localScale == new Vector3(-1, 1, 1))
        {
            dirPos = new Vector2(-1, 0);
        }
        else
        {
            dirPos = new Vector2(1, 0);
        }

        var dir = dirPos;
        var pos = transform.position;
        // Ray cast from the bullet along its facing; its hit point places the wall-hit effect.
        var hit = Physics2D.Raycast(pos, dir);

        Debug.DrawRay(pos, dir, Color.magenta);

        switch (projectileOwner)
        {
            case ProjectileOwner.Player:
                if (col.gameObject.tag == "hostile")
                {
                    if (col.GetComponent<Enemy>() != null)
                    {
                        enemyPos = col.GetComponent<Enemy>().transform.position;
                        col.GetComponent<Enemy>().isHit = true;

                        // Enemies flagged unaffectedByHits take no damage and deflect the bullet
                        // instead; this needs an EnemyController on the same object as Enemy.
                        if (!col.GetComponent<EnemyController>().unaffectedByHits)
                        {                 
                            col.GetComponent<Enemy>().health -= damage +
                                (UnlockableSkill.allUnlockableSkills[damageUpgradeTag].IsComplete ? damageUpgrade : 0);
                        }
                        else
                        {
                            deflected = true;
                        }
                    }
                    else
                    {
                        // Hostiles without Enemy take damage through IHealth, and energy-immune
                        // ones deflect the bullet.
                        IHealth health = col.GetComponent<IHealth>();
                        if (health != null)
                        {
                            if (health.IsEnergyImmune == false)
                            {
                                health.CurrentHealth -= damage + (UnlockableSkill.allUnlockableSkills[damageUpgradeTag].IsComplete ? damageUpgrade : 0);
                            }
                            else
                            {
                                deflected = true;
                            }
                        }
                    }

                    // NORMAL bullets vanish on a clean hit. PASSINGTHROUGH bullets keep flying and
                    // show an effect at enemyPos, and are pooled only when deflected.
                    switch (projectileType)
                    {
                        case ProjectileType.NORMAL:

                            if (deflected == false)
                            {
                                InitiateHitEffect(transform.position, false);

                                this.gameObject.SetActive(false);
                                clone.ReturnToPool();
                            }
                            else
                            {
                                string name = col.gameObject.name;
                                if (rotated == false)
                                {
                                    rotated = true;

                                    // Turns 135 degrees when facing right or 235 when facing left;
                                    // velocity is zeroed here and Update supplies the bounce
                                    // velocity on later frames.
                                    if (transform.localScale.x.Equals(1))
                                    {
                                        transform.Rotate(0, 0, 135);
                                        rb.velocity = Vector2.zero;
                                    }

                                    else if (transform.localScale.x.Equals(-1))
                                    {
                                        transform.Rotate(0, 0, 235);
                                        rb.velocity = Vector2.zero;
                                    }
                                }
                            }
                            break;
                        case ProjectileType.PASSINGTHROUGH:

                            if (deflected == false)
                            {
                                InitiateHitEffect(enemyPos, false);
                            }
                            else
                            {
                                InitiateHitEffect(hit.point, true);
                                this.gameObject.SetActive(false);
                                clone.ReturnToPool();
                                deflected = false;
                            }
                            break;
                        default:
                            break;
                    }
                }
                // Walls end player-owned bullets with the wall effect at the raycast hit point;
                // clearing deflected lets the reused instance start fresh.
                if (col.gameObject.tag.Equals("wall"))
                {
                    InitiateHitEffect(hit.point, true);
                    this.gameObject.SetActive(false);
                    clone.ReturnToPool();
                    deflected = false;
                }

                break;
            case ProjectileOwner.Enemy:

                // The enemy shot is pooled before damage is applied, and no upgrade bonus is added
                // on this side.
                if (col.tag.Equals("Player"))
                {
                    this.gameObject.SetActive(false);
                    this.gameObject.GetComponent<PooledClone>().ReturnToPool();

                    pMovement.isHit = true;

                    player.Health -= damage;
                    pMovement.horizontalStaggerForce = force;
                }

                break;
        }
    }

    /// <summary>
    /// Needs origin set; the sign of origin's x scale picks the direction, e.g. scale -1 with
    /// velocity 4 gives (-4, 0). A zero x scale keeps the previous sign.
    /// </summary>
    public void ResetBulletScaleAndVelocity()
    {
        if (origin.transform.localScale.x < 0)
        {
            velocity = Mathf.Abs(velocity) * -1;
        }
        else if (origin.transform.localScale.x > 0)
        {
            velocity = Mathf.Abs(velocity);
        }

        GetComponent<Rigidbody2D>().velocity = new Vector2(velocity, 0);
    }

    private void Update()
    {
        float dist = Vector3.Distance(transform.position, origin.transform.position);

        // Expires at the upgraded range or when lifetimer reaches zero; the flags are reset here
        // so the pooled instance starts clean when it is reused.
        if (dist >= expirationDistance + (UnlockableSkill.allUnlockableSkills[expirationDistanceUpgradeTag].IsComplete ? expirationDistanceUpgrade : 0) || lifetimer <= 0.0f) {
            lifetimer = 5.0f;
            deflected = false;
            rotated = false;

            this.gameObject.SetActive(false);
            clone.ReturnToPool();
        }

        if(lifetimer > 0.0f)
        {
            // The timer falls by frame time, so at 60 fps expiry comes after about 300 frames.
            lifetimer-= Time.deltaTime;
        }

        // Deflected NORMAL bullets are pushed up and back against their facing on every frame
        // until they expire, e.g. facing right (scale 1) gives (-10, 10).
        if (deflected == true && projectileType != ProjectileType.PASSINGTHROUGH)
        {
            if (transform.localScale.x.Equals(1))
            {
                rb.velocity = new Vector2(-10, 10);
            }

            else if (transform.localScale.x.Equals(-1))
            {
                rb.velocity = new Vector2(10, 10);
            }
        }
    }

    /// <summary>
    /// Spawns an effect that is destroyed after 0.5 s, placed at hitPos's x with the bullet's own y
    /// and z and mirrored to the bullet's facing.
    /// </summary>
    void InitiateHitEffect(Vector3 hitPos, bool hitWall)
    {
        if (!hitWall)
        {
            GameObject bulletHit =
                Instantiate(hitBullet, new Vector3(hitPos.x, transform.position.y, transform.position.z), Quaternion.identity);
            bulletHit.transform.localScale = transform.localScale;
            Destroy(bulletHit, 0.5f);
        }
        else{
            GameObject wallShot =
                Instantiate(wallHitBullet, new Vector3(hitPos.x, transform.position.y, transform.position.z), Quaternion.identity);
            wallShot.transform.localScale = transform.localScale;
            Destroy(wallShot, 0.5f);
        }
    }
}
