using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Power-up inventory on the object "InventoryHandler". Consuming a power-up takes one from the
/// player's stock and applies its effect; the item buttons show the stock left.
/// </summary>
public class ConsumableItemButtonBehavior : MonoBehaviour
{
    /// <summary>
    /// Item buttons, each named as its Player.stockedPowerUps key (e.g. "condom"). The stock is
    /// written to the Text of child 1, the label InventoryDraggable uses.
    /// </summary>
    public GameObject[] powerUpButtons;

    /// <summary>
    /// One panel per item, named "Panel_" plus the item's name; InventoryDraggable shows it while
    /// the item is selected.
    /// </summary>
    public GameObject[] explanationPanels;

    Player player;

    void Awake()
    {
        player = GameObject.Find("Player_Gulgor").GetComponent<Player>();
    }

    public void ReloadPowerUpUI()
    {
        foreach (GameObject button in powerUpButtons)
        {
            int stock = player.stockedPowerUps[button.name].stock;
            button.transform.GetChild(1).GetComponent<Text>().text = stock.ToString();
            // An item out of stock shows greyed out.
            button.GetComponent<Button>().interactable = stock > 0;
        }
    }

    /// <summary>
    /// powerUp is the dragged item button, named as its stockedPowerUps key. Nothing happens when
    /// it is out of stock.
    /// </summary>
    public void ConsumePowerup(GameObject powerUp)
    {
        Player.StockedPowerUp item = player.stockedPowerUps[powerUp.name];
        if (item.stock <= 0)
        {
            return;
        }
        item.stock -= 1;

        // A fixed amount plus a fraction of the maximum; the setters cap the result at the
        // maximum. Example: tampon with MaxHealth 100 gives 50 + 70 health.
        player.Health += item.healthEffectFixed + item.healthEffectPercent * player.MaxHealth;
        player.Energy += item.energyEffectFixed + item.energyEffectPercent * player.MaxEnergy;
        player.lives += item.addLives;

        // Player runs the boost for boostSpeedTimer seconds.
        if (item.boostSpeed)
        {
            player.boostCurrentSpeed = true;
        }

        ReloadPowerUpUI();
    }
}
