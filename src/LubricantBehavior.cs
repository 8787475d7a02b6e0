using UnityEngine;

public class LubricantBehavior : MonoBehaviour
{
    public KartGulgorController kartGulgorController;
    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.name.Equals("Player_Gulgor"))
        {
            // Touching the lubricant grants kart access; it is never revoked here.
            kartGulgorController.canAccess = true;
        }
    }
}
