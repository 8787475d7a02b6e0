/*
 * Trigger zone that hides the attack interface while the collider named Player_Gulgor is inside
 * and shows it again on exit.
 */
using UnityEngine;

public class WeaponsDisablingArea : MonoBehaviour 
{
    public GameObject attackInterface;
    


    public void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.name == "Player_Gulgor")
        {
            attackInterface.SetActive(false);
        }
    }

    public void OnTriggerExit2D(Collider2D collider2D)
    {
        if (collider2D.name == "Player_Gulgor")
        {
            attackInterface.SetActive(true);
        }
    }

}
