using UnityEngine;

public class GameTutorial : MonoBehaviour {

    private GameObject arrowPoint;

	// Use this for initialization
	void Start ()
    {
        arrowPoint = GameObject.Find("Canvas_PlayerInputs");
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Reactivates the input canvas every frame, undoing any hide.
        arrowPoint.SetActive(true);
    }
}
