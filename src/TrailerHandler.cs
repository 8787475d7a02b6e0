/*
 * Runs a scripted trailer as three chained coroutines, and each one polls animator states every
 * frame. A stage advances when a state's normalizedTime crosses a threshold, and along the way it
 * retargets the shared FollowCamera. UpdateObject waits for the holder's first move, and
 * MoveTowardsPowerups then drives the trash box through shake, open and explode until the
 * replacement golem appears. StartGolemFight then swaps in the fight objects. Each stage starts
 * the next and ends itself with yield break, so only one polling loop runs at a time.
 */
using System.Collections;
using UnityEngine;


public class TrailerHandler : MonoBehaviour 
{
    /// <summary>
    /// Taken from the main camera in Awake; every stage sets its target, secondary target or
    /// panning flag.
    /// </summary>
    FollowCamera followCam;
    public Animator gulgorHolderAnimator;
    public Transform originalTarget, mainCamTarget, powerupTarget, trashArea;
    Animator trashAnim, originalAnim, replacementGolemAnim;
    public GameObject replacementGolem;
    SpriteRenderer originalSprite;
    /// <summary>
    /// Make the shake trigger and the explode Play fire once, though their branches match on many
    /// consecutive frames.
    /// </summary>
    bool shake, explode;



    public GameObject gulgorAndGolemFight;
    public Transform fightGulgor, fightGolem;
   
    /// <summary>
    /// Needs trashArea, originalTarget and replacementGolem assigned, each with the components
    /// fetched here, before any coroutine runs.
    /// </summary>
    void Awake()
    {
        followCam = Camera.main.GetComponent<FollowCamera>();
        trashAnim = trashArea.gameObject.GetComponent<Animator>();
        originalAnim = originalTarget.gameObject.GetComponent<Animator>();

        originalSprite = originalTarget.GetComponent<SpriteRenderer>();

        replacementGolemAnim = replacementGolem.GetComponent<Animator>();
    }

    void Start () 
	{
        StartCoroutine(UpdateObject()); 
	}

    IEnumerator UpdateObject()
    {

        // Checks once per frame until the holder's g_move_holder state passes 90%.
        while (true)
        {
            if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).IsName("g_move_holder"))
            {
                if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.90f)
                {
                    followCam.dramaticCameraPanning = true;
                    // Dramatic panning runs for two seconds before the camera switches to the
                    // powerup view.
                    yield return new WaitForSeconds(2.0f);
                    followCam.target = mainCamTarget;
                    followCam.secondaryTarget = powerupTarget;

                    gulgorHolderAnimator.Play("g_looktrash");

                    StartCoroutine(MoveTowardsPowerups());
                    yield break;
                }
            }

            yield return null;
        }
    }

    IEnumerator MoveTowardsPowerups()
    {

        // Each frame the loop tests every stage's state in turn. A branch matches only while its
        // own state is current, so each Play call here moves the sequence on to a later branch.
        while (true)
        {
            //look at point
            if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).IsName("g_looktrash"))
            {
                // Past 60% of the look, the camera moves to the original character while keeping
                // the main target as secondary.
                if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.6f)
                {

                    followCam.target = originalTarget;
                    followCam.secondaryTarget = mainCamTarget;
                }

                if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.90f)
                {
                    // These waits suspend the whole loop, so no other branch is checked during
                    // those two seconds.
                    yield return new WaitForSeconds(1.0f);

                    followCam.dramaticCameraPanning = false;
                    yield return new WaitForSeconds(1.0f);

                    gulgorHolderAnimator.Play("g_move2_trailer");
                    originalAnim.Play("g_walk1_trailer");
                }
            }



            if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).IsName("g_move2_trailer"))
            {
                if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    followCam.dramaticCameraPanning = true;
                    followCam.secondaryTarget = trashArea;

                    yield return new WaitForSeconds(1.0f);
                    // g_move2_trailer stays above 0.9 on later frames, so without this flag the
                    // shake trigger would be set again on every pass.
                    if (!shake)
                    {
                        shake = true;
                        trashAnim.SetTrigger("shake");
                    }
                }
            }



            if (trashAnim.GetCurrentAnimatorStateInfo(0).IsName("trailer_boxShake"))
            {
                // Between 10% and 90% of the shake, the character walks and the holder moves on to
                // g_move3_trailer.
                if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.10f)
                {
                    if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.9f)
                    {
                        originalAnim.Play("g_walkshort");
                        gulgorHolderAnimator.Play("g_move3_trailer");

                    }
                }

                // Near the end of the shake, the box switches to its open state.
                if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.90f)
                {
                    trashAnim.Play("trailer_boxOpen");

                }
            }

            if (trashAnim.GetCurrentAnimatorStateInfo(0).IsName("trailer_boxOpen"))
            {
                if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    yield return new WaitForSeconds(1.0f);
                    // After the open finishes and a one-second pause, the sprite is flipped to
                    // face the other way before the next walk.
                    originalSprite.flipX = true;

                    originalAnim.Play("g_walkshort");
                    gulgorHolderAnimator.Play("g_move4");

                }
            }


            // The explode flag means trailer_boxExplode is played once, even while g_move4 stays
            // past 90%.
            if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).IsName("g_move4") && !explode)
            {
                if (gulgorHolderAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
                {
                    explode = true;
                    trashAnim.Play("trailer_boxExplode");
                }
            }

            if (trashAnim.GetCurrentAnimatorStateInfo(0).IsName("trailer_boxExplode"))
            {
                if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f)
                {
                    if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.9f)
                    {

                        // During most of the explosion, the original character plays its spike
                        // start-up.
                        originalAnim.Play("g_porcuspike_begin");
                    }
                }

                if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
                {
                    // Near the end of the explosion, the replacement golem is made visible.
                    replacementGolem.SetActive(true);

                }
            }


            // Nothing in this class plays trailer_boxDisappear; the loop only waits for the trash
            // animator to reach that state on its own.
            if (trashAnim.GetCurrentAnimatorStateInfo(0).IsName("trailer_boxDisappear"))
            {
                if (trashAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
                {
                    StartCoroutine(StartGolemFight());
                    yield break;
                }
            }

            yield return null;
        }
    }


    IEnumerator StartGolemFight()
    {
        // The character returns to idle and the golem's start trigger fires only if the character
        // is still in the spike start-up; otherwise the method goes straight to the three-second
        // wait.
        if (originalAnim.GetCurrentAnimatorStateInfo(0).IsName("g_porcuspike_begin"))
        {
            yield return new WaitForSeconds(0.5f);
            originalAnim.Play("g_idle_trailer 0");
            yield return new WaitForSeconds(0.3f);
            replacementGolemAnim.SetTrigger("start");
        }

        yield return new WaitForSeconds(3.0f);
        // The fight group replaces the holder and the powerup target, and the camera follows the
        // two fighters.
        gulgorAndGolemFight.SetActive(true);
        powerupTarget.gameObject.SetActive(false);
        gulgorHolderAnimator.gameObject.SetActive(false);

        followCam.target = fightGulgor;
        followCam.secondaryTarget = fightGolem;
        yield return null;
    }
}
