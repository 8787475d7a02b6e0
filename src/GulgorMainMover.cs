/*
 * Walks a sprite back and forth between two points while shouldMove is set. Update starts the
 * GulgorMain coroutine once, guarded by startCrt, and the coroutine takes one step per frame until
 * shouldMove is cleared. isReached picks the direction: toward points[1], then back toward
 * points[0]. At each end the sprite stops its moving animation, shows the downlight, flips and
 * pauses one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GulgorMainMover : MonoBehaviour {

    public Transform[] points;
    SpriteRenderer spriteRender;
    public bool isReached;
    public bool shouldMove;
    public GameObject downlight;
    public float speed;
    bool startCrt;
    Animator anim;
    public Camera cam;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        spriteRender = GetComponent<SpriteRenderer>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (shouldMove && !startCrt)
        {
            startCrt = true;
            StartCoroutine(GulgorMain());
        }
    }

    IEnumerator GulgorMain()
    {
        while (shouldMove)
        {
            // Re-placing points[0] on every loop pins the left turning point to a tenth of the
            // screen width at mid-height, whatever the screen size or camera position; on a
            // 1920-pixel-wide screen that is pixel x 192.
            points[0].transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width / 10f, Screen.height / 2f, 0));
            if (!isReached)
            {
                if (transform.position.x < points[1].transform.position.x)
                {
                    anim.SetBool("moving", true);
                    downlight.SetActive(false);
                    // Only x moves; y and z are kept, so the walk stays on its line. MoveTowards
                    // caps each step at speed * deltaTime and never passes the target.
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(points[1].position.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
                }
                else
                {
                    isReached = true;
                    downlight.SetActive(true);
                    anim.SetBool("moving", false);
                    spriteRender.flipX = true;
                    // isReached is flipped before the pause, so the loop after it already heads
                    // back the other way.
                    yield return new WaitForSeconds(1f);
                }
            }
            else
            {
                if (transform.position.x > points[0].transform.position.x)
                {
                    anim.SetBool("moving", true);
                    downlight.SetActive(false);
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(points[0].position.x, transform.position.y, transform.position.z), speed * Time.deltaTime);
                }
                else
                {
                    downlight.SetActive(true);
                    isReached = false;
                    anim.SetBool("moving", false);
                    spriteRender.flipX = false;
                    yield return new WaitForSeconds(1f);
                }
            }

            yield return null;
        }
    }
}
