/*
 * Drives the player character: it loads starting stats, position, item stock and skill points from
 * saved game data in Start, then runs the StateUpdate coroutine once per frame while health is
 * above zero. Each pass writes the live stats back into the same game data object, which the
 * autosave in Start and any later save read from. Each pass also handles the melee/range switch
 * that ButtonSwitchPressed queues, regenerates health and energy, runs timed speed boosts, and
 * reports skill achievements. Many values depend on skills looked up by string key in
 * UnlockableSkill.allUnlockableSkills, so those keys must exist there.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class Player : MonoBehaviour {

	#region Game Data
	/// <summary>
	/// Set in Awake only when an object tagged GameDataHandler exists; Start and StateUpdate check
	/// the tag again rather than this field before using it.
	/// </summary>
	GameData gameData;
	GameDataHandler gameDataHandler;
	#endregion
	/// <summary>
	/// Pool that provides the short-lived effect shown at the player after a melee/range switch.
	/// </summary>
	public ClonePooler switchEffect;
	/// <summary>
	/// Index 0 is where the melee switch effect follows the player and index 1 is where the range
	/// one does, so at least two entries are needed.
	/// </summary>
	public Transform[] switchPositions;
	public Transform startingPosition;
	public Text numberOfLives;
	public int lives = 10;
	public float moveSpeed;
	public float jumpPower;
	public float initJump;
	public bool attack;
	public bool dialogAreOn;
	public float health = 0f;
	public float baseHealth;
	public float baseEnergy;

	public Vector3 forcedMovementOnTransition;
	/// <summary>
	/// Health and Energy only cap values at the top. Values below zero pass through, and a zero or
	/// negative health ends the StateUpdate loop.
	/// </summary>
	public float Health{
		get {
			return health;
		}
		set {
			// MaxHealth is worked out again from skill state on every write, so a newly completed
			// skill raises the cap at once.
			health = Mathf.Min (MaxHealth, value);
		}
	}
	public float healthRegen;
	public float energy = 0f;
	public float Energy{
		get {
			return energy;
		}
		set {
			energy = Mathf.Min(MaxEnergy,value);
		}
	}
	public float energyRegen;
	public float ladderSpeed;
	public float jumpTime;
	public float transformingTimer;
	public float normal_attackTimer;
	public int normal_attackLimit;
	public float axe_attackTimer;
	/// <summary>
	/// Returns 2 once the second axe chop skill is complete, otherwise 1.
	/// </summary>
	public int axe_attackLimit{
		get {
			return UnlockableSkill.allUnlockableSkills["axeChop2"].IsComplete ? 2 : 1;
		}
	}
	public float hammer_attackTimer;
	/// <summary>
	/// The highest completed pound skill wins: with hammerPound3 complete but not hammerPound4, the
	/// result is 3 whatever hammerPound2's state is.
	/// </summary>
	public int hammer_attackLimit{
		get{
			return UnlockableSkill.allUnlockableSkills ["hammerPound4"].IsComplete ? 4 : UnlockableSkill.allUnlockableSkills ["hammerPound3"].IsComplete ? 3 : UnlockableSkill.allUnlockableSkills ["hammerPound2"].IsComplete ? 2 : 1;
		}
	}
	public float shredderTimer;
	public float finisherTimer;
	public bool resurrecting;

	public float MeleeNormalDamage;
	public float MeleeAxeDamage;
	public float MeleeHammerDamage;
	public float MeleePorcuDamage;

	public float rangeNormalTimer;
	public float rangeLaserTimer;
	public float rangeScatterTimer;
	public float rangeWaveTimer;

	/// <summary>
	/// Base 100 plus a fixed bonus for each completed health skill. With all six complete it is
	/// 100+100+50+100+100+75+75 = 600.
	/// </summary>
	public float MaxHealth{
		get {
			float maxHealth = 100;

			maxHealth += UnlockableSkill.allUnlockableSkills ["axePlusHealth1"].IsComplete ? 100 : 0;
			maxHealth += UnlockableSkill.allUnlockableSkills ["axePlusHealth2"].IsComplete ? 50 : 0;

			maxHealth += UnlockableSkill.allUnlockableSkills ["hammerPlusHealth01"].IsComplete ? 100 : 0;
			maxHealth += UnlockableSkill.allUnlockableSkills ["hammerPlusHealth02"].IsComplete ? 100 : 0;

			maxHealth += UnlockableSkill.allUnlockableSkills ["porcuspikePlusHealth01"].IsComplete ? 75 : 0;
			maxHealth += UnlockableSkill.allUnlockableSkills ["porcuspikePlusHealth02"].IsComplete ? 75 : 0;

			return maxHealth;
		}
	}
	/// <summary>
	/// Base 100 plus energy skill bonuses. With all five complete it is 100+100+25+75+50+150 = 500.
	/// </summary>
	public float MaxEnergy{
		get {
			float maxEnergy = 100;

			maxEnergy += UnlockableSkill.allUnlockableSkills ["scatterBombPlusEnergy01"].IsComplete ? 100 : 0;
			maxEnergy += UnlockableSkill.allUnlockableSkills ["scatterBombPlusEnergy02"].IsComplete ? 25 : 0;

			maxEnergy += UnlockableSkill.allUnlockableSkills ["slimeBeamPlusEnergy01"].IsComplete ? 75 : 0;
			maxEnergy += UnlockableSkill.allUnlockableSkills ["slimeBeamPlusEnergy02"].IsComplete ? 50 : 0;

			maxEnergy += UnlockableSkill.allUnlockableSkills ["slimeWavePlusEnergy01"].IsComplete ? 150 : 0;

			return maxEnergy;
		}
	}

	public bool laserUpgrade;
	/// <summary>
	/// Reads true when the field is set or slimeBeamBoost is complete. Setting it false does not
	/// turn it off once that skill is complete.
	/// </summary>
	public bool LaserUpgrade{
		get {
			return this.laserUpgrade || UnlockableSkill.allUnlockableSkills["slimeBeamBoost"].IsComplete;
		}
		set {
			this.laserUpgrade = value;

		}
	}
	public int numberOfMissiles;
	/// <summary>
	/// Set by ButtonSwitchPressed and cleared by the next StateUpdate pass that runs while no
	/// dialog is open.
	/// </summary>
	bool switchButton;
	GameObject switchMeleeInstance;
	GameObject switchRangeInstance;
	public PlayerAttackState attackstate;
	public PlayerStates pstate;
	public enum PlayerStates{IDLE,WALKING,JUMPING,FALLING,DUCKING,DAMAGED,HACKANDSLASH,FIREGROUNDED,FIRENOTGROUNDED,CLIMBING,DESCENDING,GOINGTHROUGH,TRANSFORMING,SPECIALCOMBO,SPECIALSKILL,TRANSITIONING,DONETRANSITIONING,KARTING}
	public EnergyEye energyEye;
	public EnergyEye previousEnergyEye;
	public WeaponEye weaponEye; 
	public WeaponEye previousWeaponEye;
	public enum WeaponEye{NORMAL,AXE,HAMMER,PORCUSPIKE}
	public enum EnergyEye{NORMAL,LASER,SCATTER,WAVE}
	public enum PlayerAttackState{
		RANGE,MELEE
	}

	GulgorChange change;
	public bool meleeEye;
	public bool rangeEye;
	public bool deathByWater;
	/// <summary>
	/// One countdown shared by the melee and range switch effects; it is reset to 0.5 seconds each
	/// time an effect starts or ends.
	/// </summary>
	float switchTimer = 0.5f;

	public int currentMapNumber;

	public bool boostCurrentSpeed;
	/// <summary>
	/// How long one boost lasts. Start copies it into boostSpeedTimerHolder so the countdown can be
	/// restored after each boost.
	/// </summary>
	public float boostSpeedTimer;
	/// <summary>
	/// The speed used in place of moveSpeed while a boost runs.
	/// </summary>
	public float moveSpeedModifier;
	/// <summary>
	/// The moveSpeed value as it was in Start; it is restored when a boost ends, so changes made to
	/// moveSpeed during a boost are lost.
	/// </summary>
	float moveSpeedHolder;
	float boostSpeedTimerHolder;
	public GameObject gulgorShadow;

	/// <summary>
	/// One consumable item kind, with flat and fractional health/energy effects, a speed boost
	/// flag, extra lives and the count held.
	/// </summary>
	[System.Serializable]
	public class StockedPowerUp
	{
		public string name;
		public float healthEffectFixed;
		public float energyEffectFixed;
		public float healthEffectPercent;
		public float energyEffectPercent;
		public bool boostSpeed;
		public int addLives;
		public int stock;
	}
	/// <summary>
	/// Keyed by the same string as each entry's name. Every stock starts at 0 and Start replaces it
	/// from purchases, pickups or fixed values.
	/// </summary>
	public Dictionary<string,StockedPowerUp> stockedPowerUps = new Dictionary<string,StockedPowerUp>(){
		{
			"condom",new StockedPowerUp()
			{
				name = "condom",healthEffectFixed = 0,energyEffectFixed = 50,boostSpeed = false,addLives = 0,stock = 0
				,healthEffectPercent = 0, energyEffectPercent = 0.7f
			}
		},
		{
			"tampon",new StockedPowerUp()
			{
				name = "tampon",healthEffectFixed = 50,energyEffectFixed = 0,boostSpeed = false,addLives = 0,stock = 0
				,healthEffectPercent = 0.7f, energyEffectPercent = 0
			}  
		},
		{
			"bones",new StockedPowerUp()
			{
				name = "bones",healthEffectFixed = 0,energyEffectFixed = 0,boostSpeed = false,addLives = 1,stock = 0
				, healthEffectPercent = 0, energyEffectPercent = 0
			}
		},
		{
			"nappy",new StockedPowerUp()
			{
				name = "nappy",healthEffectFixed = 25,energyEffectFixed = 5,boostSpeed = false,addLives = 0,stock = 0
				, healthEffectPercent = 0.2f, energyEffectPercent = 0.07f
			}
		},
		{
			"poo",new StockedPowerUp()
			{
				name = "poo",healthEffectFixed = 5,energyEffectFixed = 5,boostSpeed = true,addLives = 0,stock = 0
				, healthEffectPercent = 0.05f, energyEffectPercent = 0.05f
			}
		},
		{
			"clothes",new StockedPowerUp()
			{
				name = "clothes",healthEffectFixed = 13,boostSpeed = false,energyEffectFixed = 5,addLives = 0,stock = 0
				, healthEffectPercent = 0.1f, energyEffectPercent = 0.05f
			}	
		},
		{
			"rubbish",new StockedPowerUp()
			{
				name = "rubbish",healthEffectFixed = 25,boostSpeed = false,energyEffectFixed = 24,addLives = 0,stock = 0
				, healthEffectPercent = 0.05f, energyEffectPercent = 0.1f
			}
		},
		{
			"cigarette",new StockedPowerUp()
			{
				name = "cigarette",healthEffectFixed = 0,boostSpeed = false,energyEffectFixed = 9,addLives = 0,stock = 0
				, healthEffectPercent = 0, energyEffectPercent = 0.2f
			}
		}
	};

	LevelHandler level;
	bool autoSaveDone;

	/// <summary>
	/// Runs before Start, so the handler references are in place when Start reads saved data. Each
	/// is left null when no object with its tag is in the scene.
	/// </summary>
	void Awake() {
		if (GameObject.FindGameObjectWithTag ("GameDataHandler") != null) {
			gameData = GameObject.FindGameObjectWithTag ("GameDataHandler").GetComponent<GameData> ();
			gameDataHandler = gameData.GetComponent<GameDataHandler> ();
		}
		if (GameObject.FindGameObjectWithTag ("levelHandler") != null) {
			level = GameObject.FindGameObjectWithTag ("levelHandler").GetComponent<LevelHandler> ();
		}
		if (GameObject.FindGameObjectWithTag ("UserDataHandler") != null) {
			userDataHandler = GameObject.FindGameObjectWithTag ("UserDataHandler").GetComponent<UserDataHandler> ();
		}
		change = GetComponent<GulgorChange> ();
	}

	UserDataHandler userDataHandler;
	bool axeAvailable;
	bool hammerAvailable;
	bool porcuspikeAvailable;
	bool laserAvailable;
	bool waveAvailable;
	bool scatterAvailable;
	bool axeComplete;
	bool hammerComplete;
	bool porcuspikeComplete;
	bool laserComplete;
	bool waveComplete;
	bool scatterComplete;

	// Use this for initialization
	void Start () {
		// Saved-game branch: restore stats, then position, then item stock and skill points, then
		// allocated skill points.
		if (GameObject.FindGameObjectWithTag ("GameDataHandler") != null) {

			health = gameData.data.player_health;
			healthRegen = gameData.data.player_healthRegen;
			energy = gameData.data.player_energy;
			energyRegen = gameData.data.player_energyRegen;

			lives = gameData.data.player_numberOfLives;

			// On a different map from the one saved, the player starts at child 5 of the stage
			// limit for the saved level. On the same map the saved x/y are used only when both are
			// non-zero; otherwise the scene position stays.
			if (gameDataHandler.currentMapNumber != gameData.data.currentMapNumber) {
				startingPosition = level.stageLimits [gameData.data.player_currentLevel].transform.GetChild (5).transform;
				Vector3 startPos = new Vector3 (startingPosition.position.x,startingPosition.position.y,0);
				transform.position = new Vector3 (startPos.x, startPos.y, 0);
			} else if (gameDataHandler.currentMapNumber == gameData.data.currentMapNumber && !gameData.data.player_xPos.Equals(0) && !gameData.data.player_yPos.Equals(0)) {
				this.transform.position = new Vector3 (gameData.data.player_xPos, gameData.data.player_yPos,0);
			}

			// Purchased counts (loadInResource) take precedence over saved pickups. Either way the
			// acquired and remaining skill points both start at the full total, and allocated
			// points are then taken off below.
			if (gameData.loadInResource) {
				stockedPowerUps ["condom"].stock = userDataHandler.bought_condom;
				stockedPowerUps ["tampon"].stock = userDataHandler.bought_tampon;
				stockedPowerUps ["bones"].stock = userDataHandler.bought_bones;
				stockedPowerUps ["nappy"].stock = userDataHandler.bought_nappy;
				stockedPowerUps ["poo"].stock = userDataHandler.bought_poo;
				stockedPowerUps ["clothes"].stock = userDataHandler.bought_clothes;
				stockedPowerUps ["rubbish"].stock = userDataHandler.bought_trash;
				stockedPowerUps ["cigarette"].stock = userDataHandler.bought_cig;
				UnlockableSkill.totalAquiredPoints = userDataHandler.bought_slime;
				UnlockableSkill.RemainingAquiredPoints = userDataHandler.bought_slime;
			} else {
				stockedPowerUps ["condom"].stock = gameData.data.pickup_condom;
				stockedPowerUps ["tampon"].stock = gameData.data.pickup_tampon;
				stockedPowerUps ["bones"].stock = gameData.data.pickup_bones;
				stockedPowerUps ["nappy"].stock = gameData.data.pickup_nappy;
				stockedPowerUps ["poo"].stock = gameData.data.pickup_poo;
				stockedPowerUps ["clothes"].stock = gameData.data.pickup_clothes;
				stockedPowerUps ["rubbish"].stock = gameData.data.pickup_rubbish;
				stockedPowerUps ["cigarette"].stock = gameData.data.pickup_cigarette;
				UnlockableSkill.totalAquiredPoints = gameData.data.totalAquiredPoints == 0 ? 0 : gameData.data.totalAquiredPoints;
				UnlockableSkill.RemainingAquiredPoints = gameData.data.totalAquiredPoints == 0 ? 0 : gameData.data.totalAquiredPoints;
			}

			// Called after the stocks are set so the inventory UI shows the loaded counts.
			GameObject.Find("InventoryHandler").GetComponent<ConsumableItemButtonBehavior>().ReloadPowerUpUI();
				
			if (gameData.data.unlockableSkillAllocationKeys!=null) {
				List<string> removeKeys = new List<string> ();

				// Skips keys containing joint, pipe or valve. For the rest, the saved value is
				// mapped linearly from -40..58 onto 0..requiredPoints, so a saved 9 gives
				// (9+40)/98 = 0.5, which is half the skill's required points, and that many points
				// are taken from the remaining pool.
				for (int ii = 0; ii < gameData.data.unlockableSkillAllocationKeys.Length; ii++) {
					string tempAllocationKey = gameData.data.unlockableSkillAllocationKeys [ii];
					GameObject tempChildSP = GameObject.Find (tempAllocationKey);
					if (!tempAllocationKey.Contains ("joint") && !tempAllocationKey.Contains ("pipe") && !tempAllocationKey.Contains("valve")){ 
							try{
								float tempAllocatedPoints = (gameData.data.unlockableSkillAllocationValues [ii] - (-40)) / (58 - (-40)) * UnlockableSkill.allUnlockableSkills [tempAllocationKey].requiredPoints;
								UnlockableSkill.allUnlockableSkills [tempAllocationKey].CurrentPoints = tempAllocatedPoints;
								UnlockableSkill.RemainingAquiredPoints -= tempAllocatedPoints;
							}catch{
								removeKeys.Add(tempAllocationKey);
							}
					}
				}
			}
			// Writes the position just chosen straight back, so a save made before the first
			// StateUpdate pass holds the spawn point.
			gameData.data.player_xPos = this.transform.position.x;
			gameData.data.player_yPos = this.transform.position.y;

		}  else {
			Debug.Log ("in here");
			// Without a game data object the player starts with fixed stats, one of each item and
			// 450 skill points.
			health = 100f;
			healthRegen = 0f;
			energy = 100f;
			energyRegen = 100f;
			lives = 88;
			stockedPowerUps ["condom"].stock = 1;
			stockedPowerUps ["tampon"].stock = 1;
			stockedPowerUps ["bones"].stock = 1;
			stockedPowerUps ["nappy"].stock = 1;
			stockedPowerUps ["poo"].stock = 1;
			stockedPowerUps ["clothes"].stock = 1;
			stockedPowerUps ["rubbish"].stock = 1;
			stockedPowerUps ["cigarette"].stock = 1;
			UnlockableSkill.totalAquiredPoints = 450;
			UnlockableSkill.RemainingAquiredPoints = 450;
		}
			// These holders must be captured before any boost starts, because StateUpdate restores
			// from them.
			boostSpeedTimerHolder = boostSpeedTimer;
			moveSpeedHolder = moveSpeed;
			pstate = PlayerStates.IDLE;
			attackstate = PlayerAttackState.MELEE;
			StartCoroutine (StateUpdate ());
			// The autosave runs once per component, and is skipped when there is no data handler
			// or when the data's saveFromLab flag is set.
			if (!autoSaveDone) {
				autoSaveDone = true;
				if (gameDataHandler != null && !gameData.data.saveFromLab) {
					gameDataHandler.AutoSave ();
				}
			}

		
	}

	/// <summary>
	/// Runs once per frame (yield return null) for as long as Health is above zero. If the loaded
	/// health is already zero or below, the loop body never runs and the death handling below runs
	/// at once.
	/// </summary>
	public IEnumerator StateUpdate()
	{
		while(Health > 0)
		{
			numberOfLives.text = lives.ToString();

			// Copies the live state into the shared game data every frame, so whatever saves it
			// next sees the current values.
			if(GameObject.FindGameObjectWithTag("GameDataHandler")!= null){
				gameData.data.player_health = health;
				gameData.data.player_healthRegen = healthRegen;
				gameData.data.player_energy = energy;
				gameData.data.player_energyRegen = energyRegen;
				gameData.data.player_numberOfLives = lives;


				gameData.data.player_xPos = this.transform.position.x;
				gameData.data.player_yPos = this.transform.position.y;

				gameData.data.pickup_condom = stockedPowerUps["condom"].stock;
				gameData.data.pickup_tampon = stockedPowerUps["tampon"].stock;
				gameData.data.pickup_nappy = stockedPowerUps["nappy"].stock;
				gameData.data.pickup_bones = stockedPowerUps["bones"].stock;
				gameData.data.pickup_poo = stockedPowerUps["poo"].stock;
				gameData.data.pickup_clothes = stockedPowerUps["clothes"].stock;
				gameData.data.pickup_rubbish = stockedPowerUps["rubbish"].stock;
				gameData.data.pickup_cigarette = stockedPowerUps["cigarette"].stock;
				gameData.data.totalAquiredPoints = UnlockableSkill.totalAquiredPoints;
			}
			// While a dialog is open, switch handling and effect tracking are skipped. A queued
			// switch press waits until the dialog closes.
			if (!dialogAreOn) {
				if (switchButton) {
					switchButton = false;
					
					// Each press toggles between melee and range, clears the GulgorChange button
					// selection, and starts the matching effect unless that side's effect is
					// already showing. Starting one side's effect clears the other side's flag, so
					// its effect is returned to the pool later in the same pass.
					if (attackstate == PlayerAttackState.RANGE) {
						change.btSelect = GulgorChange.ButtonSelected.NONE;
						attackstate = PlayerAttackState.MELEE;
						if (!meleeEye && !rangeEye) {
						meleeEye = true;
						switchTimer = 0.5f;						
						switchMeleeInstance = switchEffect.AquireFromPool();			
						} else if (!meleeEye && rangeEye) {
							rangeEye = false;
							meleeEye = true;
							switchTimer = 0.5f;
							switchMeleeInstance = switchEffect.AquireFromPool();	
						}
						
						
					} else if (attackstate == PlayerAttackState.MELEE) {
						change.btSelect = GulgorChange.ButtonSelected.NONE;
						attackstate = PlayerAttackState.RANGE;
						
						if (!rangeEye && !meleeEye) {
							rangeEye = true;
							switchTimer = 0.5f;		
							switchRangeInstance = switchEffect.AquireFromPool();
						} else if (!rangeEye && meleeEye) {
							meleeEye = false;
							rangeEye = true;
							switchTimer = 0.5f;		
							switchRangeInstance = switchEffect.AquireFromPool();
						}
					}
				}
				
				// The effect follows the player's matching switch position for up to 0.5 seconds.
				// Ducking ends it early, and the next pass returns it to the pool.
				if (meleeEye) {
					if (switchTimer>0 && pstate!=PlayerStates.DUCKING) {
						switchTimer -= Time.deltaTime;
						switchMeleeInstance.transform.position = switchPositions [0].position;
						switchMeleeInstance.transform.localRotation = transform.localRotation;
					} else if (switchTimer<=0 || pstate == PlayerStates.DUCKING) {
						switchTimer = 0.5f;
						meleeEye = false;
					}
				} else if (!meleeEye && switchMeleeInstance != null) {
					// Return to the pool before clearing the reference, or the instance would stay
					// out of the pool.
					switchMeleeInstance.GetComponent<PooledClone>().ReturnToPool();
					switchMeleeInstance.SetActive (false);
					switchMeleeInstance = null;
				}
				
				
				if (rangeEye) {
					if (switchTimer > 0 && pstate!=PlayerStates.DUCKING) {
						switchTimer -= Time.deltaTime;
						switchRangeInstance.transform.position = switchPositions [1].position;
						switchRangeInstance.transform.localRotation = transform.localRotation;
					} else if (switchTimer <= 0 || pstate == PlayerStates.DUCKING) {
						switchTimer = 0.5f;
						rangeEye = false;
					}
				} else if (!rangeEye && switchRangeInstance != null) {
					switchRangeInstance.GetComponent<PooledClone>().ReturnToPool();
					switchRangeInstance.SetActive (false);
					switchRangeInstance = null;
				}
			}

				// Each of the three lines adds 0.1% of MaxHealth per second, or 0.2% when its
				// skill is complete. With MaxHealth 100 and none complete that is 0.3 health per
				// second. The Health setter stops it at the cap.
				Health += UnlockableSkill.allUnlockableSkills["porcuspikeHealthRegen"].IsComplete ? 	(Time.deltaTime*0.002f*MaxHealth) : Time.deltaTime*0.001f*MaxHealth;
				Health += UnlockableSkill.allUnlockableSkills["axeHealthRegen"].IsComplete ? 			(Time.deltaTime*0.002f*MaxHealth) : Time.deltaTime*0.001f*MaxHealth;
				Health += UnlockableSkill.allUnlockableSkills["hammerHealthRegen"].IsComplete ? 		(Time.deltaTime*0.002f*MaxHealth) : Time.deltaTime*0.001f*MaxHealth;
					
				// Energy regenerates in the same way, with three skills each giving 0.1% or 0.2%
				// of MaxEnergy per second.
				Energy += UnlockableSkill.allUnlockableSkills["scatterBombEnergyRegen"].IsComplete ? 	(Time.deltaTime*0.002f*MaxEnergy) : Time.deltaTime*0.001f*MaxEnergy;
				Energy += UnlockableSkill.allUnlockableSkills["slimeWaveEnergyRegen"].IsComplete ? 		(Time.deltaTime*0.002f*MaxEnergy) : Time.deltaTime*0.001f*MaxEnergy;
				Energy += UnlockableSkill.allUnlockableSkills["slimeBeamEnergyRegen"].IsComplete ? 		(Time.deltaTime*0.002f*MaxEnergy) : Time.deltaTime*0.001f*MaxEnergy;

			// While TRANSITIONING, the boost countdown pauses and the shadow is hidden. Otherwise
			// a boost uses moveSpeedModifier until the timer runs out, then restores the saved
			// speed and timer and clears the flag.
			if (pstate != PlayerStates.TRANSITIONING) {
				if (boostCurrentSpeed) {
					gulgorShadow.SetActive (true);
					if (boostSpeedTimer > 0) {
						moveSpeed = moveSpeedModifier;
						boostSpeedTimer -= Time.deltaTime;
					} else {
						moveSpeed = moveSpeedHolder;
						boostSpeedTimer = boostSpeedTimerHolder;
						boostCurrentSpeed = false;
					}
				} else {
					gulgorShadow.SetActive (false);
				}
			} else {
				gulgorShadow.SetActive (false);
			}



			// The first skill of each weapon counts as that weapon being available, for the
			// achievement checks below.
			axeAvailable = UnlockableSkill.allUnlockableSkills["axeChop1"].IsComplete ? true : false;
			hammerAvailable = UnlockableSkill.allUnlockableSkills["hammerPound1"].IsComplete ? true : false;
			porcuspikeAvailable = UnlockableSkill.allUnlockableSkills["porcuspikeDefense"].IsComplete ? true : false;
			laserAvailable = UnlockableSkill.allUnlockableSkills["slimeBeam"].IsComplete ? true : false;
			waveAvailable = UnlockableSkill.allUnlockableSkills["slimeWave"].IsComplete ? true : false;
			scatterAvailable = UnlockableSkill.allUnlockableSkills["scatterBomb"].IsComplete ? true : false;

			// All achievement progress is sent only for an authenticated local user. It is
			// reported on every frame that its conditions hold.
			if (Social.localUser.authenticated) {

				if (axeAvailable && hammerAvailable && porcuspikeAvailable && laserAvailable && waveAvailable && scatterAvailable){
					Social.ReportProgress("ACHIEVEMENT_ID_ALL_SKILLS",100, (bool success) => {});
				}
	
				if (axeAvailable && hammerAvailable && porcuspikeAvailable) {
					Social.ReportProgress ("ACHIEVEMENT_ID_ALL_MELEE", 100, (bool success) => {});
				}
					
				if (laserAvailable && waveAvailable && scatterAvailable) {
					Social.ReportProgress ("ACHIEVEMENT_ID_ALL_RANGE", 100, (bool success) => {});
				}

				AxeCompletion();
				HammerCompletion();
				PorcuspikeCompletion();
				LaserCompletion();
				WaveCompletion();
				ScatterCompletion();

			}
			yield return null;
		}
		// Reached only after Health drops to zero or below. Reaching zero ends the loop, counts a
		// death and reports the first-death achievement when there is game data, and takes one life.
		if(Health <= 0){
			if(gameData != null){
				gameData.data.player_numberOfDeath++;
				if(gameData.data.player_numberOfDeath.Equals(1) && Social.localUser.authenticated){
					Social.ReportProgress("ACHIEVEMENT_ID_FIRST_DEATH", 100, (bool success) => {});
				}
			}
			// One life is taken for each time the health loop ends.
			lives--;
			StopCoroutine(StateUpdate());
		}
	}

	/// <summary>
	/// Reports the axe achievement once all three of its upgrade skills are complete.
	/// </summary>
	void AxeCompletion(){
		if (UnlockableSkill.allUnlockableSkills ["axeGuilottineFinisher"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills ["axeShredderPlusForwardMomentum"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills ["axePlusShredderDamageOvertime"].IsComplete) {
			
			Social.ReportProgress ("ACHIEVEMENT_ID_AXE_COMPLETE", 100, (bool success) => {});
			Debug.Log ("axe complete");
		}
	}
	/// <summary>
	/// Needs the fourth pound level plus the stun and KO chance skills.
	/// </summary>
	void HammerCompletion(){
		if (UnlockableSkill.allUnlockableSkills["hammerPound4"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["hammerPlusStun"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["hammerKOChance"].IsComplete) {

			Social.ReportProgress ("ACHIEVEMENT_ID_HAMMER_COMPLETE", 100, (bool success) => {});
			Debug.Log ("hammer complete");
		}	
	}
	/// <summary>
	/// Needs the second health bonus and the health regeneration skill.
	/// </summary>
	void PorcuspikeCompletion(){
		if (UnlockableSkill.allUnlockableSkills["porcuspikePlusHealth02"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["porcuspikeHealthRegen"].IsComplete) {
			
			Social.ReportProgress ("ACHIEVEMENT_ID_PORCUSPIKE_COMPLETE", 100, (bool success) => {});
			Debug.Log ("porcuspike complete");	
		}	
	}
	/// <summary>
	/// Needs the damage, boost and rapid fire beam skills.
	/// </summary>
	void LaserCompletion(){
		if (UnlockableSkill.allUnlockableSkills["slimeBeamPlusDamage"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["slimeBeamBoost"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["slimeBeamRapidFire"].IsComplete) {
			
			Social.ReportProgress ("ACHIEVEMENT_ID_LASER_COMPLETE", 100, (bool success) => {});
			Debug.Log ("laser complete");	
		}	
	}
	/// <summary>
	/// Needs the damage, height and distance wave skills.
	/// </summary>
	void WaveCompletion(){
		if (UnlockableSkill.allUnlockableSkills["slimeWavePlusDamage"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["slimeWavePlusHeight"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["slimeWavePlusDistance"].IsComplete) {
			
			Social.ReportProgress ("ACHIEVEMENT_ID_WAVE_COMPLETE", 100, (bool success) => {});
			Debug.Log ("wave complete");	
		}	
	}
	/// <summary>
	/// Needs the base scatter bomb skill and its second energy bonus.
	/// </summary>
	void ScatterCompletion(){
		if (UnlockableSkill.allUnlockableSkills["scatterBomb"].IsComplete &&
		   UnlockableSkill.allUnlockableSkills["scatterBombPlusEnergy02"].IsComplete) {
			
			Social.ReportProgress ("ACHIEVEMENT_ID_SCATTER_COMPLETE", 100, (bool success) => {});
			Debug.Log ("scatter complete");	
		}	
	}

	/// <summary>
	/// Only queues the switch; StateUpdate carries it out on its next pass while no dialog is open.
	/// </summary>
	public void ButtonSwitchPressed()
	{
		
		switchButton = true;
	}
}
