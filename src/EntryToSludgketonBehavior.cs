/*
 * Pipe puzzle entrance. Each instance carries a number, and when the player enters while falling,
 * that number is appended to a five-slot history shared by every instance. If the history reads 2,
 * 3, 5, 7, 11 from oldest to newest, the player is moved straight to targetSolved. Otherwise a
 * coroutine hides the player, fades the screen and puts them back at target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EntryToSludgketonBehavior : MonoBehaviour {

    GameObject gulgor;
    Transform gulgorTransform;
    Collider2D gulgorCollider;
    Player gulgorPlayer;
    public Transform target;
    public Transform targetSolved;

    ScreenFader screenFader;

    public int numberRepresentation;
    /// <summary>
    /// The array is static, so all pipes share one history; it starts as five zeros.
    /// </summary>
    public static int[] numbersOfPipesEntered = new int[5];

	// Use this for initialization
	void Start () {
        gulgor = GameObject.Find("Player_Gulgor");

        gulgorPlayer = gulgor.GetComponent<Player>();
        gulgorTransform = gulgor.transform;
        gulgorCollider = gulgor.GetComponent<Collider2D>();
        screenFader = GameObject.Find("GameFader").GetComponent<ScreenFader>();
    }
	
	// Update is called once per frame
	void Update () {

    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {                
        if (collider2D == gulgorCollider && gulgorPlayer.pstate == Player.PlayerStates.FALLING)
        {
            // Shifts left so index 4 is always the newest. Example: 0,2,3,5,7 followed by an entry
            // into 11 becomes 2,3,5,7,11.
            for(int i = 0; i < 4; i ++)
            {
                numbersOfPipesEntered[i] = numbersOfPipesEntered[i + 1];
            }
            numbersOfPipesEntered[4] = numberRepresentation;

            if(numbersOfPipesEntered[0] == 2 
                && numbersOfPipesEntered[1] == 3 
                && numbersOfPipesEntered[2] == 5 
                && numbersOfPipesEntered[3] == 7 
                && numbersOfPipesEntered[4] == 11)
            {
                gulgorTransform.position = targetSolved.position;
            }
            else
                StartCoroutine(FadeINWaitAndOutAndReposition());
        }
    }

    IEnumerator FadeINWaitAndOutAndReposition()
    {
        // Drops the player 10 units out of view, fades for one second, places them 2 units above
        // target, and after another second snaps them onto it.
        gulgorTransform.position = gulgorTransform.position + new Vector3(0, -10f, 0);

        screenFader.FadeIN();

        yield return new WaitForSeconds(1f);

        screenFader.FadeOUT();

        gulgorTransform.position = target.position + new Vector3(0, 2f, 0);

        yield return new WaitForSeconds(1f);

        gulgorTransform.position = target.position;


        yield return null;
    }

}
