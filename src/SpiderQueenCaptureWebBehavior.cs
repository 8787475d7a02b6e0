/*
 * Holds the player inside the queen's web. While this animator is in SpiderQueen_WebCapture,
 * Update pins the player 0.25 units below the web each frame, and RellocateGulgor drops the player
 * to a fixed height of -6, keeping x and z.
 */
using UnityEngine;

public class SpiderQueenCaptureWebBehavior : MonoBehaviour
{
    private Player gulgorPlayer;
    private Animator animator;

    void Start()
    {
        gulgorPlayer = GameObject.Find("Player_Gulgor").GetComponent<Player>();
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("SpiderQueen_WebCapture"))
        {
            gulgorPlayer.transform.position = new Vector3(transform.position.x, transform.position.y - 0.25f, transform.position.z);
        }
    }

    public void RellocateGulgor()
    {
        gulgorPlayer.gameObject.transform.position = new Vector3(gulgorPlayer.gameObject.transform.position.x, -6.00f, gulgorPlayer.gameObject.transform.position.z);
    }
}
