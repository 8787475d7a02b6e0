/*
 * Ties the boss-room ladder and the teleporter object to the saved spider boss health. If the boss
 * is already dead at load, the ladder child is placed at endPosition and the teleporter is shown
 * at once. Otherwise the teleporter is kept hidden until the boss health reaches zero, the "play"
 * trigger runs the ladder animation, and anim_ladder_down passes 90%.
 */
using UnityEngine;

public class SpiderQueenLadderController : MonoBehaviour
{
    public Vector3 endPosition;
    public GameObject objectToBeActivated;
    public GameObject childLadder;
    private GameData gameData;
    private Animator anim;
    private bool playAnim;
    //disabling teleporter until after we play anim
    public bool stopTeleporter;

    void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        // Replaces any inspector value with the first child, so the object needs at least one
        // child.
        childLadder = transform.GetChild(0).gameObject;
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        if (gameData.data.boss_spider_health <= 0)
        {
            childLadder.transform.localPosition = endPosition;
            anim.enabled = false;
            objectToBeActivated.SetActive(true);
        }
        else
        {
            stopTeleporter = true;
            objectToBeActivated.SetActive(false);  
        }
    }

    void Update()
    {
        //ts trigger ladder transformation
        if (gameData.data.boss_spider_health <= 0 && !playAnim)
        {
            // playAnim makes the trigger fire only once.
            playAnim = true;
            anim.SetTrigger("play");
        }

        //disable teleporter tiem unless animation is playing && done
        if (stopTeleporter)
        {
            // Re-hidden every frame while the flag is set, so a teleporter switched on elsewhere
            // stays hidden until the animation finishes.
            objectToBeActivated.SetActive(false);
        }

        //teleport byebye when animation is over 
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("anim_ladder_down"))
        {
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > .9f)
            {
                anim.enabled = false;
                stopTeleporter = false;
                objectToBeActivated.SetActive(true);
            }
        }
    }
}
