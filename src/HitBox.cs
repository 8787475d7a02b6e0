/*
 * Applies hits between the player and enemies through 2D trigger contacts. A PLAYER hit box
 * damages hostile-tagged objects: one without an Enemy component loses health through IHealth on
 * first contact, may get a melee hit effect, and the hit box turns itself off; one with an Enemy
 * is handled for as long as the contact lasts, in OnTriggerStay2D. An ENEMY hit box takes 10
 * health from the player while initiateAttack is set, then turns off, and also turns off when its
 * enemy dies or the player is transitioning.
 */
using UnityEngine;

public class HitBox : MonoBehaviour
{
	/// <summary>
	/// The damage value is computed at the moment a hit lands, by whatever function was last
	/// assigned to damage.
	/// </summary>
	public delegate float DamageComputation();
	public bool initiateAttack;
	public bool hitSomething;
	public HitBoxEffect effect;
	public HitBoxType hitBoxType;
	public Vector3 hitPosition;
	/// <summary>
	/// Defaults to a function returning 0, so a hit box whose damage was never assigned still
	/// registers hits, deals none, and never calls a null delegate.
	/// </summary>
	public DamageComputation damage = () => 0f;
	public GameObject hitEffectForBosses;
	Player player;
	PlayerMovement pMovement;

	private void Awake()
	{
		// The player is found by the exact object name Player_Gulgor, so that object must exist
		// when this hit box wakes.
		player = GameObject.Find ("Player_Gulgor").GetComponent<Player> ();
		pMovement = player.GetComponent<PlayerMovement> ();
	}
	private void OnTriggerEnter2D(Collider2D col)
	{
		if (this.hitBoxType.Equals(HitBoxType.PLAYER))
		{
			// Hostile objects that do have an Enemy component are skipped here and handled in
			// OnTriggerStay2D, which respects the enemy's canBeHit flag.
			if (col.gameObject.tag == "hostile" && col.GetComponent<Enemy>() == null)
			{
				hitSomething = true;
				// Turning the hit box off at once limits it to one hit per activation; the rest of
				// this method still runs.
				this.gameObject.SetActive(false);
				IHealth iHealth = col.GetComponent<IHealth>();
				if (iHealth != null)
				{
					iHealth.CurrentHealth -= damage();
				}
				if (hitEffectForBosses != null)
				{
					Debug.Log ("here");
					if (player.attackstate.Equals (Player.PlayerAttackState.MELEE)) {
						Debug.Log ("display effect");
						InitiateHitEffect (hitEffectForBosses, col.transform.position, col.gameObject);
					}
				}
			}
		}
	}
	private void OnTriggerStay2D(Collider2D col)
        {
                if (this.hitBoxType.Equals(HitBoxType.ENEMY))
                {
                        // Contact is ignored while the player's state is TRANSITIONING.
                        if (col.tag == "Player" && player.pstate != Player.PlayerStates.TRANSITIONING)
                        {
                                Debug.Log("had hit player");
                                // initiateAttack works as a one-shot arm: the hit clears it and
                                // turns the box off, so one attack takes 10 health at most once.
                                if (this.initiateAttack) {
					pMovement.isHit = true;
                                        player.Health -= 10f;
                                        hitSomething = true;
                                        this.gameObject.SetActive(false);
                                        this.initiateAttack = false;
                                }
                        }
                }
                else
                {
                        if (this.hitBoxType.Equals(HitBoxType.PLAYER))
                        {
                                if (col.tag.Equals("hostile") && col.GetComponent<Enemy>() != null)
                                {
                                        Enemy currentEnemy = col.GetComponent<Enemy>();
                                        // hitSomething is set on any contact with an Enemy, even
                                        // when no damage is dealt because canBeHit is already
                                        // true.
                                        hitSomething = true;
                                        // Damage is dealt only while canBeHit is false; setting it
                                        // true here blocks further damage from player hit boxes
                                        // until it is cleared, so a lingering contact deals one
                                        // hit.
                                        if (initiateAttack && !currentEnemy.canBeHit)
                                        {
                                                currentEnemy.canBeHit = true;
                                                this.hitPosition = currentEnemy.transform.position;
                                                currentEnemy.isHit = true;
                                                currentEnemy.health -= this.damage();
                                                if (UnlockableSkill.allUnlockableSkills["hammerKOChance"].IsComplete)
                                                {
                                                        // With int arguments Random.Range excludes the upper
                                                        // bound, giving 0 to 99, so values 0 to 4 pass: a 5%
                                                        // chance to drop the enemy's health to 0 once the
                                                        // hammerKOChance skill is complete.
                                                        if (UnityEngine.Random.Range(0, 100) < 5)
                                                        {
                                                                currentEnemy.health = 0;
                                                        }
                                                }
                                        }
                                        // The status is written on every frame of contact, not
                                        // only on the damaging one.
                                        if (this.effect.Equals(HitBoxEffect.NORMAL))
                                        {
                                                currentEnemy.eStatus = Enemy.EnemyStatus.NORMAL;
                                        }
                                        else
                                        {
                                                if (effect.Equals(HitBoxEffect.DRAG))
                                                {
                                                        currentEnemy.eStatus = Enemy.EnemyStatus.STUNNED;
                                                        // DRAG pulls the enemy to the x and z of this hit
                                                        // box's parent while keeping the y recorded at the
                                                        // damaging hit, so a stunned enemy follows the
                                                        // attacker sideways.
                                                        col.transform.position = new Vector3(transform.parent.position.x, hitPosition.y, transform.parent.position.z);
                                                }
                                        }
                                }
                        }
                }
        }

