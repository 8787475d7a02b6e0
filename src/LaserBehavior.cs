using UnityEngine;
/// <summary>
/// Pooled beam that grows along X from the player each frame until it reaches length, a wall, the
/// player's face or a deflecting foe, then fades and returns to the pool once the player's
/// laserDone flag is set.
/// </summary>
public class LaserBehavior : MonoBehaviour {
	/*
	 this is the game object that will be instantiated
	 everytime the laser hits an enemy
	 */
	public GameObject hitLaser;
	public GameObject wallHit;
	public GameObject inventoryCanvas;
	/*
	 private variables are:
	 my sprite renderer
	 other scripts
	 and some variables for calculations
	 */
	GameObject inventoryPanel;
	SpriteRenderer spriteRenderer;
	Player player;
	Vector3 initialScale;
	PooledClone clone;
	PlayerMovement pMovement;
	float smallWidth = 0.2f;
	float bigWidth = 1f;
	float assignedWidth;
	bool upgradeAvailable;
	/*
	 public variables accessable to any script
	 are:
	 booleans, which denote states of the bullet made for necessary checks
	 speed, making the bullet's scale grows over time
	 length, the max X scale of the bullet
	 deactivationTimer to reset this bullet and return it to the queue
	 of pooled objects
	*/
	public bool start, ended, returningToPool, directionRight;
	public float speed, length, deactivationTimer;
	//the damage inflicted to objects affected by this bullet
	public float damage, damageUpgrade;
	//tag of hit upgrade to damage
	public string damageUpgradeTag;
	//the extra length of the line used to detect walls
	public float hitLength;
	public bool hitWall, hitFace, hitDeflected;
	public bool display;
	bool positionAssigned;
	//is private
	float deactivationHolder;
	BoxCollider2D boxCol;
	//layer constraint mask for raycasting
	public LayerMask layerToBeHit;
	PlayerFace pFace;
	CircleCollider2D circleCol;
	float explosionTimer, hitEffectScale;
	bool playMusic;
	Color transparent, opaque;
	AudioSource audioSource;
	public Vector3 originPos;
	public Vector3 endPos;
	bool disappearEffect, instantiateWallHitEffect;
	bool itsMoving;
	GameObject objectBullet;
	bool hitBossLaser;
	/*
	 Called before Start() method
	 
	 find and assign initial variable values
	 of the other scripts
	 */
	void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Awake looks up the player by its exact scene name and fixed child indices, so renaming
		// the object or reordering its children breaks every laser.
		player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
		pFace=player.transform.GetChild(1).GetComponent<PlayerFace>();
		pMovement=player.GetComponent<PlayerMovement>();
		clone = GetComponent<PooledClone>();
		boxCol=GetComponent<BoxCollider2D>();
		circleCol=pFace.GetComponent<CircleCollider2D>();
		audioSource=GetComponent<AudioSource>();
		inventoryCanvas=GameObject.Find("Canvas_Inventory");
		inventoryPanel=inventoryCanvas.transform.GetChild(0).gameObject;
	}
	// Use this for initialization
	void Start () {
		/*
		 assign variable initial values
		 */
		deactivationHolder = deactivationTimer;
		transparent=new Color(1f,1f,1f,0f);
		opaque=new Color(1f,1f,1f,1f);
		bossHitTimeHolder=laserBossHitTime;
	}
	/*
	 Update is called on run-time once per frame
	 */
    public float laserBossHitTime;
    float bossHitTimeHolder;
	void Update () {
		//is the object being returned to the queue?
		returningToPool=pMovement.laserDone;
		//declare if a stronger upgraded laser is available
		upgradeAvailable=player.LaserUpgrade;
		// The face flag is copied from PlayerFace every frame, so a face hit ends only when that
		// script clears it.
		hitFace=pFace.hitFace;
		//if it is, do the following:
		if (upgradeAvailable) {
			//make this bullet's Y width bigger
			assignedWidth = bigWidth;
			// Width is reapplied every frame so taking or losing the upgrade changes a live beam's
			// thickness at once.
			transform.localScale = new Vector3(transform.localScale.x,
			assignedWidth, transform.localScale.z);
		} else {
			//make this bullet's Y width smaller if not
			assignedWidth = smallWidth;
			transform.localScale = new Vector3(transform.localScale.x,
			assignedWidth, transform.localScale.z);
		}
		//first check if the bullet's position is already assigned
		if (!positionAssigned) {
			//toggle it to true (meaning assigned)
			positionAssigned = true;
			//check if the bullet's direction is right
			if (directionRight) {
				//set it's scale to positive
				transform.localScale=new Vector3(1,assignedWidth,1);
				//sets the initial scale of the object when it was initialized
				initialScale = transform.localScale;
			} else {
				//set it's scale to negative
				transform.localScale=new Vector3(-1,assignedWidth,1);
				//sets the initial scale of the object when it was initialized
				initialScale = transform.localScale;
			}
		}
		//is it facing the right direction?
		if (directionRight && !returningToPool) {
			// Once a wall is hit the cast collapses to a zero-length line at the origin, so
			// hitWall stays set until a non-wall collider is found there or the pool reset clears
			// it.
			if (!hitWall) {
				//source point
				originPos=new Vector3(boxCol.bounds.min.x,
				transform.position.y,1);
				//line length to target
				endPos=new Vector3(boxCol.bounds.max.x+hitLength,transform.position.y,1);
				//draw the line being cast
				Debug.DrawLine(originPos,endPos,Color.magenta);
			} else {
				originPos=Vector3.zero;
				endPos=Vector3.zero;
			}
			//cast the line
			RaycastHit2D hit=Physics2D.Linecast(originPos,endPos,layerToBeHit);
			//is there any target hit?
			if (hit.collider!=null) {
				//if the tag of the object that's hit is a wall, then it discounts
				if (hit.collider.tag=="wall") {
					hitWall=true;
				} else {
					hitWall=false;
				}
			}
		} else if (!directionRight && !returningToPool) {//or left?
			// Unlike the right-hand branch, a wall hit here leaves the last cast endpoints in
			// place, so the same segment is cast again each frame.
			if (!hitWall) {
				//source point
				originPos=new Vector3(boxCol.bounds.max.x,transform.position.y,1);
				//line length to target
				endPos=new Vector3(boxCol.bounds.min.x-hitLength,transform.position.y,1);
				//draw the line being cast
				Debug.DrawLine(originPos,endPos,Color.magenta);
			}
			//cast the line
			RaycastHit2D hit=Physics2D.Linecast(originPos,endPos,layerToBeHit);
			//is there any target hit?
			if (hit.collider!=null) {
				//if the tag of the object that's hit is a wall, then it discounts
				if (hit.collider.tag=="wall") {
					hitWall=true;
				} else {
					hitWall=false;
				}
			}
		}
		//is it not a wall, is the bullet not hitting the face, is it not deflected
		//and has it been toggled to start?
		if (!hitWall && !pFace.hitFace && !hitDeflected && start) {
			//is the music not playing?
			if (!playMusic) {
				//toggle to true
				playMusic=true;
				//if true, play the music
				audioSource.Play();
			}
			/*
			 if the current absolute scale is still less (or lesser)
			 than what is expected and it's not  a wall, it will continue to
			 increase the X scale (or the length of the laser)
			 */
			if (Mathf.Abs(transform.localScale.x) <= length && (!hitWall)) {
				//toggle the bullet based on its direction
				if (directionRight) {
					// A right beam has positive X scale and a left beam negative, so growing means
					// adding speed on the right and subtracting it on the left; both raise the
					// absolute length by speed per frame.
					transform.localScale+=new Vector3(speed,0,0);
				} else {
					transform.localScale-=new Vector3(speed,0,0);
				}
			} else if (Mathf.Abs(transform.localScale.x) >= length && !hitWall) {//stop growing otherwise
				// The <= check lets the beam overshoot length by up to one speed step before this
				// branch stops it, e.g. length 10 and speed 3 end at 12.
				start=false;
				ended=true;
			}
		}
		//check if hit wall while not hitting the face and not deflected
		if ((hitWall && !hitFace && !hitDeflected)) {
			//is the laser not returning to the pool?
			if (!returningToPool) {
				//variation to the position based on the size of the bullet
				if (assignedWidth==smallWidth) {
					// Exact float compares are fine here because assignedWidth is only ever set
					// from these two fields; hitEffectScale then scales the hit effect to the beam's
					// thickness.
					hitEffectScale=0.5f;
				} else if (assignedWidth==bigWidth) {
					hitEffectScale=1;
				}
				//is there still time left before the hit particle is shooted?
				if (explosionTimer>0) {
					//compute time to reach zero
					explosionTimer-=Time.deltaTime;
				} else {
					//reset the explosion timer
					explosionTimer=0.5f;
					/*
					 if no hit particle has been created yet,
					 toggle it true and create it at the end of the laser
					 */
					if (directionRight && !instantiateWallHitEffect) {
						// instantiateWallHitEffect is reset only when the beam returns to the
						// pool, so each shot spawns at most one wall, face or deflect effect
						// however long the contact lasts.
						instantiateWallHitEffect=true;
						/*
					generate the explosion based on current laser bullet height, length,
					and direction
					 */
						InitiateHitEffect(new Vector3(boxCol.bounds.max.x-0.3f,transform.position.y,1)
						,hitEffectScale,hitEffectScale,true);
					}else if (!directionRight && !instantiateWallHitEffect) {
						instantiateWallHitEffect=true;
						InitiateHitEffect(new Vector3(boxCol.bounds.min.x+0.3f,transform.position.y,1)
						,hitEffectScale,hitEffectScale,true);
					}
				}
			}
			//toggle this boolean variable based on expected parameters
			start = false;
			// Clearing start freezes growth at the wall without marking the shot as naturally
			// ended.
			ended = false;
		} else if (hitFace && !hitDeflected) {//if its hitting the face
			//toggle off hit wall, deflected, bullet start booleans
			hitWall=false;
			hitDeflected=false;
			start=false;
			ended=false;
			//if the laser is not returning to the pool
			if (!returningToPool) {
				//variation to the position based on the size of the bullet
				if (assignedWidth==smallWidth) {
					hitEffectScale=0.5f;
				} else if (assignedWidth==bigWidth) {
					hitEffectScale=1;
				}
				//is there still time left before the hit particle is shooted?
				if (explosionTimer>0) {
					//compute time to reach zero
					explosionTimer-=Time.deltaTime;
				} else {
					//reset the explosion timer
					explosionTimer=0.5f;
					/*
					 if no hit particle has been created yet,
					 toggle it true and create it at the edge of the face
					 */
					if (directionRight && !instantiateWallHitEffect) {
						instantiateWallHitEffect=true;
						/*
					generate the explosion based on current laser bullet height, length,
					and direction
					 */
						InitiateHitEffect(new Vector3(circleCol.bounds.max.x,transform.position.y,1)
						,hitEffectScale,hitEffectScale,true);
					}else if (!directionRight && !instantiateWallHitEffect) {
						instantiateWallHitEffect=true;
						InitiateHitEffect(new Vector3(circleCol.bounds.min.x,transform.position.y,1)
						,hitEffectScale,hitEffectScale,true);
					}
				}
			}
			//hide the laser
			spriteRenderer.color = transparent;
		} else if (hitDeflected) {//else if it is hit and deflected
			//toggle off hit wall and deflected
			hitWall=false;
			// Clearing hitDeflected here means this branch runs only on frames where
			// OnTriggerStay2D set it again, so it repeats while contact lasts.
			hitDeflected=false;
			//if the laser is not ready to return to the pool
			if (!returningToPool) {
				//variation to the position based on the size of the bullet
				if (assignedWidth==smallWidth) {
					hitEffectScale=0.5f;
				} else if (assignedWidth==bigWidth) {
					hitEffectScale=1;
				}
				//is there still time left before the hit particle is shooted?
				if (explosionTimer>0) {
					//compute time to reach zero
					explosionTimer-=Time.deltaTime;
				} else {
					//reset the explosion timer
					explosionTimer=0.5f;
					/*
					 if no hit particle has been created yet,
					 toggle it true and create it at the end of the laser
					 */
					if (directionRight) {
						if (!instantiateWallHitEffect) {
							instantiateWallHitEffect=true;
							/*
							generate the explosion based on current laser bullet height, 
							length,
							and direction
							 */
							InitiateHitEffect(new Vector3(boxCol.bounds.max.x-0.3f,transform.position.y,1)
							,hitEffectScale,hitEffectScale,true);
						}
					}else if (!directionRight && !instantiateWallHitEffect) {
						instantiateWallHitEffect=true;
						InitiateHitEffect(new Vector3(boxCol.bounds.min.x+0.3f,transform.position.y,1)
						,hitEffectScale,hitEffectScale,true);
					}
				}
				//if the instantiateWallHitEffect is true
				if (instantiateWallHitEffect) {
					//direction is to the right?
					if (directionRight) {
						//the deflecting enemy is moving?
						if (itsMoving) {
							//shorten the laser
							transform.localScale-=new Vector3(0.5f,0,0);
							//move the hit effect to the end of the laser
							objectBullet.transform.position=new Vector3(boxCol.bounds.max.x-0.3f,
							transform.position.y,1);
						}
					} else {//direction is to the left of the player?
						if (itsMoving) {
							// For a left beam the negative X scale moves toward zero by adding,
							// which also shortens it.
							transform.localScale+=new Vector3(0.5f,0,0);
							objectBullet.transform.position=new Vector3(boxCol.bounds.min.x+0.3f,
							transform.position.y,1);
						}
					}
				}
			}
			start=false;
			ended=false;
		} 
		//is the laser returning to the pool?
		if (returningToPool) {
			// A zero-length cast at the origin stops detection for the rest of the fade-out.
			originPos=Vector2.zero;
			endPos=Vector2.zero;
			RaycastHit2D  hit=Physics2D.Linecast(originPos,endPos,layerToBeHit);
			Debug.DrawLine(originPos,endPos,Color.magenta);
			//is the disappear effect false?
			if (!disappearEffect) {
				//toggle it to true
				disappearEffect=true;
			}
			//if there's time left
			if (deactivationTimer>0) {
				//countdown
				deactivationTimer-=Time.deltaTime;
				//hide color
				spriteRenderer.color=transparent;
				//reset the explosion timer
				explosionTimer=0;
				//toggle false
				ended=false;
				//toggle false
				start=false;
				//set music to false
				playMusic=false;
			} else if (deactivationTimer<=0) {
				originPos=Vector2.zero;
				endPos=Vector2.zero;
				//back to time 
				deactivationTimer=deactivationHolder;
				//scale to initial
				transform.localScale=initialScale;
				//show color
				spriteRenderer.color=opaque;
				//toggle position assigned to false
				positionAssigned=false;
				//turn off disappear effect
				disappearEffect=false;
				//turn off the instaniating wall hit effect
				instantiateWallHitEffect=false;
				//turn off boolean variables used for calculations
				hitWall=false;
				itsMoving=false;
				hitDeflected=false;
				//verify that the laser has ended
				pMovement.laserDone=returningToPool;
				//toggle hitBossLaser
				hitBossLaser=false;
				//reset the boss hit time
				laserBossHitTime=bossHitTimeHolder;
				//toggle false my active state
				gameObject.SetActive(false);
				//return this to the queue
				clone.ReturnToPool();
				//verify this has returned
				returningToPool = false;
			}
		}
		//if the game is paused
		if (Time.timeScale.Equals(0)) {
			//pause this bullet's audio
			audioSource.Pause();
		} else {//unpause otherwise
			audioSource.UnPause();
		}

        // hitBossLaser caps boss damage at one hit per laserBossHitTime seconds, unlike enemies,
        // which are gated by their own canBeHit flag.
        if (hitBossLaser)
        {
            if (laserBossHitTime > 0)
            {
                laserBossHitTime -= Time.deltaTime;
            }
            else
            {
                laserBossHitTime = bossHitTimeHolder;
                hitBossLaser = false;
            }
        }
	}
	/*
	 Trigger detection to damage enemies or get deflected
	 */
	void OnTriggerStay2D(Collider2D col) {
		//if the collided object's tag is equal to hostile
		if (col.gameObject.tag=="hostile") {
			//if the collided object has the enemy class inheriting from it
			if(col.GetComponent<Enemy>()!=null) {
				//initialize it
				Enemy enemy = col.GetComponent<Enemy>();
				//if the enemy hit can be affected by hits
				if(!enemy.GetComponent<EnemyController>().unaffectedByHits) {
					//has the enemy not been hit yet?
					if (!enemy.canBeHit) {
						//toggle it's can be hit variable true
						enemy.canBeHit=true;
						//inform the colliding enemy that it was hit
						enemy.isHit = true;
						//subtract the enemy's health by this game object's damage
						enemy.health-=(damage + 
						(UnlockableSkill.allUnlockableSkills[damageUpgradeTag].
						IsComplete?
						damageUpgrade:0));
						//initialize the enemy's position
						Vector3 hitPosition = enemy.transform.position;
						//create an explosion with respect to the enemy's position
						InitiateHitEffect(hitPosition,1,1,false);
					}
				} else {
					//mark this laser as deflected
					hitDeflected=true;
					//if the enemy is moving
					if (enemy.GetComponent<Enemy>().eState!=Enemy.EnemyState.IDLE) {
						//tell this object the enemy is moving
						itsMoving=true;
					}
				}
				
			} else if(col.GetComponent<IHealth>()!=null) {
				IHealth enemy = col.GetComponent<IHealth>();
				if(enemy!=null) {
					if (!enemy.IsEnergyImmune) {
						if (!hitBossLaser) {
							hitBossLaser=true;
							//subtract the enemy's health by this game object's damage
							enemy.CurrentHealth-=(damage + 
							(UnlockableSkill.allUnlockableSkills[damageUpgradeTag].
							IsComplete?
							damageUpgrade:0));
							//initialize the enemy's position
							Vector3 hitPosition = col.GetComponent<Transform>().position;
							//create an explosion with respect to the enemy's position
							InitiateHitEffect(hitPosition,1,1,false);
						}
					} else {
						// Energy-immune targets deflect the beam instead of taking damage.
						hitDeflected = true;
					}
				}
			}
		}
	}
	/*
	 create a hit effect at the given position, facing the laser's direction
	 */
	void InitiateHitEffect(Vector3 hitPos,float yScale,float xScale,bool wallHit) {
		// objectBullet keeps the latest effect so the deflect branch can move it with the
		// shrinking beam.
		objectBullet=null;
		if (!wallHit) {
			//Instantiate the hit effect based on the parameters
			objectBullet = 
						Instantiate(hitLaser, new Vector3(hitPos.x,transform.position.y,transform.position.z),
						Quaternion.identity);
		} else {
			//Instantiate the wall hit effect based on the parameters
			objectBullet = 
						Instantiate(this.wallHit, new Vector3(hitPos.x,transform.position.y
						,transform.position.z), Quaternion.identity);
			//initialize the variable and get the script
			LaserHitEffect hitEffect=objectBullet.GetComponent<LaserHitEffect>();
			//assign the reference object
			hitEffect.referencedObject=gameObject;
		}
		// xScale is not used; only the facing sign and yScale are applied.
		if (directionRight) {
			//face the effect to the right
			objectBullet.gameObject.transform.localScale=new Vector3(1,yScale,1);
		} else {
			//face the effect to the left
			objectBullet.gameObject.transform.localScale=new Vector3(-1,yScale,1);
		}
	}
}
