using UnityEngine;
using UnityEngine.UI;
using Billing;

/// <summary>
/// Real-money store on the object "StoreManager". It lists its products with the billing service
/// and shows their prices. Before each buy the StoreOptions row sets the grant sizes (SlimeValue,
/// BonesValue...); a paid purchase adds them to the UserDataHandler's bought counts, which a new
/// game starts with, and the no-ads products set removeAds. Every purchase, paid or not, clears the
/// grant sizes and shows the row's image and name with the result.
/// </summary>
public class StoreManager : MonoBehaviour
{
    public string consumable_slimeCan = "consumable_slimeCan";
    public string consumable_slimeBucket = "consumable_slimeBucket";
    public string consumable_slimeCauldron = "consumable_slimeCauldron";
    public string consumable_slimeChest = "consumable_slimeChest";

    public string consumable_bones = "consumable_bones";
    public string consumable_trash = "consumable_trash";
    public string consumable_cig = "consumable_cig";
    public string consumable_clothes = "consumable_clothes";
    public string consumable_condom = "consumable_condom";
    public string consumable_napkin = "consumable_napkin";
    public string consumable_poo = "consumable_poo";
    public string consumable_tampon = "consumable_tampon";

    public string consumable_bones_99 = "consumable_bones_99";
    public string consumable_trash_99 = "consumable_trash_99";
    public string consumable_cig_99 = "consumable_cig_99";
    public string consumable_clothes_99 = "consumable_clothes_99";
    public string consumable_condom_99 = "consumable_condom_99";
    public string consumable_napkin_99 = "consumable_napkin_99";
    public string consumable_poo_99 = "consumable_poo_99";
    public string consumable_tampon_99 = "consumable_tampon_99";
    public string consumable_all_99 = "consumable_all_99";

    public string nonconsumable_disableAds = "nonconsumable_disableAds";
    public string nonconsumable_disableCan = "nonconsumable_disableCan";

    public bool removeAds;

    public float SlimeValue;
    public int BonesValue;
    public int TrashValue;
    public int CigValue;
    public int ClothesValue;
    public int CondomValue;
    public int NapkinValue;
    public int PooValue;
    public int TamponValue;

    // Shows which item a purchase was for and how it ended.
    public GameObject purchaseResultPanel;
    public Image purchaseResultImage;
    public Text purchaseResultText;

    void Awake()
    {
        string[] consumables = {
            consumable_slimeCan, consumable_slimeBucket, consumable_slimeCauldron, consumable_slimeChest,
            consumable_bones, consumable_trash, consumable_cig, consumable_clothes,
            consumable_condom, consumable_napkin, consumable_poo, consumable_tampon,
            consumable_bones_99, consumable_trash_99, consumable_cig_99, consumable_clothes_99,
            consumable_condom_99, consumable_napkin_99, consumable_poo_99, consumable_tampon_99,
            consumable_all_99 };

        foreach (string productId in consumables)
        {
            BillingService.Register(productId, ProductType.Consumable);
        }
        BillingService.Register(nonconsumable_disableAds, ProductType.NonConsumable);
        BillingService.Register(nonconsumable_disableCan, ProductType.NonConsumable);
    }

    /// <summary>
    /// Empty for a product the store does not list.
    /// </summary>
    public string GetPrice(string productId)
    {
        Product product = BillingService.GetProduct(productId);
        return product != null ? product.price : string.Empty;
    }

    public string GetCurrency(string productId)
    {
        Product product = BillingService.GetProduct(productId);
        return product != null ? product.currency : string.Empty;
    }

    public void BuyConsumable(string productId, Image image, string itemName)
    {
        BillingService.Purchase(productId, (bool paid) => PurchaseEnded(paid, false, image, itemName));
    }

    public void BuyNonConsumable(string productId, Image image, string itemName)
    {
        BillingService.Purchase(productId, (bool paid) => PurchaseEnded(paid, true, image, itemName));
    }

    void PurchaseEnded(bool paid, bool isNoAds, Image image, string itemName)
    {
        if (paid)
        {
            UserDataHandler userDataHandler = GameObject.FindGameObjectWithTag("UserDataHandler").GetComponent<UserDataHandler>();
            userDataHandler.bought_slime += SlimeValue;
            userDataHandler.bought_bones += BonesValue;
            userDataHandler.bought_trash += TrashValue;
            userDataHandler.bought_cig += CigValue;
            userDataHandler.bought_clothes += ClothesValue;
            userDataHandler.bought_condom += CondomValue;
            userDataHandler.bought_nappy += NapkinValue;
            userDataHandler.bought_poo += PooValue;
            userDataHandler.bought_tampon += TamponValue;

            // Both non-consumables remove the ads; the can one also carries a slime grant.
            if (isNoAds)
            {
                removeAds = true;
            }
        }

        // The row sets only its own grant sizes before the next buy, so all are cleared here.
        SlimeValue = 0;
        BonesValue = 0;
        TrashValue = 0;
        CigValue = 0;
        ClothesValue = 0;
        CondomValue = 0;
        NapkinValue = 0;
        PooValue = 0;
        TamponValue = 0;

        purchaseResultPanel.SetActive(true);
        purchaseResultImage.sprite = image.sprite;
        purchaseResultText.text = paid ? itemName + " purchased." : itemName + " was not purchased.";
    }
}
