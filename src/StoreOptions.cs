/*
 * Drives one row of the in-game store: it shows the live price and currency for one product, lets
 * the player step a quantity between 1 and 99, and sends the purchase to StoreManager. Start finds
 * the managers in the scene, reads the row's name, icon and purchase button from fixed child
 * positions, and records the base cost and base slime amount. Update keeps finding the managers
 * until they exist, sets the +/- buttons from the quantity text, locks the ad-removal button once
 * ads are removed, and copies price and currency strings for the product chosen by the enum
 * fields. IncrementPieces and DecrementPieces grow or shrink the running totals by those base
 * amounts. PurchaseProduct sets the values StoreManager reads, calls its buy method, and then
 * resets the row to quantity 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreOptions : MonoBehaviour
{
    /// <summary>
    /// Any value set in the Inspector is replaced in Start by the text of child 1, and that text is
    /// the name passed to the buy calls.
    /// </summary>
    public string itemName;

    /// <summary>
    /// Running slime total for the chosen quantity; it grows by slimeValueHolder on each increment
    /// and is written to manager.SlimeValue when a slime or NO_ADS_CAN product is bought.
    /// </summary>
    public float slimeValue;
    /// <summary>
    /// Base slime amount for one piece, captured in Start before any increment; PurchaseProduct
    /// restores slimeValue to it.
    /// </summary>
    private float slimeValueHolder;

    /// <summary>
    /// Running cost for the chosen quantity, kept rounded to two decimals after every change.
    /// </summary>
    public float costDefault;
    /// <summary>
    /// Rounded base cost for one piece, captured in Start; each step adds or removes it, and
    /// PurchaseProduct restores costDefault to it.
    /// </summary>
    private float costDefaultHolder;

    /// <summary>
    /// Chooses which of the three fields below is read; for SLIME only slimeType matters, for
    /// CONSUMMABLE only consummableType, and for UTILITY only utilityType. NONE matches no case, so
    /// no price is shown and a purchase only resets the row.
    /// </summary>
    public ItemType itemType;
    public ConsummableType consummableType;
    public SlimeType slimeType;
    public UtilityType utilityType;

    public enum ItemType
    {
        NONE,
        SLIME,
        CONSUMMABLE,
        UTILITY
    };

    /// <summary>
    /// ALL sets a price only when consummableToMax is true, but buying it always sets all eight
    /// values to 99.
    /// </summary>
    public enum ConsummableType
    {
        NONE,
        BONES,
        CIG,
        TRASH,
        TAMPON,
        CLOTHES,
        NAPPY,
        POO,
        CONDOM,
        ALL
    };

    public enum SlimeType
    {
        NONE,
        CAN,
        BUCKET,
        CAULDRON,
        CHEST
    };

    public enum UtilityType
    {
        NONE,
        NO_ADS,
        NO_ADS_CAN
    };

    /// <summary>
    /// Stays null until a GameObject named "StoreManager" exists; Update skips all price and lock
    /// work until then, and PurchaseProduct calls it without a null check.
    /// </summary>
    public StoreManager manager;

    public Text itemCurrency;

    /// <summary>
    /// Enabled or disabled every frame from the quantity in inputField, so the 1 to 99 range is
    /// kept only through these buttons.
    /// </summary>
    public Button btnAdd;
    public Button btnSub;
    /// <summary>
    /// Not set in the Inspector; Start takes it from child 0 of child 4, so reordering the row's
    /// children breaks the lookup.
    /// </summary>
    Button btnPurchase;

    /// <summary>
    /// Shows the store's price string, overwritten each frame once a product is matched;
    /// costDefault is never written here.
    /// </summary>
    public InputField costField;
    /// <summary>
    /// Holds the quantity as text; IncrementPieces and DecrementPieces parse it with int.Parse,
    /// which throws on empty or non-numeric text.
    /// </summary>
    public InputField inputField;

    Image myImage;
    PlayManager playManager;

    /// <summary>
    /// Chooses the _99 product ids instead of the regular ones for consumables, both for the
    /// displayed price and for the purchase.
    /// </summary>
    public bool consummableToMax;

	// Use this for initialization
	void Start ()
    {
        // Looks the store up by object name; if it does not exist yet, manager stays null and
        // Update keeps looking.
        if (GameObject.Find("StoreManager") != null)
        {
            manager = GameObject.Find("StoreManager").GetComponent<StoreManager>();
        }

        // Needs the row to have at least five children, with the button as the first child of the
        // fifth one.
        btnPurchase = transform.GetChild(4).transform.GetChild(0).GetComponent<Button>();

        if (GameObject.FindGameObjectWithTag("PlayManager") != null)
        {
            playManager = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
        }

        // Rounds to cents, e.g. 1.999 becomes 199.9, rounds to 200 and ends as 2.00; Mathf.Round
        // sends an exact half to the even integer, so 0.125 gives 12 and ends as 0.12.
        costDefault = Mathf.Round(costDefault * 100f) / 100f;
        // Both holders must be taken after rounding and before any increment, since every step and
        // the reset after a purchase are based on them.
        costDefaultHolder = costDefault;
        slimeValueHolder = slimeValue;

        // Without a StoreManager yet, Update locks the ad removal button once it is found.
        if (manager != null && manager.removeAds && itemType == ItemType.UTILITY)
        {
            btnPurchase.interactable = false;
        }

        // Child 1 provides the name and child 0 the icon; both go to every BuyConsumable and
        // BuyNonConsumable call.
        itemName = transform.GetChild(1).GetComponent<Text>().text;
        myImage = transform.GetChild(0).GetComponent<Image>();
	}

    // Update is called once per frame
    void Update()
    {
        // Retries the scene lookup each frame while the reference is null, so a manager that
        // appears after this row started is still picked up.
        if (playManager == null && GameObject.FindGameObjectWithTag("PlayManager") != null)
        {
            playManager = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
        }

        if (manager == null && GameObject.Find("StoreManager") != null)
        {
            manager = GameObject.Find("StoreManager").GetComponent<StoreManager>();
        }

        // Empty or non-numeric text leaves the buttons as they are.
        if (inputField.text.Equals("1"))
        {
            // At 1 the minus button turns off so DecrementPieces cannot take the quantity to 0.
            btnAdd.interactable = true;
            btnSub.interactable = false;
        }
        else if (int.TryParse(inputField.text, out int pieces) && pieces > 1 && pieces < 99)
        {
            btnAdd.interactable = true;
            btnSub.interactable = true;
        }
        else if (inputField.text.Equals("99"))
        {
            // At 99 only the plus button is turned off; the minus button keeps the state it had at
            // 98, which was enabled.
            btnAdd.interactable = false;
        }

        // The ad lock and the prices wait until a StoreManager is found.
        if (manager == null)
        {
            return;
        }

        // Checked every frame, not only in Start, so buying ad removal during the session locks
        // the button as soon as manager.removeAds turns true.
        if (manager.removeAds && itemType == ItemType.UTILITY)
        {
            btnPurchase.interactable = false;
        }

        // Copies both strings from StoreManager each frame for the product id picked by the enums;
        // a combination with no matching case leaves the texts as they were.
        switch (itemType)
        {
            case ItemType.SLIME:
                switch (slimeType)
                {
                    case SlimeType.CAN:
                        itemCurrency.text = manager.GetCurrency(manager.consumable_slimeCan);
                        costField.text = manager.GetPrice(manager.consumable_slimeCan);
                        break;

                    case SlimeType.BUCKET:
                        itemCurrency.text = manager.GetCurrency(manager.consumable_slimeBucket);
                        costField.text = manager.GetPrice(manager.consumable_slimeBucket);
                        break;

                    case SlimeType.CAULDRON:
                        itemCurrency.text = manager.GetCurrency(manager.consumable_slimeCauldron);
                        costField.text = manager.GetPrice(manager.consumable_slimeCauldron);
                        break;

                    case SlimeType.CHEST:
                        itemCurrency.text = manager.GetCurrency(manager.consumable_slimeChest);
                        costField.text = manager.GetPrice(manager.consumable_slimeChest);
                        break;
                }
                break;

            case ItemType.CONSUMMABLE:
                // For each consumable kind, consummableToMax picks between the regular id and its
                // _99 id, and the same pair is used in PurchaseProduct.
                switch (consummableType)
                {
                    case ConsummableType.BONES:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_bones);
                            costField.text = manager.GetPrice(manager.consumable_bones);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_bones_99);
                            costField.text = manager.GetPrice(manager.consumable_bones_99);
                        }
                        break;

                    case ConsummableType.TRASH:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_trash);
                            costField.text = manager.GetPrice(manager.consumable_trash);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_trash_99);
                            costField.text = manager.GetPrice(manager.consumable_trash_99);
                        }
                        break;

                    case ConsummableType.CIG:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_cig);
                            costField.text = manager.GetPrice(manager.consumable_cig);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_cig_99);
                            costField.text = manager.GetPrice(manager.consumable_cig_99);
                        }
                        break;

                    case ConsummableType.CLOTHES:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_clothes);
                            costField.text = manager.GetPrice(manager.consumable_clothes);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_clothes_99);
                            costField.text = manager.GetPrice(manager.consumable_clothes_99);
                        }
                        break;

                    case ConsummableType.CONDOM:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_condom);
                            costField.text = manager.GetPrice(manager.consumable_condom);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_condom_99);
                            costField.text = manager.GetPrice(manager.consumable_condom_99);
                        }
                        break;

                    // NAPPY maps to the napkin product ids, both here and in PurchaseProduct.
                    case ConsummableType.NAPPY:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_napkin);
                            costField.text = manager.GetPrice(manager.consumable_napkin);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_napkin_99);
                            costField.text = manager.GetPrice(manager.consumable_napkin_99);
                        }
                        break;

                    case ConsummableType.POO:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_poo);
                            costField.text = manager.GetPrice(manager.consumable_poo);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_poo_99);
                            costField.text = manager.GetPrice(manager.consumable_poo_99);
                        }
                        break;

                    case ConsummableType.TAMPON:
                        if (!consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_tampon);
                            costField.text = manager.GetPrice(manager.consumable_tampon);
                        }
                        else
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_tampon_99);
                            costField.text = manager.GetPrice(manager.consumable_tampon_99);
                        }
                        break;

                    case ConsummableType.ALL:
                        // Without consummableToMax there is no case here, so the ALL row keeps
                        // whatever text it had in the Inspector.
                        if (consummableToMax)
                        {
                            itemCurrency.text = manager.GetCurrency(manager.consumable_all_99);
                            costField.text = manager.GetPrice(manager.consumable_all_99);
                        }
                        break;
                }
                break;

            case ItemType.UTILITY:
                // Sets prices only; the lock on the purchase button is handled above.
                switch (utilityType)
                {
                    case UtilityType.NO_ADS:
                        itemCurrency.text = manager.GetCurrency(manager.nonconsumable_disableAds);
                        costField.text = manager.GetPrice(manager.nonconsumable_disableAds);
                        break;

                    case UtilityType.NO_ADS_CAN:
                        itemCurrency.text = manager.GetCurrency(manager.nonconsumable_disableCan);
                        costField.text = manager.GetPrice(manager.nonconsumable_disableCan);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Adds one base step to both totals and one to the quantity text. Example: base cost 0.99 at
    /// quantity 1 gives 1.98 and text "2". There is no upper check here; the 99 cap holds only
    /// because Update disables btnAdd.
    /// </summary>
    public void IncrementPieces()
    {
        int numToIncrement = int.Parse(inputField.text);
        costDefault += costDefaultHolder;
        slimeValue += slimeValueHolder;
        // Rounding after every step stops float error from building up over many additions, e.g.
        // repeated 0.1 steps stay on whole cents.
        costDefault = Mathf.Round(costDefault * 100f) / 100f;
        numToIncrement++;
        inputField.text = numToIncrement.ToString();
    }

    /// <summary>
    /// Mirror of IncrementPieces: takes one base step off both totals and one off the quantity; the
    /// floor of 1 holds only because Update disables btnSub at "1".
    /// </summary>
    public void DecrementPieces()
    {
        int numToDecrement = int.Parse(inputField.text);
        costDefault -= costDefaultHolder;
        slimeValue -= slimeValueHolder;
        costDefault = Mathf.Round(costDefault * 100f) / 100f;
        numToDecrement--;
        inputField.text = numToDecrement.ToString();
    }

    /// <summary>
    /// Values are written to the manager before each buy call, so the manager reads the settings of
    /// this purchase. Consumable values are fixed per product and do not depend on the quantity in
    /// inputField; only slime products and NO_ADS_CAN pass the running slimeValue.
    /// </summary>
    public void PurchaseProduct()
    {
        switch (itemType)
        {
            case ItemType.SLIME:
                switch (slimeType)
                {
                    case SlimeType.CAN:
                        // Passes the total for the chosen quantity, e.g. a base of 10 at quantity
                        // 3 sends 30.
                        manager.SlimeValue = slimeValue;
                        manager.BuyConsumable(manager.consumable_slimeCan, myImage, itemName);
                        break;

                    case SlimeType.BUCKET:
                        manager.SlimeValue = slimeValue;
                        manager.BuyConsumable(manager.consumable_slimeBucket, myImage, itemName);
                        break;

                    case SlimeType.CAULDRON:
                        manager.SlimeValue = slimeValue;
                        manager.BuyConsumable(manager.consumable_slimeCauldron, myImage, itemName);
                        break;

                    case SlimeType.CHEST:
                        manager.SlimeValue = slimeValue;
                        manager.BuyConsumable(manager.consumable_slimeChest, myImage, itemName);
                        break;
                }
                break;

            case ItemType.CONSUMMABLE:
                switch (consummableType)
                {
                    case ConsummableType.BONES:
                        // Each consumable kind uses its own fixed value for the regular product
                        // and 99 for its _99 product, always together with the matching product
                        // id.
                        if (!consummableToMax)
                        {
                            manager.BonesValue = 2;
                            manager.BuyConsumable(manager.consumable_bones, myImage, itemName);
                        }
                        else
                        {
                            manager.BonesValue = 99;
                            manager.BuyConsumable(manager.consumable_bones_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.TRASH:
                        if (!consummableToMax)
                        {
                            manager.TrashValue = 4;
                            manager.BuyConsumable(manager.consumable_trash, myImage, itemName);
                        }
                        else
                        {
                            manager.TrashValue = 99;
                            manager.BuyConsumable(manager.consumable_trash_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.CIG:
                        if (!consummableToMax)
                        {
                            manager.CigValue = 8;
                            manager.BuyConsumable(manager.consumable_cig, myImage, itemName);
                        }
                        else
                        {
                            manager.CigValue = 99;
                            manager.BuyConsumable(manager.consumable_cig_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.CLOTHES:
                        if (!consummableToMax)
                        {
                            manager.ClothesValue = 4;
                            manager.BuyConsumable(manager.consumable_clothes, myImage, itemName);
                        }
                        else
                        {
                            manager.ClothesValue = 99;
                            manager.BuyConsumable(manager.consumable_clothes_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.CONDOM:
                        if (!consummableToMax)
                        {
                            manager.CondomValue = 3;
                            manager.BuyConsumable(manager.consumable_condom, myImage, itemName);
                        }
                        else
                        {
                            manager.CondomValue = 99;
                            manager.BuyConsumable(manager.consumable_condom_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.NAPPY:
                        if (!consummableToMax)
                        {
                            manager.NapkinValue = 4;
                            manager.BuyConsumable(manager.consumable_napkin, myImage, itemName);
                        }
                        else
                        {
                            manager.NapkinValue = 99;
                            manager.BuyConsumable(manager.consumable_napkin_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.POO:
                        if (!consummableToMax)
                        {
                            manager.PooValue = 8;
                            manager.BuyConsumable(manager.consumable_poo, myImage, itemName);
                        }
                        else
                        {
                            manager.PooValue = 99;
                            manager.BuyConsumable(manager.consumable_poo_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.TAMPON:
                        if (!consummableToMax)
                        {
                            manager.TamponValue = 3;
                            manager.BuyConsumable(manager.consumable_tampon, myImage, itemName);
                        }
                        else
                        {
                            manager.TamponValue = 99;
                            manager.BuyConsumable(manager.consumable_tampon_99, myImage, itemName);
                        }
                        break;

                    case ConsummableType.ALL:
                        // Sets all eight values to 99 even when consummableToMax is false,
                        // although the product id is always consumable_all_99.
                        manager.BonesValue = 99;
                        manager.TrashValue = 99;
                        manager.CigValue = 99;
                        manager.ClothesValue = 99;
                        manager.CondomValue = 99;
                        manager.NapkinValue = 99;
                        manager.PooValue = 99;
                        manager.TamponValue = 99;
                        manager.BuyConsumable(manager.consumable_all_99, myImage, itemName);
                        break;
                }
                break;

            case ItemType.UTILITY:
                switch (utilityType)
                {
                    case UtilityType.NO_ADS:
                        // Sets no value on the manager before buying; ad removal goes through
                        // BuyNonConsumable like NO_ADS_CAN below.
                        manager.BuyNonConsumable(manager.nonconsumable_disableAds, myImage, itemName);
                        break;

                    case UtilityType.NO_ADS_CAN:
                        manager.SlimeValue = slimeValue;
                        manager.BuyNonConsumable(manager.nonconsumable_disableCan, myImage, itemName);
                        break;
                }
                break;
        }

        // Runs after every branch, including one that matched nothing, so the row goes back to
        // quantity 1 and base totals; on the next Update the "1" text disables btnSub again.
        slimeValue = slimeValueHolder;
        costDefault = costDefaultHolder;
        inputField.text = "1";
    }
}