        void Update()
        {
                if (this.hitBoxType.Equals(HitBoxType.ENEMY))
                {
                        // ENEMY hit boxes need an Enemy component on this object or one of its
                        // parents.
                        Enemy currentEnemy = this.GetComponentInParent<Enemy>();
                        if (currentEnemy.health <= 0 || player.pstate == Player.PlayerStates.TRANSITIONING)
                        {
                                this.gameObject.SetActive(false);
                        }
                }
        }

	public enum HitBoxType
	{
		PLAYER,
		ENEMY
	}
	public enum HitBoxEffect
	{
		NORMAL,
		DRAG
	}

	/// <summary>
	//  Instantiates a hit effect based on the given parameters
	//  hitEffect - prefab that will be instantiated in the game
	//  hitPos - position of the bullet/weapon that has hit the object
	//  objectHit - the Enemy the bullet/weapnon has hit
	/// </summary>
	void InitiateHitEffect(GameObject hitEffect, Vector3 hitPos, GameObject objectHit){
		// The effect's flip comes from the sign of the grandparent's x scale, so the hit box must
		// sit two levels below the object whose scale shows its facing; a negative x scale flips
		// the effect.
		Transform parentTransform = this.transform.parent;
		if (objectHit.GetComponent<SpriteRenderer> () != null) {
			SpriteRenderer spriteRenderer = objectHit.GetComponent<SpriteRenderer> ();
			// With a SpriteRenderer on the hit object the effect appears at the center of its
			// sprite bounds; otherwise at the given x with this hit box's y and z.
			GameObject hitEffectObject = Instantiate (hitEffect, spriteRenderer.bounds.center, Quaternion.identity);
			SpriteRenderer effectRenderer = hitEffectObject.GetComponent<SpriteRenderer> ();
			effectRenderer.flipX = parentTransform.parent.localScale.x < 0 ? true : false;
			Destroy (hitEffectObject, 0.5f);//Particle effect lasts for only half a second
		} else {
			GameObject hitEffectObject = Instantiate (hitEffect, new Vector3(hitPos.x, transform.position.y, transform.position.z), Quaternion.identity);
			SpriteRenderer effectRenderer = hitEffectObject.GetComponent<SpriteRenderer> ();
			effectRenderer.flipX = parentTransform.parent.localScale.x < 0 ? true : false;
			Destroy (hitEffectObject, 0.5f);//Particle effect lasts for only half a second
		}
	}
}
