/*
 * Hides a scene object at Start when its trimmed uniqueID appears in GameData's loaded
 * item_picked_up, and marks it picked. References are found in Awake and checked in Start; objects
 * present at scene load run their Start only after every Awake, so GameData has loaded by then.
 */
using UnityEngine;

public class ObjectUniqueID : MonoBehaviour
{
    public string uniqueID;

    public bool picked;

    public GameData gameData;

    private string myId;

    private TutorialPlayerController tutPlayerController;

    public bool finalTutorial;

    void Awake()
    {
        if( GameObject.FindGameObjectWithTag( "GameDataHandler" ) != null )
        {
            gameData = GameObject.FindGameObjectWithTag( "GameDataHandler" ).GetComponent<GameData>( );
        }

        if ( GameObject.Find( "TutorialPlayerController" ) != null )
        {
            tutPlayerController = GameObject.Find( "TutorialPlayerController" ).GetComponent<TutorialPlayerController>( );
        }
    }

    void Start()
    {
        if ( GameObject.FindGameObjectWithTag("GameDataHandler") != null )
        {
            // Both sides are trimmed, so stray whitespace in the stored or assigned ID still
            // matches.
            uniqueID = uniqueID.Trim( );

            for ( int i = 0; i < gameData.itemData.item_picked_up.Length; i++ )
            {
                if ( uniqueID.Equals( gameData.itemData.item_picked_up[i].Trim( ) ) )
                {
                    gameObject.SetActive( false );
                    picked = true;

                    // Only for a final-tutorial object in a scene with the controller; its cancel
                    // flag is set when this object was already collected.
                    if ( finalTutorial && tutPlayerController != null )
                    {
                        tutPlayerController.cancel = true;
                    }
                    // The first match is enough; the remaining IDs are not checked.
                    break;
                }
            }
        }
    }
}
