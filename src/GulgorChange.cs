/*
 * Drives the player's transform buttons on the HUD. Pressing one of three slots switches the
 * player into a melee weapon eye or a ranged energy eye, and Update then runs that eye's active
 * phase and cooldown while keeping the change, switch and attack buttons in step. Buttons 0–2 are
 * melee and 3–5 are range, and the index 0..5 is shared by changeButton, txtchangeButton,
 * DurationHandle and TimerHandler. Each eye passes through its own flags: a listener sets the
 * Player's eye, the display pass in Update marks it started, the timer pass ends it and runs the
 * cooldown, and the slot's button is then re-enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GulgorChange : MonoBehaviour
{
    public enum ButtonSelected
    {
        NONE,BUTTON1,BUTTON2,BUTTON3
    }
    /// <summary>
    /// Laid out as three melee buttons (0 axe, 1 hammer, 2 porcuspike) followed by the range
    /// buttons (3 laser, 4 wave, 5 scatter); Start and DisplayButton hide one group by splitting at
    /// index 3.
    /// </summary>
    public Button[] changeButton;
    public Button switchButton;
    public Button attackButton;
    /// <summary>
    /// Each button's child Text, which shows the countdown; the array is allocated in Awake and
    /// filled in Start, so its entries are null until Start has run.
    /// </summary>
    private Text[] txtchangeButton;
    /// <summary>
    /// Indexed like changeButton; Start reads imageHolder[i] for every button, so it needs at least
    /// as many entries.
    /// </summary>
    public Sprite[] imageHolder;
    /// <summary>
    /// Attack button faces as Update picks them: 0 for the normal eye, 1 axe, 2 hammer, and 3 in
    /// every other case (ducking, transitioning, any ranged eye, porcuspike, or airborne without
    /// the aerial unlock).
    /// </summary>
    public Sprite[] attackImage;
    public Sprite noAttackImage;

    #region  trnasform duration timings
    /// <summary>
    /// Base seconds of an eye's active phase and cooldown, plus its energy cost; the button
    /// listeners add unlock bonuses on top of these values when a slot is chosen.
    /// </summary>
    public class Timings
    {
        public float duration;
        public float cooldown;
        public float energyConsumption;
    }

    AnimationClass anim;
    PlayerMovement playerMovement;
    Player player;
    PlayerAttacks attack;

    /// <summary>
    /// Remaining seconds for each weapon eye, set by the listeners and counted down by TimerHandler
    /// in Update; a cooldown only starts counting once its duration has reached 0.
    /// </summary>
    float axeDuration, axeCooldown, hammerDuration, hammerCooldown, porcuspikeDuration, porcuspikeCooldown;
    /// <summary>
    /// Started goes true while the eye is worn, through DurationHandle; at timeout it is cleared
    /// and Ended is set, which switches Update to that eye's cooldown countdown.
    /// </summary>
    bool axeStarted, hammerStarted, porcuspikeStarted;
    private bool axeEnded, hammerEnded, porcuspikeEnded;

    /// <summary>
    /// Set true when a ranged eye is chosen; the ranged active phase in Update lasts until this
    /// reads false, and the ranged ended branches reset it.
    /// </summary>
    public bool skillActivate;
    /// <summary>
    /// Ranged cooldowns count down from the moment the button is pressed, in the RANGE block at the
    /// end of Update, rather than after the active phase as weapon cooldowns do.
    /// </summary>
    float laserDuration, laserCooldown, scatterDuration, scatterCooldown, waveDuration, waveCooldown;
    public bool laserStarted, scatterStarted, waveStarted;
    public bool laserEnded, scatterEnded, waveEnded;
    /// <summary>
    /// Cached in Start from energyEyeDurations; DisplayButton compares these table costs, without
    /// the unlock discounts applied in the listeners, to the current energy.
    /// </summary>
    public float laserConsumption;
    public float scatterConsumption;
    public float waveConsumption;

    /// <summary>
    /// One-shot flags, set when a weapon eye times out, so that ButtonEnabler runs only on the
    /// first frame of that cooldown.
    /// </summary>
    bool controlAxe, controlHammer, controlPorcuspike;
    /// <summary>
    /// Weapon eyes cost no energy. Example: the axe lasts 15 s and cools for 10 s, which becomes 20
    /// s and 5 s once both axe unlocks are complete.
    /// </summary>
    Dictionary<Player.WeaponEye, Timings> weaponEyeDurations = new Dictionary<Player.WeaponEye, Timings> {
        { Player.WeaponEye.NORMAL, new Timings {duration = 0, cooldown = 0, energyConsumption = 0} },
        { Player.WeaponEye.AXE, new Timings {duration = 15, cooldown = 10, energyConsumption = 0} },
        { Player.WeaponEye.HAMMER, new Timings {duration = 20, cooldown = 15, energyConsumption = 0} },
        { Player.WeaponEye.PORCUSPIKE, new Timings {duration = 3, cooldown = 20, energyConsumption = 0} }
    };

    /// <summary>
    /// Costs are reduced in the listeners by unlocks: the laser's 18 becomes 15 and the wave's 25
    /// becomes 16, while scatter is charged its full 100.
    /// </summary>
    public Dictionary<Player.EnergyEye, Timings> energyEyeDurations = new Dictionary<Player.EnergyEye, Timings> {
        { Player.EnergyEye.NORMAL, new Timings {duration = 2, cooldown = 0, energyConsumption = 5} },
        { Player.EnergyEye.LASER, new Timings {duration = 2, cooldown = 3, energyConsumption = 18} },
        { Player.EnergyEye.SCATTER, new Timings {duration = 2, cooldown = 5, energyConsumption = 100} },
        { Player.EnergyEye.WAVE, new Timings {duration = 2, cooldown = 2, energyConsumption = 25} }
    };
    #endregion

    /// <summary>
    /// The slot last chosen (1 to 3); it is reset to NONE whenever a weapon cooldown or a ranged
    /// phase finishes.
    /// </summary>
    public ButtonSelected btSelect;

    /// <summary>
    /// Caches sibling components and sizes txtchangeButton from changeButton; the Text references
    /// themselves are fetched in Start.
    /// </summary>
    void Awake()
    {
        anim = GetComponent<AnimationClass>();
        player = GetComponent<Player>();
        playerMovement = GetComponent<PlayerMovement>();

        txtchangeButton = new Text[changeButton.Length];
        attack = GetComponent<PlayerAttacks>();
    }

    void Start()
    {
        // Base costs copied for DisplayButton's affordability checks.
        laserConsumption = energyEyeDurations[Player.EnergyEye.LASER].energyConsumption;
        scatterConsumption = energyEyeDurations[Player.EnergyEye.SCATTER].energyConsumption;
        waveConsumption = energyEyeDurations[Player.EnergyEye.WAVE].energyConsumption;
		
        // Gives every button its icon and records its Text child for countdowns.
        for (int i = 0; i < changeButton.Length; ++i)
        {
            changeButton[i].image.sprite = imageHolder[i];
            txtchangeButton[i] = changeButton[i].GetComponentInChildren<Text>();
        }

        // Melee hides buttons from index 3 on; range hides the first Length − 3, which is 0–2 for
        // six buttons.
        if (player.attackstate == Player.PlayerAttackState.MELEE)
        {
            for (int j = 3; j < changeButton.Length; ++j)
            {
                changeButton[j].gameObject.SetActive(false);
            }
        }
        else if (player.attackstate == Player.PlayerAttackState.RANGE)
        {
            for (int k = 0; k < changeButton.Length - 3; ++k)
            {
                changeButton[k].gameObject.SetActive(false);
            }
        }
        btSelect = ButtonSelected.NONE;
    }

    #region Button Listeners
    /// <summary>
    /// Slot 1 gives the axe in melee and the laser in range. A ranged pick only needs energy above
    /// 0, not the full cost, and the result is clamped at 0; for example, 10 energy minus 18 gives
    /// −8, which becomes 0.
    /// </summary>
    public void ButtonSwitch1()
    {
        if (player.attackstate == Player.PlayerAttackState.MELEE) //axe
        {
            // Duration and cooldown of the AXE EYE
            axeDuration = weaponEyeDurations[Player.WeaponEye.AXE].duration 
                + (UnlockableSkill.allUnlockableSkills["axePlusDuration"].IsComplete ? 5 : 0);
            axeCooldown = weaponEyeDurations[Player.WeaponEye.AXE].cooldown 
                - (UnlockableSkill.allUnlockableSkills["axeMinusCoolDown"].IsComplete ? 5 : 0);

            // Update's display pass then sees weaponEye == AXE and calls DurationHandle(0), which
            // is what starts the axe countdown.
            player.previousWeaponEye = player.weaponEye;
            player.weaponEye = Player.WeaponEye.AXE;
            player.pstate = Player.PlayerStates.TRANSFORMING;
            btSelect = ButtonSelected.BUTTON1;
            // Every transform and timeout in this class resets the attack counter to 1.
            attack.attackCount = 1;
            anim.Change2Axe(true);
			
			// Transforming in mid-air with the aerial unlock shows the aerial platform object; the
			// hammer and porcuspike listeners check this same axe-named unlock.
			if (!GetComponent<PlayerMovement>().isGrounded && UnlockableSkill.allUnlockableSkills["axeAerialMeleePod"].IsComplete == true) {
				GetComponent<PlayerAttacks>().flyingPlatformForAerialEnergyAttacks.SetActive (true);
			}
        }
        else if (player.attackstate == Player.PlayerAttackState.RANGE && player.Energy > 0)
        {
            laserDuration = energyEyeDurations[Player.EnergyEye.LASER].duration;
            laserCooldown = energyEyeDurations[Player.EnergyEye.LASER].cooldown;
            // Example: with slimeBeamMinusEnergyCost complete and 20 energy, 18 − 3 = 15 is
            // charged, leaving 5.
            player.Energy -= energyEyeDurations[Player.EnergyEye.LASER].energyConsumption
                - (UnlockableSkill.allUnlockableSkills["slimeBeamMinusEnergyCost"].IsComplete ? 3 : 0);

            if (player.Energy <= 0)
            { player.Energy = 0; } // purely visual to keep from being a negative value

            player.previousEnergyEye = player.energyEye;
            player.energyEye = Player.EnergyEye.LASER;
            player.pstate = Player.PlayerStates.TRANSFORMING;
            attack.attackCount = 1;
            // Keeps the laser phase open in Update until this flag is cleared.
            skillActivate = true;
            btSelect = ButtonSelected.BUTTON1;
            anim.Change2Laser(true, player.LaserUpgrade);
        }
    }
    /// <summary>
    /// Slot 2 gives the hammer in melee (20 s, or 25 s with hammerPlusDuration; cooldown 15 s, or
    /// 10 s with hammerMinusCoolDown) and the wave in range.
    /// </summary>
    public void ButtonSwitch2()
    {
        if (player.attackstate == Player.PlayerAttackState.MELEE) // hammer
        {
            // Duration and cooldown of the HAMMER EYE
            hammerDuration = weaponEyeDurations[Player.WeaponEye.HAMMER].duration 
                + (UnlockableSkill.allUnlockableSkills["hammerPlusDuration"].IsComplete ? 5 : 0);
            hammerCooldown = weaponEyeDurations[Player.WeaponEye.HAMMER].cooldown 
                - (UnlockableSkill.allUnlockableSkills["hammerMinusCoolDown"].IsComplete ? 5 : 0);

            player.previousWeaponEye = player.weaponEye;
            player.weaponEye = Player.WeaponEye.HAMMER;
            player.pstate = Player.PlayerStates.TRANSFORMING;
            btSelect = ButtonSelected.BUTTON2;
            attack.attackCount = 1;
            anim.Change2Hammer(true);
			
			if (!GetComponent<PlayerMovement>().isGrounded && UnlockableSkill.allUnlockableSkills["axeAerialMeleePod"].IsComplete == true) {
				GetComponent<PlayerAttacks>().flyingPlatformForAerialEnergyAttacks.SetActive (true);
			}
        }
        else if (player.attackstate == Player.PlayerAttackState.RANGE && player.Energy > 0)
        {
            waveDuration = energyEyeDurations[Player.EnergyEye.WAVE].duration;
            waveCooldown = energyEyeDurations[Player.EnergyEye.WAVE].cooldown;
            // The wave costs 25, or 16 with slimeWaveMinusEnergyCost.
            player.Energy -= energyEyeDurations[Player.EnergyEye.WAVE].energyConsumption
                - (UnlockableSkill.allUnlockableSkills["slimeWaveMinusEnergyCost"].IsComplete ? 9 : 0);

            if (player.Energy <= 0)
            { player.Energy = 0; } // purely visual to keep from being a negative value

            player.previousEnergyEye = player.energyEye;
            player.energyEye = Player.EnergyEye.WAVE;
            player.pstate = Player.PlayerStates.TRANSFORMING;
            attack.attackCount = 1;
            anim.Change2Wave(true);
            skillActivate = true;
            btSelect = ButtonSelected.BUTTON2;
        }
    }
    /// <summary>
    /// Slot 3 gives the porcuspike in melee, which lasts 3 s; its 20 s cooldown drops to 2 s with
    /// porcuspikeMinusCooldown. Scatter in range always costs the full 100 energy.
    /// </summary>
    public void ButtonSwitch3()
    {
        if (player.attackstate == Player.PlayerAttackState.MELEE) // Porcupine
        {
            // Duration and cooldown of the PORCUSPIKE EYE
            porcuspikeDuration = weaponEyeDurations[Player.WeaponEye.PORCUSPIKE].duration;
            porcuspikeCooldown = weaponEyeDurations[Player.WeaponEye.PORCUSPIKE].cooldown 
                - (UnlockableSkill.allUnlockableSkills["porcuspikeMinusCooldown"].IsComplete ? 18 : 0);

            player.previousWeaponEye = player.weaponEye;
            player.weaponEye = Player.WeaponEye.PORCUSPIKE;
            player.pstate = Player.PlayerStates.TRANSFORMING;
            btSelect = ButtonSelected.BUTTON3;
            attack.attackCount = 1;
            anim.Change2Porcuspike(true);
			
			if (!GetComponent<PlayerMovement>().isGrounded && UnlockableSkill.allUnlockableSkills["axeAerialMeleePod"].IsComplete == true) {
				GetComponent<PlayerAttacks>().flyingPlatformForAerialEnergyAttacks.SetActive (true);
			}
        }
        else if (player.attackstate == Player.PlayerAttackState.RANGE && player.Energy > 0) // Scatter
        {
            scatterDuration = energyEyeDurations[Player.EnergyEye.SCATTER].duration;
            scatterCooldown = energyEyeDurations[Player.EnergyEye.SCATTER].cooldown;
            player.Energy -= energyEyeDurations[Player.EnergyEye.SCATTER].energyConsumption;

            if (player.Energy <= 0)
            { player.Energy = 0; } // purely visual to keep from being a negative value

            player.previousEnergyEye = player.energyEye;
            player.energyEye = Player.EnergyEye.SCATTER;
            anim.Change2Scatter(true);
            player.pstate = Player.PlayerStates.TRANSFORMING;
            attack.attackCount = 1;
            skillActivate = true;
            btSelect = ButtonSelected.BUTTON3;
            attack.attackCount = 1;
        }
    }
    #endregion
    /// <summary>
    /// Works in a fixed order each frame: the display pass sets button faces and interactability
    /// and marks worn eyes as started, then weapon timers run, then ranged phases, then ranged
    /// cooldowns. Later passes overwrite earlier ones in the same frame, so the cooldown block's
    /// disabling of buttons 3–5 wins over DisplayButton.
    /// </summary>
    void Update()
    {
        #region Button Display and disable
        // Ducking and transitioning block every change button and the switch button; otherwise
        // DisplayButton decides button by button.
        if (player.attackstate == Player.PlayerAttackState.RANGE)
        {
            if (player.pstate == Player.PlayerStates.DUCKING)
            {
                attackButton.image.sprite = attackImage[3];
                switchButton.interactable = false;
                ButtonDisabler();
            } else if (player.pstate == Player.PlayerStates.TRANSITIONING)
            {
                attackButton.image.sprite = attackImage[3];
                switchButton.interactable = false;
                ButtonDisabler();
            }
            else
            {
                DisplayButton(Player.PlayerAttackState.RANGE);
            }

            // In the normal ranged eye the attack button is made usable even while ducking; only
            // the switch button and the face depend on posture.
            if (player.energyEye == Player.EnergyEye.NORMAL)
            {
                if (player.pstate != Player.PlayerStates.DUCKING && player.pstate != Player.PlayerStates.TRANSITIONING)
                {
                    switchButton.interactable = true;
                    attackButton.image.sprite = attackImage[0];
                }
				attackButton.interactable = true;
            }
            else if (player.energyEye == Player.EnergyEye.LASER) // Laser
            {
                // Any worn ranged eye blocks attacking and switching, and DurationHandle re-marks
                // it as started every frame it stays worn.
                attackButton.image.sprite = attackImage[3];
                attackButton.interactable = false;
                switchButton.interactable = false;

                DurationHandle(3);
                ButtonDisabler();
            }
            else if (player.energyEye == Player.EnergyEye.SCATTER) // Scatter
            {
                attackButton.image.sprite = attackImage[3];
                attackButton.interactable = false;
                switchButton.interactable = false;

                DurationHandle(5);
                ButtonDisabler();
            }
            else if (player.energyEye == Player.EnergyEye.WAVE) // Wave
            {
                attackButton.image.sprite = attackImage[3];
                attackButton.interactable = false;
                switchButton.interactable = false;
                DurationHandle(4);
                ButtonDisabler();
            }
        }
        else if (player.attackstate == Player.PlayerAttackState.MELEE)
        {
            if (player.pstate == Player.PlayerStates.DUCKING)
            {
                attackButton.image.sprite = attackImage[3];
                ButtonDisabler();
                switchButton.interactable = false;
            } else if (player.pstate == Player.PlayerStates.TRANSITIONING)
            {
                attackButton.image.sprite = attackImage[3];
                ButtonDisabler();
                switchButton.interactable = false;
            }
            else
            {
                DisplayButton(Player.PlayerAttackState.MELEE);
            }

            // Only the normal weapon eye frees the switch button, and only when the player is
            // neither ducking nor transitioning.
            if (player.weaponEye == Player.WeaponEye.NORMAL)
            {
                if (player.pstate != Player.PlayerStates.DUCKING && player.pstate != Player.PlayerStates.TRANSITIONING)
                {
                    switchButton.interactable = true;

                    // Airborne without the aerial unlock shows face 3; with the unlock, the face
                    // is left as it was.
                    if (playerMovement.isGrounded)
                    {
                        attackButton.image.sprite = attackImage[0];
                    }
                    else
                    {
                        // aerial
                        if (UnlockableSkill.allUnlockableSkills["axeAerialMeleePod"].IsComplete == false) {
                            attackButton.image.sprite = attackImage[3];
                        }
                    }
                }
            }
            else if (player.weaponEye == Player.WeaponEye.AXE) // Axe
            {
                // Unlike ranged eyes, melee eyes never change attackButton.interactable; only the
                // face and the switch button change.
                attackButton.image.sprite = attackImage[1];
                switchButton.interactable = false;

                DurationHandle(0);
                ButtonDisabler();
            }
            else if (player.weaponEye == Player.WeaponEye.HAMMER) // Hammer
            {
                attackButton.image.sprite = attackImage[2];
                switchButton.interactable = false;

                DurationHandle(1);
                ButtonDisabler();
            }
            else if (player.weaponEye == Player.WeaponEye.PORCUSPIKE) // Porcupine
            {
                // The porcuspike uses face 3 rather than a face of its own.
                attackButton.image.sprite = attackImage[3];
                switchButton.interactable = false;

                DurationHandle(2);
                ButtonDisabler();
            }
        }
        #endregion

        #region Duration and Cooldown for WEAPON EYE
        // Active phase: axeDuration counts down with a green display, and at 0 the axe is undone
        // and the eye reverts to NORMAL. Example: a 20 s duration followed by a 5 s cooldown gives
        // 25 s before button 0 is usable again.
        if (axeStarted && !axeEnded)
        {
            if (axeDuration > 0)
            {   
                axeDuration = TimerHandler(axeDuration, 0, true);
            }
            else if (axeDuration <= 0)
            {
                attack.TurnOffAllAttack();
                anim.Change2Axe(false);
                axeStarted = false;
                attack.attackCount = 1;
                axeEnded = true;

                controlAxe = true;
                player.previousWeaponEye = player.weaponEye;
                player.weaponEye = Player.WeaponEye.NORMAL;
            }
        }
        else if (axeEnded)
        {
            // On the first cooldown frame ButtonEnabler re-enables the other buttons once; the
            // axe's own button stays off until the red countdown reaches 0.
            if (axeCooldown > 0)
            {
                if (controlAxe)
                {
                    controlAxe = false;
                    ButtonEnabler(0);
                }
                axeCooldown = TimerHandler(axeCooldown, 0, false);
            }
            else if (axeCooldown <= 0)
            {
                axeEnded = false;
                // Clearing the text removes the finished countdown from the button.
                txtchangeButton[0].text = null;
                changeButton[0].interactable = true;
                btSelect = ButtonSelected.NONE;
            }
        }

        if (hammerStarted && !hammerEnded)
        {
            if (hammerDuration > 0)
            {   
                hammerDuration = TimerHandler(hammerDuration, 1, true);
            }
            else if (hammerDuration <= 0)
            {
                attack.TurnOffAllAttack();
                anim.Change2Hammer(false);
                hammerStarted = false;
                attack.attackCount = 1;
                hammerEnded = true;

                controlHammer = true;
                // The hammer's timeout also gives movement back through canMove, which the axe and
                // porcuspike timeouts leave alone.
                playerMovement.canMove = true;

                player.previousWeaponEye = player.weaponEye;
                player.weaponEye = Player.WeaponEye.NORMAL;
            }
        }
        else if (hammerEnded)
        {
            if (hammerCooldown > 0)
            {
                if (controlHammer)
                {
                    controlHammer = false;
                    ButtonEnabler(1);
                }
                hammerCooldown = TimerHandler(hammerCooldown, 1, false);
            }
            else if (hammerCooldown <= 0)
            {
                hammerEnded = false;
                txtchangeButton[1].text = null;
                changeButton[1].interactable = true;
                btSelect = ButtonSelected.NONE;
            }
        }

        // Same cycle as the axe, using index 2 for the display.
        if (porcuspikeStarted && !porcuspikeEnded)
        {
            if (porcuspikeDuration > 0)
            {   
                porcuspikeDuration = TimerHandler(porcuspikeDuration, 2, true);
            }
            else if (porcuspikeDuration <= 0)
            {
                anim.Change2Porcuspike(false);
                porcuspikeStarted = false;
                porcuspikeEnded = true;
                controlPorcuspike = true;

                attack.attackCount = 1;

                player.previousWeaponEye = player.weaponEye;
                player.weaponEye = Player.WeaponEye.NORMAL;
            }
        }
        else if (porcuspikeEnded)
        {
            if (porcuspikeCooldown > 0)
            {
                if (controlPorcuspike)
                {
                    controlPorcuspike = false;
                    ButtonEnabler(2);
                }
                porcuspikeCooldown = TimerHandler(porcuspikeCooldown, 2, false);
            }
            else if (porcuspikeCooldown <= 0)
            {
                porcuspikeEnded = false;
                txtchangeButton[2].text = null;
                changeButton[2].interactable = true;
                btSelect = ButtonSelected.NONE;
            }
        }
        #endregion

        #region Duration and Cooldown for ENERGY EYE
        // Ranged eyes have no timed active phase. Each stays on until skillActivate is false; on
        // the next frame its ended branch re-enables buttons and clears skillActivate.
        if (player.Energy >= 0)
        {
            if (laserStarted && !laserEnded)
            {
                if (skillActivate == false)
                {
                    anim.Change2Laser(false, player.LaserUpgrade);
                    laserStarted = false;
                    laserEnded = true;
                    attack.attackCount = 1;

                    player.previousEnergyEye = player.energyEye;
                    player.energyEye = Player.EnergyEye.NORMAL;
                }
            }
            else if (laserEnded)
            {
                laserEnded = false;
                // Button 3 is forced interactable here, but the cooldown block below disables it
                // again in the same frame while laserCooldown is above 0.
                ButtonEnabler(3);
                txtchangeButton[3].text = null;
                changeButton[3].interactable = true;
                btSelect = ButtonSelected.NONE;
                skillActivate = false;
            }

            if (scatterStarted && !scatterEnded)
            {
                if (skillActivate == false)
                {
                    anim.Change2Scatter(false);
                    scatterStarted = false;
                    scatterEnded = true;
                    attack.attackCount = 1;

                    player.previousEnergyEye = player.energyEye;
                    player.energyEye = Player.EnergyEye.NORMAL;
                }
            }
            else if (scatterEnded)
            {
                scatterEnded = false;
                ButtonEnabler(5);
                txtchangeButton[5].text = null;
                changeButton[5].interactable = true;
                btSelect = ButtonSelected.NONE;
                skillActivate = false;
            }

            if (waveStarted && !waveEnded)
            {
                if (skillActivate == false)
                {
                    anim.Change2Wave(false);
                    waveStarted = false;
                    waveEnded = true;
                    attack.attackCount = 1;

                    player.previousEnergyEye = player.energyEye;
                    player.energyEye = Player.EnergyEye.NORMAL;
                }
            }
            else if (waveEnded)
            {
                waveEnded = false;
                ButtonEnabler(4);
                txtchangeButton[4].text = null;
                changeButton[4].interactable = true;
                btSelect = ButtonSelected.NONE;
                skillActivate = false;
            }
        }
        // Ranged cooldowns tick only while in range mode and ignore the started and ended flags,
        // so they run alongside the active phase. Example: a laser pick with a 3 s cooldown keeps
        // button 3 disabled with a red count until 3 s of range-mode frames have passed.
        if (player.attackstate == Player.PlayerAttackState.RANGE)
        {
            if (laserCooldown > 0)
            {
                laserCooldown = TimerHandler(laserCooldown, 3, false);
                changeButton[3].interactable = false;
            }
            else { txtchangeButton[3].text = null; }

            if (waveCooldown > 0)
            {
                waveCooldown = TimerHandler(waveCooldown, 4, false);
                changeButton[4].interactable = false;
            }
            else { txtchangeButton[4].text = null; }

            if (scatterCooldown > 0)
            {
                scatterCooldown = TimerHandler(scatterCooldown, 5, false);
                changeButton[5].interactable = false;
            }
            else { txtchangeButton[5].text = null; }
        }
        #endregion
    }
    /// <summary>
    /// Shows the current mode's button group and hides the other. A shown button is interactable
    /// only if its unlock is complete, no eye of that mode is started, and either its weapon
    /// cooldown is not running (melee) or the energy covers its base cost (range).
    /// </summary>
    void DisplayButton(Player.PlayerAttackState pState)
    {
        if (pState == Player.PlayerAttackState.MELEE)
        {
            for (int i = 3; i < changeButton.Length; ++i)
            {
                changeButton[i].gameObject.SetActive(false);
            }
            for (int j = 0; j < changeButton.Length - 3; ++j)
            {
                // Defaults to false, so a locked skill or a busy eye leaves the button visible but
                // disabled.
                bool isInteractable = false;
                switch (j)
                {
                    case 0:
                        if (UnlockableSkill.allUnlockableSkills["axeChop1"].IsComplete && !porcuspikeStarted && !hammerStarted && !axeStarted)
                        {
                            isInteractable = !axeEnded;
                        }
                        changeButton[j].interactable = isInteractable;
                        break;
                    case 1:
                        if (UnlockableSkill.allUnlockableSkills["hammerPound1"].IsComplete && !porcuspikeStarted && !hammerStarted && !axeStarted)
                        {
                            isInteractable = !hammerEnded;
                        }
                        changeButton[j].interactable = isInteractable;
                        break;
                    case 2:
                        if (UnlockableSkill.allUnlockableSkills["porcuspikeDefense"].IsComplete && !porcuspikeStarted && !hammerStarted && !axeStarted)
                        {
                            isInteractable = !porcuspikeEnded;
                        }
                        changeButton[j].interactable = isInteractable;
                        break;
                }
                changeButton[j].gameObject.SetActive(true);
            }
        }
        else if (pState == Player.PlayerAttackState.RANGE)
        {
            for (int k = 3; k < changeButton.Length; ++k)
            {
                bool isInteractable = false;
                switch (k)
                {
                    case 3:
                        if (UnlockableSkill.allUnlockableSkills["slimeBeam"].IsComplete && !laserStarted && !waveStarted && !scatterStarted)
                        {
                            // Example: 17 energy against the laser's 18 gives false.
                            isInteractable = CanCastSpell(laserConsumption, player.Energy) ? true : false;
                        }
                        changeButton[k].interactable = isInteractable;
                        break;
                    case 4:
                        if (UnlockableSkill.allUnlockableSkills["slimeWave"].IsComplete && !laserStarted && !waveStarted && !scatterStarted)
                        {
                            isInteractable = CanCastSpell(waveConsumption, player.Energy) ? true : false;
                        }
                        changeButton[k].interactable = isInteractable;
                        break;
                    case 5:
                        if (UnlockableSkill.allUnlockableSkills["scatterBomb"].IsComplete && !laserStarted && !waveStarted && !scatterStarted)
                        {
                            isInteractable = CanCastSpell(scatterConsumption, player.Energy) ? true : false;
                        }
                        changeButton[k].interactable = isInteractable;
                        break;
                }
                changeButton[k].gameObject.SetActive(true);
            }
            for (int l = 0; l < changeButton.Length - 3; ++l)
            {
                changeButton[l].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Turns off interaction for every change button, hidden ones included; the display pass can
    /// switch them back on in a later frame.
    /// </summary>
    void ButtonDisabler()
    {
        for (int i = 0; i < changeButton.Length; ++i)
        {
            changeButton[i].interactable = false;
        }
    }

    /// <summary>
    /// Enables every change button except activatedButton, but leaves index 0, 1 or 2 off while
    /// either ended flag checked for that index is set. It is called once at the start of a weapon
    /// cooldown and whenever a ranged eye ends.
    /// </summary>
    void ButtonEnabler(int activatedButton)
    {
        for (int i = 0; i < changeButton.Length; ++i)
        {
            if (activatedButton != i)
            {
                if (i == 0 && axeEnded) { continue; }
                else if (i == 0 && laserEnded) { continue; }
                else if (i == 1 && hammerEnded) { continue; }
                else if (i == 1 && waveEnded) { continue; }
                else if (i == 2 && porcuspikeEnded) { continue; }
                else if (i == 2 && scatterEnded) { continue; }
                changeButton[i].interactable = true;
            }
        }
    }
    /// <summary>
    /// Maps a button index (0 axe, 1 hammer, 2 porcuspike, 3 laser, 4 wave, 5 scatter) to its
    /// started flag, and any other value does nothing. It is called every frame while an eye is
    /// worn, so repeated calls change nothing.
    /// </summary>
    void DurationHandle(int activatedNum)
    {
        if (activatedNum.Equals(0))
        {
            axeStarted = true;
        }
        else if (activatedNum.Equals(1))
        {
            hammerStarted = true;
        }
        else if (activatedNum.Equals(2))
        {
            porcuspikeStarted = true;
        }

        else if (activatedNum.Equals(3))
        {
            laserStarted = true;
        }
        else if (activatedNum.Equals(4))
        {
            waveStarted = true;
        }
        else if (activatedNum.Equals(5))
        {
            scatterStarted = true;
        }
    }
    /// <summary>
    /// True when the energy left after paying would be 0 or more; for example, 25 energy against
    /// the wave's 25 leaves 0, so the result is true.
    /// </summary>
    bool CanCastSpell(float energyConsumption, float currentEnergy)
    { return (currentEnergy - energyConsumption) < 0 ? false : true; }

    /// <summary>
    /// Subtracts this frame's deltaTime and writes the rounded remainder into button activatedNum's
    /// text: green for an active phase (blank in range mode) and red for a cooldown. A timer
    /// already at or below 0 comes back as 0, while a decrement can return a small negative, which
    /// callers treat as finished. Example: 4.6 s minus a 0.02 s frame gives 4.58, shown as 5.
    /// </summary>
    float TimerHandler(float timer, int activatedNum, bool duration)
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (duration)
            {
                if (player.attackstate != Player.PlayerAttackState.RANGE)
                {
                    txtchangeButton[activatedNum].color = new Color(0, 1, 0);
                    txtchangeButton[activatedNum].text = Mathf.RoundToInt(timer).ToString();
                }
                else { txtchangeButton[activatedNum].text = null; }
            }
            else
            {
                txtchangeButton[activatedNum].color = new Color(1, 0, 0);
                txtchangeButton[activatedNum].text = Mathf.RoundToInt(timer).ToString();
            }
        }
        else if (timer <= 0)
        {
            timer = 0;
        }
        return timer;
    }
}
