/*
 * Fires the goDown trigger on this object's Animator each time Animate is called, leaving the rest
 * to the Animator's states.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HoleController : MonoBehaviour {
    SceneTransitionController transistor;
    Animator anim;
    public bool animate;

    private void Awake()
    {
        transistor = GetComponent<SceneTransitionController>();
        anim = GetComponent<Animator>();
    }

    public void Animate()
    {
        Debug.Log("in here");
        anim.SetTrigger("goDown");
    }
}
