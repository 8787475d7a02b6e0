/*
 * Leaves a trail of afterimages behind the player: every tenth of a second the next object in
 * shadows is moved to the player's position and given the player's current sprite, cycling round
 * the array.
 */
using System;
using UnityEngine;

public class GulgorShadowHandlerBehavior : MonoBehaviour {

    public GameObject[] shadows;

    public GameObject gulgor;
    SpriteRenderer gulgorSprite;

    int shadowToSetIndex = 0;

    /// <summary>
    /// MinValue makes the first Update place a shadow at once.
    /// </summary>
    DateTime lastShadowSetTime = DateTime.MinValue;

    void Start()
    {
        if (gulgor == null)
        {
            gulgor = GameObject.Find("Player_Gulgor");
        }
        this.gulgorSprite = gulgor.GetComponent<SpriteRenderer>();
    }

    void Update () {
        
        // Uses wall-clock time, so the 0.1 s spacing ignores Time.timeScale and the frame rate.
        if (System.DateTime.Now - this.lastShadowSetTime >= System.TimeSpan.FromSeconds(0.1))
        {
            this.lastShadowSetTime = System.DateTime.Now;

            var shadowSprite = this.shadows[shadowToSetIndex];

            shadowSprite.transform.position = gulgor.transform.position;

            var sRenderer = shadowSprite.GetComponent<SpriteRenderer>();
            // Mirrored when the player has a negative x scale or a non-zero y component in its
            // rotation.
            sRenderer.flipX = (gulgor.transform.localScale.x < 0 ||
                gulgor.transform.rotation.y != 0);

            if (gulgorSprite.enabled)
            {
                sRenderer.enabled = true;
                sRenderer.sprite = gulgorSprite.sprite;
            }
            else
                sRenderer.enabled = false;
            
            //opacity -> 90%
            sRenderer.color = new Color(sRenderer.color.r,
                sRenderer.color.g,
                sRenderer.color.b,
                0.9f);

            this.shadowToSetIndex++;

            // With N shadows each one is refreshed every N × 0.1 s, so 5 shadows trail the last
            // half second; shadows must hold at least one object.
            if (this.shadowToSetIndex >= this.shadows.Length)
            {
                this.shadowToSetIndex = 0;
            }
        }

    }
    /// <summary>
    /// Makes every shadow transparent when the component is enabled, so none shows until the cycle
    /// has placed it.
    /// </summary>
    void OnEnable()
    {
        foreach (var shadowSprite in this.shadows)
        {
            var sRenderer = shadowSprite.GetComponent<SpriteRenderer>();
            sRenderer.color = new Color(sRenderer.color.r,
                sRenderer.color.g,
                sRenderer.color.b,
                0.0f);
        }

    }

}
