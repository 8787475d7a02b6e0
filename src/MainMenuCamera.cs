/*
 * While move is set, slides this object toward movePoint at speed units per second, stopping
 * exactly on it.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour
{
    public Transform movePoint;
    public float speed;
    public bool move;
	// Update is called once per frame
	void Update ()
    {
        if (move)
        {
            transform.position = Vector3.MoveTowards(transform.position, movePoint.position, speed * Time.deltaTime);
        }
	}
}
