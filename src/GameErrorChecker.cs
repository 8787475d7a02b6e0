using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Shows the warning panel (first child) and locks the achievement button until there is an
/// internet connection and the player is signed in.
/// </summary>
public class GameErrorChecker : MonoBehaviour {

    private GameObject errorObject;
    private PlayManager playManager;
    private Text errorText;

    public string noInternet;
    public string noGooglePlay;
    public Button btnAchievement, btnStore;

	// Use this for initialization
	void Start () {
        errorObject = transform.GetChild(0).gameObject;
        if (GameObject.FindGameObjectWithTag("PlayManager") != null)
        {
            playManager = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
        }
        
        // The warning text must be the first child of the warning panel.
        errorText = errorObject.transform.GetChild(0).GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
        // The connection is checked before sign-in, so with neither one the no-internet text is
        // shown. Without a PlayManager no answer can come, as with no connection.
        if (playManager == null || !playManager.hasInternetConnection)
        {
            errorObject.SetActive(true);
            btnAchievement.interactable = false;
            errorText.text = noInternet;
        }
        else
        {
            if (!PlayManager.isAuthenticated)
            {
                errorObject.SetActive(true);
                btnAchievement.interactable = false;
                errorText.text = noGooglePlay;
            }
            else
            {
                btnAchievement.interactable = true;
                errorObject.SetActive(false);
            }
        }
	}
}
