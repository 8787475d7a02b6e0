/*
 * Drives a boss health bar each frame. When a LevelHandler object exists, the bar follows the
 * first IHealth among the active level's children that still has health. Otherwise it follows the
 * first living object in bossesInEndless, in array order. The fill amount is the ratio of current
 * to max health.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthDisplayMeter : MonoBehaviour
{
    private LevelHandler levelHandler; //to only be used in story mode, not in endless mode

    public GameObject healthBarHolder;
    public Image meter;
    private float originalMeterX, originalMeterLength;
    public GameObject[] bossesInEndless;

    void Start()
    {
        // The lookup is by object name; if nothing is called LevelHandler, the field stays null
        // and Update takes the bossesInEndless path instead.
        if (GameObject.Find("LevelHandler") != null)
        {
            levelHandler = GameObject.Find("LevelHandler").GetComponent<LevelHandler>();
        }
    }
    void Update()
    {
        if (levelHandler != null)
        {
            GameObject current_level = levelHandler.levels[levelHandler.activeLevel];

            IHealth[] healthyActors = current_level.GetComponentsInChildren<IHealth>();
            if (healthyActors != null && healthyActors.Length > 0)
            {
                foreach (IHealth actor in healthyActors)
                {
                    // Actors at zero health are passed over so a defeated enemy does not keep the
                    // bar, and the break makes the first living one win.
                    if ((actor.CurrentHealth > 0))
                    {
                        healthBarHolder.SetActive(true);
                        float percentageHealth = actor.CurrentHealth / actor.MaxHealth;
                        // fillAmount expects 0 to 1, so a full-health boss fills the image and one
                        // at half health fills half of it.
                        meter.fillAmount = percentageHealth;
                        break;
                    }
                }
            }
            else
            {
                healthBarHolder.SetActive(false);
            }
        }
        else if (bossesInEndless != null)
        {
            IHealth theEntityInCombat = null;
            foreach (GameObject i in bossesInEndless)
            {
                if (i.GetComponent<IHealth>().CurrentHealth > 0)
                {
                    theEntityInCombat = i.GetComponent<IHealth>();
                    break;
                }
            }
            if (theEntityInCombat != null && theEntityInCombat.CurrentHealth > 0)
            {
                healthBarHolder.SetActive(true);
                float percentageHealth = theEntityInCombat.CurrentHealth / theEntityInCombat.MaxHealth;
                meter.fillAmount = percentageHealth;
            }
            else
            {
                healthBarHolder.SetActive(false);
            }

        }
    }
}
