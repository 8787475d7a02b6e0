/*
 * Runs the LyngLyng boss fight and its IHealth values. LadyLyngLyngJump starts an intro coroutine
 * that lights the stage, moves the focus spot to the boss, drops it from the stage and then sets
 * "started" and "flying". Health writes are ignored until "started" is set. Update waits for zero
 * health and then marks it dead at a specific point on the flight path. Enabling and disabling the
 * component swaps the dummy bridge and the level limit objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LyngLyngBehavior : MonoBehaviour, IHealth {

    public LyngLyngFocusSpotLightBehavior LyngLyngFocusSpot;
    public Animator lynglyngfocusTotalBlackAnimator;

    public Animator animator;
    public Animator flightPath;

    public GameObject lightShow;
    public GameObject dialog3;
    public GameObject slimeEmitter;
    public GameObject bridge;
    public GameObject dummyBridge;
    public GameObject originalLimit;
    public GameObject newLimit;

    public float health;

    private LyngLyngSounds mySound;
    public Animator lyngLyngFansAnimator;

    public float maxHealth;
    public float CurrentHealth
    {
        get
        {
            return health;
        }

        set
        {
            // Damage written before the animator's started flag is true, such as during the intro,
            // is dropped.
            if(animator.GetBool("started"))
            {
                health = value;
            }
            
        }
    }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
        }
    }

    public bool IsEnergyImmune { get
        {
            return false;
        }
    }

    private void Awake()
    {
        mySound = GetComponent<LyngLyngSounds>();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // The time within each half cycle of the flight path. For example, normalizedTime 3.47
        // gives 0.47, which passes the check below. A value of 3.2 gives 0.2, so death waits.
        float time = (flightPath.GetCurrentAnimatorStateInfo(0).normalizedTime %0.5f);
        if(health <=0)
        {
            if(time < 0.05 || time > 0.45)
            {
                // The progress report is only attempted when a user is signed in, and its result
                // is ignored.
                if(Social.localUser.authenticated)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100.0f, (bool success) => {
                    });
                }
                animator.SetBool("dead", true);
            }
        }		
	}

    public void LadyLyngLyngJump()
    {
        StartCoroutine(TransferFocusSpotLightToLyngLyng());
    }

    public IEnumerator TransferFocusSpotLightToLyngLyng()
    {
        yield return new WaitForSeconds(0.1f);
        lynglyngfocusTotalBlackAnimator.Play("LynglyngFocusSpotToDark");
        yield return new WaitForSeconds(1.5f);
        // This puts the focus spot on the child named center, so the spot follows the boss.
        LyngLyngFocusSpot.targetTransform = transform.Find("center").transform;
        lynglyngfocusTotalBlackAnimator.GetComponent<Animator>().Play("LynglyngFocusSpotToTransparent");
        yield return new WaitForSeconds(0.2f);
        mySound.IntroduceLyngLyng();
        yield return new WaitForSeconds(1.5f);
        // Scale x and y grow by Time.deltaTime each frame, about one unit per second, until x
        // reaches 10.
        while(LyngLyngFocusSpot.transform.localScale.x < 10)
        {
            yield return new WaitForEndOfFrame();
            LyngLyngFocusSpot.transform.localScale += new Vector3(Time.deltaTime, Time.deltaTime, 1);
        }
        LyngLyngFocusSpot.gameObject.SetActive(true);
        lightShow.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        GetComponent<Animator>().SetTrigger("Jump");
        mySound.JumpFromStageSound();
        // The boss sinks one unit per second until it is at or below y = -9.
        while(transform.position.y > -9)
        {
            transform.position -= new Vector3(0, Time.deltaTime, 0);
            yield return new WaitForEndOfFrame();
        }
        dialog3.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        // Setting "started" unlocks CurrentHealth writes, and "flying" starts the flight path that
        // LyngLyngStateMachineBehavior sets the speed of.
        GetComponent<Animator>().SetBool("started", true);
        flightPath.SetBool("flying", true);
        yield return null;
    }

    public void ReleaseSlime()
    {
        lightShow.SetActive(false);
        lyngLyngFansAnimator.gameObject.SetActive(false);
        // The emitter is copied and set active, spawning 2 units above the boss.
        GameObject slime = Instantiate(slimeEmitter);
        slime.transform.position = this.transform.position + Vector3.up * 2;
        slime.SetActive(true);
    }

    public void ReactivateBridge()
    {
        bridge.GetComponent<Collider2D>().enabled = true;
        bridge.GetComponent<CockroachTrigger>().triggerIsActive = true;
    }

    /// <summary>
    /// These objects are swapped for as long as this component is enabled; OnDisable undoes them.
    /// </summary>
    public void OnEnable()
    {
        dummyBridge.SetActive(false);
        originalLimit.SetActive(false);
        newLimit.SetActive(true);
    }
    public void OnDisable()
    {
        dummyBridge.SetActive(true);
        originalLimit.SetActive(true);
        newLimit.SetActive(false);
    }

    public void FanAttack()
    {
        lyngLyngFansAnimator.SetTrigger("attack");
    }
}
