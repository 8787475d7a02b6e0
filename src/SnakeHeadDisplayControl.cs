/*
 * Switches the snake head display on the boss's state. Once the snake boss health in GameData is
 * zero or below, the sprite shows, toBeDisabled is deactivated and originalLimits is activated.
 * Otherwise the sprite stays hidden.
 */
using UnityEngine;

public class SnakeHeadDisplayControl : MonoBehaviour
{
    public GameObject originalLimits;
    public GameObject toBeDisabled;

    GameData gameData;
    SpriteRenderer spriteRenderer;

    private void Awake()
    {
        gameData = GameObject.FindGameObjectWithTag("GameDataHandler").GetComponent<GameData>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
      if(gameData.data.boss_snake_health <= 0)
      {
        spriteRenderer.enabled = true;
        toBeDisabled.SetActive(false);
        originalLimits.SetActive(true);
      }
      else{
         spriteRenderer.enabled = false;
      }
    }

    // Update is called once per frame
    void Update()
    {
      // Repeating the Start check each frame makes the head appear as soon as the health drops to
      // zero during play, not only on scene load.
      if(gameData.data.boss_snake_health <= 0)
      {
        spriteRenderer.enabled = true;
        toBeDisabled.SetActive(false);
        originalLimits.SetActive(true);
      }
      else{
         spriteRenderer.enabled = false;
      }
    }
}
