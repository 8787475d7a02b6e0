using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// One save slot button; an empty dataPath means the slot holds no save yet.
/// </summary>
public class DataButton : MonoBehaviour {

    private GameDataHandler gameDataHandler;
    private Button myButton;
    private Text text;

    public GameObject overwriteConfirmation;

    public int buttonIndex;

    public string dataPath;
    public string invPath;

    public int currentMapNumber;

    public bool isPressed;


    public bool completedGame;


    void Awake()
    {
        gameDataHandler = GameObject.FindGameObjectWithTag( "GameDataHandler" ).GetComponent <GameDataHandler>();
        myButton = GetComponent<Button>();

        text = GetComponentInChildren<Text>( );
    }

    void Start()
    {
        // Only the empty label is set here; a filled slot keeps whatever text it already shows.
        if ( dataPath.Equals( string.Empty ) )
        {
            text.text = "Empty Slot";
        }
    }

    void Update ()
    {
        if ( overwriteConfirmation != null )
        {
            // Disables the slot while the overwrite dialog is open, so a second save cannot
            // replace the remembered target button.
            if ( overwriteConfirmation.activeInHierarchy )
            {
                myButton.interactable = false;
            }
            else
            {
                myButton.interactable = true;
            }
        }
    }

    public void Saved()
    {
        gameDataHandler.SaveButton( myButton );
    }

    public void Load ()
    {
        // Only raises a flag; loading itself happens wherever isPressed is read.
        isPressed = true;
    }
}
