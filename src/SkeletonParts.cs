/*
 * Applies damage to the player when particles from this object's particle system strike the object
 * tagged "Player". Start caches the particle system and the player's Player, PlayerMovement,
 * PlayerAttacks and Animator components, which OnParticleCollision reads to skip damage while the
 * player is airborne.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkeletonParts : MonoBehaviour
{
    //assign particle 
    ParticleSystem pSystem;
    //to contain collision events 
    List<ParticleCollisionEvent> collisionEvents = new List<ParticleCollisionEvent>();

    Player player;
    public float skeletonDamage;

    //scripts for gulgor
    PlayerMovement pMovement;
    PlayerAttacks gulgorAttack;
    Animator gulgorAnimator;


    void Start()
    {
        pSystem = GetComponent<ParticleSystem>();
        player = GameObject.Find("Player_Gulgor")
                           .GetComponent<Player>();
        pMovement = player.GetComponent<PlayerMovement>();
        gulgorAttack = player.GetComponent<PlayerAttacks>();
        gulgorAnimator = player.GetComponent<Animator>();
    }

    private void OnParticleCollision(GameObject other)
    {
        //gets the collision event 
        int numCollisionEvents = pSystem.GetCollisionEvents(other, collisionEvents);
        // The loop runs once per collision event gathered for this object, so several particles
        // reported in one call each subtract skeletonDamage.
        foreach (var e in collisionEvents)
        {
            if (other.tag == "Player")
            {
                if (!gulgorAnimator.GetCurrentAnimatorStateInfo(0).IsName("gulgor_jump"))
                {
                    // Damage lands only when the player is grounded: not in the jump or air-idle
                    // animation, not in any airborne state, and without the aerial attack platform
                    // active.
                    if (!gulgorAnimator.GetCurrentAnimatorStateInfo(0).IsName("gulgor_idle_air")
                        && player.pstate != Player.PlayerStates.JUMPING
                        && player.pstate != Player.PlayerStates.FALLING
                        && player.pstate != Player.PlayerStates.FIRENOTGROUNDED
                        && !gulgorAttack.flyingPlatformForAerialEnergyAttacks.activeSelf)
                    {
                        player.health -= skeletonDamage;
                        pMovement.isHit = true;
                    }
                }
            }
        }
    }
}
