/*
 * Hides a laser hit effect either when its animation is 90% done or, for wall hits, once the
 * referenced object becomes inactive. Disabling it by either route destroys the object 0.3 s
 * later.
 */
using UnityEngine;

public class LaserHitEffect : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    Animator anim;

    public bool wallHit;
    public GameObject referencedObject;

    void Awake ()
    {
        spriteRenderer = GetComponent<SpriteRenderer> ();
        anim = GetComponent<Animator> ();
    }
	
	// Update is called once per frame
	void Update()
    {
        if (wallHit == false) {
            if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.9f) {
                gameObject.SetActive (false);
            }
        } else {
            if (referencedObject.activeInHierarchy == false) {
                gameObject.SetActive (false);
            }
        }
    }

    void OnDisable ()
    {
        Destroy (gameObject, 0.3f);
    }
}
