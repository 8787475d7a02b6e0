/*
 * Shows the player's current attack mode as "MELEE" or "RANGED". When the mode changes, the text
 * is reset to opaque white and the time is recorded. More than one second later, alpha drops by
 * Time.deltaTime each frame, so it fades in about one more second at normal time scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SwitchingImage : MonoBehaviour
{
    public Image weaponImage;
    public Sprite [] weaponSprite;

    public Text weaponText;

    Player player;
    DateTime lastWeaponChanged;

    // Use this for initialization
    void Awake ()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (player.attackstate == Player.PlayerAttackState.MELEE &&
            weaponText.text != "MELEE")
        {
            weaponText.text = "MELEE";
            lastWeaponChanged = DateTime.Now;
            weaponText.color = Color.white;
        }
        else if (player.attackstate == Player.PlayerAttackState.RANGE &&
            weaponText.text != "RANGED")
        {
            weaponText.text = "RANGED";
            lastWeaponChanged = DateTime.Now;
            weaponText.color = Color.white;
        }

        // The one-second hold uses wall-clock DateTime and is not affected by Time.timeScale, but
        // the fade uses scaled deltaTime, so it stops while timeScale is 0. Alpha is not clamped
        // and keeps falling below zero.
        if (DateTime.Now - lastWeaponChanged > TimeSpan.FromSeconds(1))
        {
            weaponText.color -= new Color(0.0f, 0.0f, 0.0f, Time.deltaTime);
        }
    }
}
