/*
 * Tracks the axe combo every frame and rewrites the axe hit box's damage delegate and effect to
 * match. A chain counts as complete when PlayerAttacks' attackCount reaches the axe limit and then
 * wraps on a later attack. With the shredder unlocked, a left or right input then switches the box
 * to a drag effect with small per-hit damage. Equipping the normal weapon clears all combo state;
 * other weapons leave it as it is.
 */
using UnityEngine;

public class PlayerCombos : MonoBehaviour {

    public GameObject hitBoxHolder;

    HitBox[] hitbox;

    Player player;
    PlayerMovement movement;
    PlayerAttacks attack;

    public int comboCount;

    //For Axe Finisher
    public bool comboStarted , doCombo, doingFinisherMove;
    public bool specialMove;
    public bool finisher_axe;
    public bool rightDirection;
    bool reachMax;


    private void Awake()
    {
        player = GetComponent<Player>();
        movement = GetComponent<PlayerMovement>();
        attack = GetComponent<PlayerAttacks>();
        // Uses hitBoxHolder's children, indexed by WeaponEye like in PlayerAttacks.
        hitbox = hitBoxHolder.GetComponentsInChildren<HitBox>();
    }


    private void Update()
    {
        switch (player.weaponEye)
        {
            case Player.WeaponEye.NORMAL:
                doCombo = false;
                comboStarted = false;
                comboCount = 0;
                reachMax = false;
                hitbox[(int)Player.WeaponEye.AXE].effect = HitBox.HitBoxEffect.NORMAL;
                break;
            case Player.WeaponEye.AXE:
                //check if achieved 3 consecutive attacks
                if (!comboStarted)
                {
                    // With a limit of 3, attackCount reaches 3 after the second swing. The third
                    // swing wraps it back to 1 while player.attack is set, and that starts the
                    // combo.
                    if (attack.attackCount == player.axe_attackLimit)
                    {
                        reachMax = true;
                    }

                    // reachMax stays set until a combo starts, so a count dropped to 1 by the idle
                    // timeout also qualifies on the next attack.
                    if (reachMax && player.attack && attack.attackCount < player.axe_attackLimit)
                    {
                        comboStarted = true;
                        reachMax = false;
                    }
                }
                else if (comboStarted && !doCombo)
                {
                    if (movement.currentInput == PlayerMovement.LastInput.RIGHT && UnlockableSkill.allUnlockableSkills["axeShredder"].IsComplete)
                    {
                        // The shredder sets the finisher duration and records which side the drag
                        // goes toward.
                        player.finisherTimer = player.shredderTimer;
                        rightDirection = true;
                        comboStarted = false;
                        doCombo = true;
                    }
                    else if (movement.currentInput == PlayerMovement.LastInput.LEFT && UnlockableSkill.allUnlockableSkills["axeShredder"].IsComplete)
                    {
                        player.finisherTimer = player.shredderTimer;
                        rightDirection = false;
                        doCombo = true;
                        comboStarted = false;
                    }

                    if (movement.currentInput != PlayerMovement.LastInput.RIGHT || movement.currentInput != PlayerMovement.LastInput.LEFT)
                    {
                        hitbox[(int)Player.WeaponEye.AXE].effect = HitBox.HitBoxEffect.NORMAL;
                        comboStarted = false;
                    }
                }

                //check if shredder
                if (doCombo)
                {
                    // Reassigned every frame, replacing the delegate from PlayerAttacks.Start:
                    // 0.75 per hit, or 1.15 with the damage-over-time unlock.
                    hitbox[(int)Player.WeaponEye.AXE].damage = () => 0.75f + ((UnlockableSkill.allUnlockableSkills["axePlusShredderDamageOvertime"].IsComplete) ? 0.4f : 0); 
                    hitbox[(int)Player.WeaponEye.AXE].effect = HitBox.HitBoxEffect.DRAG;
                }


                //check if guillotine
                if (doingFinisherMove)
                {
                    // Assigned after the shredder block, so its damage applies when both flags are
                    // set, while the DRAG effect remains. Axe damage of 10 gives 35 with
                    // axePlusDamage.
                    hitbox[(int)Player.WeaponEye.AXE].damage = () => player.MeleeAxeDamage * 2.0f + ((UnlockableSkill.allUnlockableSkills["axePlusDamage"].IsComplete) ? 15 : 0);
                }

                //check if normal attack
                if(!doCombo && !doingFinisherMove)
                {
                    // Restores the same formula that PlayerAttacks.Start assigns, along with the
                    // normal effect.
                    hitbox[(int)Player.WeaponEye.AXE].damage = () => player.MeleeAxeDamage + ((UnlockableSkill.allUnlockableSkills["axePlusDamage"].IsComplete) ? 15 : 0);
                    hitbox[(int)Player.WeaponEye.AXE].effect = HitBox.HitBoxEffect.NORMAL;
                }
                break;
            case Player.WeaponEye.PORCUSPIKE:
                //Porcuslam
                break;
        }
    }
}
