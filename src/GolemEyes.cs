using UnityEngine;

public class GolemEyes : MonoBehaviour
{
    private SpriteRenderer spriteRender;

    private Enemy enemy;

    private Animator anim;

    private void Awake()
    {
        spriteRender = GetComponent<SpriteRenderer>();
        enemy = GetComponentInParent<Enemy>();
        anim = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The flash is only triggered from the "Empty" state, so it isn't restarted while isHit
        // stays true over several frames. There is no flash once health is 0.
        if (enemy.isHit && enemy.health > 0)

        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
            {
                anim.SetTrigger("hit");
            }
             
        }

        

    }
}
