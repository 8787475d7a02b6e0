/*
 * Tracks contact with a matching receptor: recieved is set when a 2D trigger with a same-colored
 * VirusPuzzleReceptorBehavior enters and cleared when one exits. VirusPuzzlePhage polls the flag.
 */
using UnityEngine;

public class VirusPuzzleRecepteeBehavior : MonoBehaviour
{
    public VirusPuzzleReceptorBehavior.ReceptorColor receptorColor;

    public bool recieved = false;

    void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    void OnTriggerEnter2D ( Collider2D collider2D )
    {
        VirusPuzzleReceptorBehavior VPRB = collider2D.GetComponent<VirusPuzzleReceptorBehavior>( );
        if ( VPRB!=null )
        {
            if (VPRB.receptorColor == receptorColor )
            {
                recieved = true;
            }
        }
    }

    void OnTriggerExit2D( Collider2D collider2D )
    {
        // The flag is a single bool, not a count, so any matching receptor leaving clears it, even
        // while another one still overlaps.
        VirusPuzzleReceptorBehavior VPRB = collider2D.GetComponent<VirusPuzzleReceptorBehavior>( );
        if ( VPRB != null )
        {
            if ( VPRB.receptorColor == receptorColor )
            {
                recieved = false;
            }
        }
    }
}
