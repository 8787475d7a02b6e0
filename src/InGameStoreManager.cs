using System.Collections;
using UnityEngine;

/// <summary>
/// In-game slime store on the object "InGameStoreManager". Each InGameStoreOption row adds its
/// price into slimeCost and its count into an additional* field. Buy spends the slime points,
/// hands the items to the player, then raises resetValue for one frame so every row zeroes itself.
/// </summary>
public class InGameStoreManager : MonoBehaviour
{
    public bool resetValue;

    public float slimeCost;
    public float currentSlimePoints;
    public float newSlimePoints;

    public int additionalBones;
    public int additionalCig;
    public int additionalClothes;
    public int additionalCondom;
    public int additionalNapkin;
    public int additionalPoo;
    public int additionalTampon;
    public int additionalTrash;

    Player player;

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
    }

    void Update()
    {
        // The rows work out newSlimePoints from this.
        currentSlimePoints = UnlockableSkill.RemainingAquiredPoints;
    }

    /// <summary>
    /// Called by the store's buy button. Nothing is bought when no row is chosen or the points
    /// left do not cover the cost.
    /// </summary>
    public void Buy()
    {
        if (slimeCost <= 0 || slimeCost > UnlockableSkill.RemainingAquiredPoints)
        {
            return;
        }

        // The total drops too, because a save keeps only the total and works out the points left
        // from the skill allocations.
        UnlockableSkill.totalAquiredPoints -= slimeCost;
        UnlockableSkill.RemainingAquiredPoints -= slimeCost;

        player.stockedPowerUps["bones"].stock += additionalBones;
        player.stockedPowerUps["cigarette"].stock += additionalCig;
        player.stockedPowerUps["clothes"].stock += additionalClothes;
        player.stockedPowerUps["condom"].stock += additionalCondom;
        player.stockedPowerUps["nappy"].stock += additionalNapkin;
        player.stockedPowerUps["poo"].stock += additionalPoo;
        player.stockedPowerUps["tampon"].stock += additionalTampon;
        player.stockedPowerUps["rubbish"].stock += additionalTrash;
        GameObject.Find("InventoryHandler").GetComponent<ConsumableItemButtonBehavior>().ReloadPowerUpUI();

        StartCoroutine(ResetRows());
    }

    IEnumerator ResetRows()
    {
        resetValue = true;
        // Held for a whole frame, so every row's Update sees it once.
        yield return null;
        resetValue = false;
    }
}
