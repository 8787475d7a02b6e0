/*
 * One store row that turns a slider count into a slime-point price and keeps the shared
 * InGameStoreManager totals in step. Each frame it compares its new total with the total it last
 * reported and adds only the difference to the manager's slimeCost, then recomputes
 * newSlimePoints. While the manager's resetValue is set, it zeroes its slider, its own totals and
 * the manager's cost and item counts. It then writes its slider count into the manager field that
 * matches its consummableType.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameStoreOption : MonoBehaviour {

	public enum ConsummableType { NONE, BONES, CIG, TRASH, TAMPON, CLOTHES, NAPPY, POO, CONDOM }

	public Slider countSlider;
	public Text textCount;
	public Text textSlimePrice;
	public string itemName;
	private InGameStoreManager storeManager;

	// price of a single unit of an element, used to calculate the totalPrice;
	public float consummablePrice;
	public ConsummableType consummableType;
	public float totalPrice;
	private float totalPriceHolder;
	private float priceDifference;

	void Awake(){
		// The name is read from the second child, which must carry a Text component.
		itemName = transform.GetChild(1).GetComponent<Text> ().text;
	}

	void Start () {

		if (textSlimePrice != null) {
			textSlimePrice.text = string.Format ("{0} slime points", consummablePrice);
		}

		if(GameObject.Find("InGameStoreManager") != null){
			storeManager = GameObject.Find ("InGameStoreManager").GetComponent<InGameStoreManager> ();
		}

		// Seeding the holder with the set total means the first Update reports only a change from
		// that value.
		totalPriceHolder = totalPrice;
	}

	void Update () {

		// Update needs a scene object named InGameStoreManager, looked up in Start.
		if (!storeManager.resetValue) {

			textCount.text = countSlider.value.ToString ();

			// The cast drops any fraction of the slider value; for example, 3 units at 2.5 gives
			// 7.5.
			totalPrice = (int)countSlider.value * consummablePrice;

			// Only the change since the last report goes into slimeCost, so several rows can add
			// to one shared total; for example, moving from 7.5 to 10 adds 2.5.
			if (totalPrice > totalPriceHolder) {
				priceDifference = Mathf.Abs (totalPrice - totalPriceHolder);
				storeManager.slimeCost += priceDifference;
				storeManager.newSlimePoints = storeManager.currentSlimePoints - storeManager.slimeCost;
				priceDifference = 0;
				totalPriceHolder = totalPrice;
			} else if (totalPrice < totalPriceHolder) {
				priceDifference = Mathf.Abs (totalPrice - totalPriceHolder);
				storeManager.slimeCost -= priceDifference;
				storeManager.newSlimePoints = storeManager.currentSlimePoints - storeManager.slimeCost;
				priceDifference = 0;
				totalPriceHolder = totalPrice;
			}
		} else if(storeManager.resetValue){
			textCount.text = "0";
			countSlider.value = 0;
			priceDifference = 0;
			totalPriceHolder = 0;
			totalPrice = 0;

			storeManager.slimeCost = 0;
			storeManager.newSlimePoints = 0;

			storeManager.additionalBones = 0;
			storeManager.additionalCig = 0;
			storeManager.additionalClothes = 0;
			storeManager.additionalCondom = 0;
			storeManager.additionalNapkin = 0;
			storeManager.additionalPoo = 0;
			storeManager.additionalTampon = 0;
			storeManager.additionalTrash = 0;
		}

		// NONE has no case, so such a row sets no item count.
		switch (consummableType) {
		case ConsummableType.BONES:
			storeManager.additionalBones = (int) countSlider.value;
			break;
		case ConsummableType.CIG:
			storeManager.additionalCig = (int) countSlider.value;
			break;
		case ConsummableType.CLOTHES:
			storeManager.additionalClothes = (int) countSlider.value;
			break;
		case ConsummableType.CONDOM:
			storeManager.additionalCondom = (int) countSlider.value;
			break;
		case ConsummableType.NAPPY:
			storeManager.additionalNapkin = (int) countSlider.value;
			break;
		case ConsummableType.POO:
			storeManager.additionalPoo = (int) countSlider.value;
			break;
		case ConsummableType.TAMPON:
			storeManager.additionalTampon = (int) countSlider.value;
			break;
		case ConsummableType.TRASH:
			storeManager.additionalTrash = (int) countSlider.value;
			break;
		}
	}
}
