/*
 * Animates a trash piece once startFading is set: it plays its animation, fades every child sprite
 * toward transparent and moves toward targetPos.
 */
using System.Collections;
using UnityEngine;

public class TrailerTrash : MonoBehaviour 
{
    public SpriteRenderer[] trashSprites;
    public Transform targetPos;
    Animator anim;
    public float fadeMultiplier;
    public bool startFading;
    bool goToTarget;
    bool stopFading;
    Vector3 easedPos, targetposition;

    void Awake()
    {
        trashSprites = GetComponentsInChildren<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }
    
    void Update()
    {
        targetposition = new Vector3(targetPos.position.x, targetPos.position.y, targetPos.position.z);

        // The flag is cleared in the same frame, so the trigger and the fade coroutine start only
        // once per request.
        if (startFading)
        {
            startFading = false;
            goToTarget = true;
            anim.SetTrigger("play");
            StartFading();
        }

        if (goToTarget)
        {
            easedPos = Vector3.MoveTowards(transform.position, targetposition, 1.0f * Time.deltaTime);
            // X snaps straight to the target, y moves toward it at one unit per second, and z
            // stays as it is.
            transform.position = new Vector3(targetPos.position.x, easedPos.y, transform.position.z);
        }
	}

    public void StartFading()
    {
        StartCoroutine(SpriteFading());
    }
    IEnumerator SpriteFading()
    {
        while (!stopFading)
        {
            for (int i = 0; i < trashSprites.Length; i++)
            {
                if (trashSprites[i].color.a >= 0.0f)
                {
                    // Alpha drops by deltaTime each frame, so a fully opaque sprite reaches zero
                    // after about one second; RGB is reset to white each time.
                    trashSprites[i].color = new Color(1.0f, 1.0f, 1.0f, trashSprites[i].color.a - Time.deltaTime);
                }
            }

            yield return null;
        }
    }

}
