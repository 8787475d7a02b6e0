/*
 * Polls the puzzle each frame until it is solved. The first time exactly three receptees report
 * recieved and exactly three circles sit at rotation 0, it increments the sludgeketon animator's
 * puzzlesSolved, fires puzzleJustSolved and latches puzzleSolved. Its own animator's attached bool
 * mirrors the latch every frame.
 */
using UnityEngine;
using System.Linq;

public class VirusPuzzlePhage : MonoBehaviour {

    public VirusPuzzleRecepteeBehavior[] receptees;

    public VirusPuzzleBehavior[] circles;

    public Animator sludgeketonAnimator;

    private bool puzzleSolved = false;

    void Start () {
	
	}
	
	void Update () {
        if ( !puzzleSolved )
        {
            // These are counts of matches, not array lengths, so with more entries exactly three
            // must match.
            if ( receptees.Where( r => r.recieved ).Count( ) == 3 )
            {
                if ( circles.Where( c => c.rotation == 0 ).Count( ) == 3 )
                {
                    sludgeketonAnimator.SetInteger( "puzzlesSolved", sludgeketonAnimator.GetInteger( "puzzlesSolved" ) + 1 );
                    sludgeketonAnimator.SetTrigger( "puzzleJustSolved" );
                    puzzleSolved = true;
                }
            }
        }
        GetComponent<Animator>( ).SetBool( "attached", puzzleSolved );
	}
}
