/*
 * Places pooled hit effect sprites at the player's hit boxes. Awake finds the player components
 * and fills hitBox and clonePooler from child components. Because of this, hitBox[num] and
 * clonePooler[num] must refer to the same attack for any index. Start launches a coroutine that
 * yields every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHitEffect : MonoBehaviour 
{
	public ClonePooler[] clonePooler;

    PlayerAttacks pAttack;

	public GameObject hitBoxHolder;
	public HitBox[] hitBox;

    Player player;
    PlayerMovement movement;

    GameObject meleeInstance;
	SpawnedBehavior spawn;

	Vector3 holderPosition;

    public GameObject tempAxe;


	void Awake () {
        pAttack = GameObject.Find("Player_Gulgor").GetComponent<PlayerAttacks>();

        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        // Awake overwrites whatever arrays were assigned in the inspector with the child
        // components found, listed in hierarchy order.
        hitBox = hitBoxHolder.GetComponentsInChildren<HitBox>();
        clonePooler = transform.GetComponentsInChildren<ClonePooler>();
        movement = player.GetComponent<PlayerMovement>();
    }
	
	// Use this for initialization
	void Start () {
        StartCoroutine(Controller());
	}

	IEnumerator Controller()
	{
		while(true)
		{
			yield return null;
        }
	}

	 
	  
	/// <summary>
	/// Takes an instance from pool num and places it at that hit box's hitPosition x and the hit
	/// box transform's y, with z fixed at 1. A num outside either array throws.
	/// </summary>
	void EffectLoader(int num)
	{
		meleeInstance = clonePooler[num].AquireFromPool();

		holderPosition = hitBox[num].hitPosition;

		meleeInstance.transform.position = new Vector3(holderPosition.x, hitBox[num].transform.position.y, 1);

        // A lastHorizontalPos of zero or more leaves the sprite unflipped. A negative value, for
        // example -1, flips it to face left.
        if (movement.lastHorizontalPos >= 0)
        {
            meleeInstance.GetComponent<SpriteRenderer>().flipX = false;

        }
        else
        {
            meleeInstance.GetComponent<SpriteRenderer>().flipX = true;
        }
    }

    

}
