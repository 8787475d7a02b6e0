/*
 * Shows the static slime point totals each frame: collected, used (collected minus remaining) and
 * remaining; e.g. 42 collected and 10 left show "Used: 000032".
 */
using UnityEngine;
using UnityEngine.UI;

public class SlimeTokenCounterBehavior : MonoBehaviour
{
    // Cache 
    public Text collectedSlime,allocatedSlime,balanceSlime;

   
    // Update is called once per frame
    void Update()
    {

        collectedSlime.text = "Collected: " + UnlockableSkill.totalAquiredPoints.ToString("0000000");
        allocatedSlime.text = "Used: " + (UnlockableSkill.totalAquiredPoints - UnlockableSkill.RemainingAquiredPoints).ToString("000000");
        balanceSlime.text = "Left: " + UnlockableSkill.RemainingAquiredPoints.ToString("0000000");
    }
}
