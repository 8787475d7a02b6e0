/*
 * Runs a breaking-floor sequence. A player entry sets isInside, and from then on Update keeps the
 * player in TRANSITIONING and triggers the break animation once. When that animation passes 90
 * percent, the player is set to DONETRANSITIONING, one object is swapped for another and the
 * platform deactivates. If the snake boss health in GameData is already zero or below at Start,
 * the swap happens at once.
 */
using UnityEngine;

public class DestructiblePlatform : MonoBehaviour
{
    public bool isInside;

    public GameObject toBeDeactived;
    public GameObject toBeActivated;

    public AudioClip groundBreak;

    AudioSource audioSource;

    Animator anim;
    bool playAnimation;
    Player player;
    GameData gameData;

    void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();

        anim = GetComponent<Animator>();
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();

        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
      if(gameData.data.boss_snake_health <= 0)
      {
        toBeActivated.SetActive(true);
        toBeDeactived.SetActive(false);
        gameObject.SetActive(false);
      }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.name.Equals("Player_Gulgor"))
        {
            // Nothing here clears isInside, so once the player enters, the player state is forced
            // every frame until the platform deactivates.
            isInside = true;
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (isInside)
        {
            player.pstate = Player.PlayerStates.TRANSITIONING;
            // playAnimation makes sure the play trigger is set only once, even though isInside
            // stays true.
            if (!playAnimation)
            {
                playAnimation = true;

                anim.SetTrigger("play");
            }
        }

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("anim_destructiblePlatform"))
        {
            // Above 0.9 the animation counts as finished, and the player is released slightly
            // before the clip ends.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9f)
            {
                player.pstate = Player.PlayerStates.DONETRANSITIONING;
                toBeActivated.SetActive(true);
                toBeDeactived.SetActive(false);
                gameObject.SetActive(false);
            }
        }



    }

    public void PlaySound()
    {
        audioSource.PlayOneShot(groundBreak);
    }
}
