/*
 * Drives a sprite's Animator in one of two modes chosen by notAffectedBySpeed. When it is set, the
 * sprite becomes noImage and the "play" trigger fires every delayAnim seconds; otherwise the
 * chosen speed is sent to the "choose" integer every frame.
 */
using UnityEngine;

public class AnimatedAccentsBehavior : MonoBehaviour
{
    Animator anim;

    public enum SpeedBehavior
    {
        NORMAL = 0,
        FAST = 1,
        SLOW = 2,
    }

    public SpeedBehavior speedBehavior;

    public bool notAffectedBySpeed;

    public float delayAnim;
    float delayHolder;

    public SpriteRenderer spriteRender;
    public Sprite noImage;

    int choose;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        spriteRender = GetComponent<SpriteRenderer>();

        if (notAffectedBySpeed == true)
        {
            spriteRender.sprite = noImage;
        }
    }

    void Start()
    {
        // NORMAL, FAST and SLOW map to 1, 2 and 3, so choose stays 0 only in the timed mode, where
        // it is never sent.
        if (notAffectedBySpeed == false)
        {
            switch (speedBehavior)
            {
                case SpeedBehavior.NORMAL:
                    choose = 1;
                    break;
                case SpeedBehavior.FAST:
                    choose = 2;
                    break;
                case SpeedBehavior.SLOW:
                    choose = 3;
                    break;
            }
        }

        delayHolder = delayAnim;
    }

    void Update()
    {
        if (notAffectedBySpeed == true)
        {
            // delayAnim counts down and is refilled from delayHolder, copied in Start; e.g. 1.5
            // fires the trigger about every 1.5 seconds.
            if (delayAnim > 0)
            {
                delayAnim -= Time.deltaTime;
            }
            else
            {
                delayAnim = delayHolder;
                anim.SetTrigger("play");
            }
        }
        else
        {
            anim.SetInteger("choose", choose);
        }
    }
}
