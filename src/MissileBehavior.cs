using UnityEngine;

/// <summary>
/// Pooled missile that, once grounded, stops damaging and slides toward the player until close
/// enough or its countdown runs out, then hides and returns to the pool after 0.2 seconds.
/// </summary>
public class MissileBehavior : MonoBehaviour {
	/*
	 My private variables, holding my references
	 to scripts
	 */
	CollisionDetection detect;
	AnimationClass anim;
	Player player;
	Rigidbody2D rb;
	PooledClone clone;
	MissileDamage missileDamage;
	SpriteRenderer spriteRenderer;
	/*
	 my public variables, for each object to share
	 
	 */
	public bool isGrounded, shouldStop, canDamage;
	public float absorbDistance;
	//stats for determining if the missile has returned to
	//the position
	private float deactivationTimer=0.2f;
	public float countdownTimer;
	Color transparent, opaque;
	Vector3 initialPos;
	//private for math
	float speedAbsorb;
	float distance;
	float countdownHolder;
	bool deactivateNow;
	bool touchDown;
	/*
	 Awake is called before Start
	 initialize variables and components
	 */
	void Awake() {
		detect=GetComponent<CollisionDetection>();
		anim=GetComponent<AnimationClass>();
		rb=GetComponent<Rigidbody2D>();
		clone=GetComponent<PooledClone>();
		player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
		missileDamage=GetComponentInChildren<MissileDamage>();
		spriteRenderer=GetComponent<SpriteRenderer>();
	}
	// Use this for initialization
	void Start () {
		//assign initial variable values
		initialPos=transform.position;
		countdownHolder=countdownTimer;
		transparent=new Color(1,1,1,0);
		opaque=new Color(1,1,1,1);
	}
	
	// Update is called once per frame
	void Update () {
		//toggle grounded based on detection
		isGrounded = detect._bottom;
		//define the variable in the animator
		anim.Grounded(isGrounded);
		//reset damage capability
		if (!touchDown) { 
			// Damage follows canDamage only before landing; touchDown keeps it off after landing
			// until DisplayDisabler clears it.
			missileDamage.canDamage=canDamage;
		}
		//if grounded and shouldn't stop, do the following
		if (isGrounded && !shouldStop) {
			touchDown=true;
			missileDamage.canDamage=false;
			//set a random speed
			speedAbsorb=Random.Range(1f,3f);
			//set a distance of the player from missile
			distance = Vector2.Distance(transform.position, player.transform.position)/100 * 100;
			//do the sprite animation
			anim.Move(rb.velocity.x);

			//is the player detected to the right of the object?
			if (player.transform.position.x>transform.position.x) {
				//absorb
				rb.velocity = new Vector2(speedAbsorb, rb.velocity.y);
				//if alive
				if (countdownTimer>0) {
					//if within absorbing distance, this missile will stop 
					if (distance<=absorbDistance) {
						DisplayDisabler();
					}
					//decrement timer
					countdownTimer-= Time.deltaTime;
				} else {
					//or toggle it off
					DisplayDisabler();
					//reset countdown
					countdownTimer = countdownHolder;
				}
			} else if (player.transform.position.x<transform.position.x) {
				//absorb to other direction
				rb.velocity = new Vector2(-speedAbsorb, rb.velocity.y);
				//if alive
				if (countdownTimer>0) {
					//if within absorbing distance, this missile will stop 
					if (distance<=absorbDistance) {
						DisplayDisabler();
					}
					//decrement timer
					countdownTimer-= Time.deltaTime;
				} else {
					//or toggle it off
					DisplayDisabler();
					//reset countdown
					countdownTimer = countdownHolder;
				}
			}
		} 
		//is the missile set to be deactivated?
		if (deactivateNow) {
			if (deactivationTimer>0) {
				deactivationTimer-=Time.deltaTime;
			} else {
				//bring missile back to pool and deactivate it in the scene
				spriteRenderer.color=opaque;
				// Restoring the timer and colour before returning keeps the next pooled use from
				// starting hidden or with a spent delay.
				deactivationTimer=0.2f;
				deactivateNow=false;
				gameObject.SetActive(false);
				clone.ReturnToPool();
			}
		}
	}
	//stop this missile, hide it and schedule its deactivation
	void DisplayDisabler() {
		/*
		 or stop 
		 */
		shouldStop=true;
		distance=0;
		anim.Move(0);
		rb.velocity = new Vector2(0, rb.velocity.y);
		deactivateNow=true;
		// initialPos is captured once in Start, so every stop snaps the missile back to where it
		// first was, hidden.
		transform.position=initialPos;
		spriteRenderer.color=transparent;
		touchDown=false;
	}
}
