using UnityEngine;

/// <summary>
/// Commands for the object's Animator, used by the player, foes, missiles and scatter blobs. Each
/// command sets the parameters the controller's transitions read. States that scripts wait for by
/// name are also played here: gulgor_jump, climb, gulgor_death, spider_Spawn_anim and the attack
/// states of the skeleton and the mosquito.
/// </summary>
public class AnimationClass : MonoBehaviour
{
    Animator anim;
    EnemyAttack enemyAttack;
    bool isPlayer;

    void Awake()
    {
        anim = GetComponent<Animator>();
        enemyAttack = GetComponent<EnemyAttack>();
        isPlayer = GetComponent<Player>() != null;
    }

    /// <summary>
    /// Plays a state unless it is already playing, so a command repeated every frame does not
    /// restart its clip.
    /// </summary>
    void PlayState(string stateName)
    {
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName(stateName))
        {
            anim.Play(stateName);
        }
    }

    public void Move(float speed)
    {
        // Any horizontal speed, either way, counts as moving.
        anim.SetBool("moving", speed != 0f);
    }

    public void Stand()
    {
        anim.SetBool("ducking", false);
    }

    public void Duck()
    {
        anim.SetBool("ducking", true);
    }

    public void Climb()
    {
        PlayState("climb");
    }

    public void Jump()
    {
        anim.SetBool("jumping", true);
        PlayState("gulgor_jump");
    }

    public void ResetJump()
    {
        anim.SetBool("jumping", false);
    }

    public void Grounded(bool isGrounded)
    {
        anim.SetBool("isGrounded", isGrounded);
    }

    public void Damaged()
    {
        anim.SetTrigger("damaged");
    }

    public void Dead()
    {
        anim.SetBool("dead", true);
        // Only the player's death state is waited for by name (RespawnPlayer's game over).
        if (isPlayer)
        {
            PlayState("gulgor_death");
        }
    }

    public void Resurrected()
    {
        anim.SetBool("dead", false);
        anim.Play("gulgor_idle_");
    }

    /// <summary>
    /// The spider spawner waits for this state to finish before it lets the spider loose.
    /// </summary>
    public void SpawnAnim()
    {
        anim.Play("spider_Spawn_anim");
    }

    public void MeleeAttack1(int attackNumber)
    {
        anim.SetInteger("attackNumber", attackNumber);
        anim.SetTrigger("attack");

        // The suicidal skeleton and the ninja mosquito wait for their attack states by name.
        if (enemyAttack != null && enemyAttack.enemyPattern == EnemyAttack.EnemyAttackPattern.SUICIDAL)
        {
            anim.Play("anim_skeleton_attack");
        }
        else if (enemyAttack != null && enemyAttack.enemyPattern == EnemyAttack.EnemyAttackPattern.NINJA)
        {
            anim.Play("anim_mosquito_teleport");
        }
    }

    public void FireGrounded()
    {
        anim.SetTrigger("fireGrounded");
    }

    public void FireNotGrounded()
    {
        anim.SetTrigger("fireNotGrounded");
    }

    public void Scatter()
    {
        anim.SetTrigger("scatter");
    }

    public void InitiateSpecial()
    {
        anim.SetBool("special", true);
    }

    public void ResetSpecial()
    {
        anim.SetBool("special", false);
    }

    public void Finisher()
    {
        anim.SetBool("finisher", true);
    }

    public void ResetFinisher()
    {
        anim.SetBool("finisher", false);
    }

    public void ChargingAttackON(int chargingAttack)
    {
        anim.SetInteger("chargingAttack", chargingAttack);
        anim.SetBool("charging", true);
    }

    public void ChargingAttackOFF()
    {
        anim.SetBool("charging", false);
    }

    public void KartTransform(bool isKart)
    {
        anim.SetBool("kart", isKart);
    }

    public void Change2Axe(bool isOn)
    {
        anim.SetBool("axe", isOn);
    }

    public void Change2Hammer(bool isOn)
    {
        anim.SetBool("hammer", isOn);
    }

    public void Change2Porcuspike(bool isOn)
    {
        anim.SetBool("porcuspike", isOn);
    }

    public void Change2Wave(bool isOn)
    {
        anim.SetBool("wave", isOn);
    }

    public void Change2Scatter(bool isOn)
    {
        anim.SetBool("scatterForm", isOn);
    }

    public void Change2Laser(bool isOn, bool laserUpgrade)
    {
        anim.SetBool("laser", isOn);
        anim.SetBool("laserUpgrade", laserUpgrade);
    }
}
