/*
 * Runs the shop carousel, where each child of this object is one item. ShopState.activeTail is the
 * index being browsed, while realTail is the item actually equipped. Apply shows only the browsed
 * child and sets the subheader and the HUD buttons; Next, Previous and Purchase change the index
 * or ownership and then call Apply. StartShop and StopShop bracket a visit, so leaving the shop
 * reverts browsing to the equipped item.
 */
using UnityEngine;

public class ShopSelectionController : MonoBehaviour {

	public static ShopSelectionController Instance;

	public string[] names;
	/// <summary>
	/// names and prices are read by child index, so their order must match the order of the
	/// children.
	/// </summary>
	public int[] prices;
	private int realTail;
	private string subheader = string.Empty;

	void Awake () {
		Instance = this;
		// Restores the equipped index that Purchase saves under key "a".
		ShopState.activeTail = PlayerPrefs.GetInt ("a", 0);
	}

	void Start () {
		Apply ();
	}

	public void Apply () {
		int target = ShopState.activeTail;
		int i = 0;
		foreach (Transform child in transform) {
			child.gameObject.SetActive(target == i);
			i ++;
		}
		subheader = names[target];
		if (target == realTail) {
			subheader += " (active)";
			HudController.i.buttonShopuse.gameObject.SetActive(true);
			HudController.i.buttonShopuse.interactable = false;
			HudController.i.buttonShopbuy.gameObject.SetActive(false);
		} else if(PlayerPrefs.GetInt ("p" + target) == 1 ||target == 0) {
			subheader += " (purchased)";
			HudController.i.buttonShopuse.gameObject.SetActive(true);
			HudController.i.buttonShopuse.interactable = true;
			HudController.i.buttonShopbuy.gameObject.SetActive(false);
		} else {
			subheader += " (COST " + prices[target] + ")";
			HudController.i.buttonShopuse.gameObject.SetActive(false);
			HudController.i.buttonShopbuy.gameObject.SetActive(true);
		}
		HudController.i.buttonShopNext.interactable = (ShopState.activeTail == transform.childCount-1) ? false : true;
		HudController.i.buttonShopPrevious.interactable = (ShopState.activeTail == 0) ? false : true;
	}

	public void Next () {
		if (ShopState.activeTail < transform.childCount - 1) {
			ShopState.activeTail++;
		}
		Apply ();
	}

	public void Previous () {
		if (ShopState.activeTail > 0) {
			ShopState.activeTail--;
		}
		Apply ();
	}

	public void Purchase () {

		// Owned items are equipped for free; otherwise the price is deducted, and credits,
		// ownership and selection are saved before the success popup.
		if (PlayerPrefs.GetInt ("p" + ShopState.activeTail) == 1 || ShopState.activeTail == 0) {
			// purchased or base
			realTail = ShopState.activeTail;
			PlayerPrefs.SetInt ("a", ShopState.activeTail);
		} else if(GameController.credits >= prices[ShopState.activeTail]) {
			// not purhcased, credits are enough
			GameController.credits -= prices[ShopState.activeTail];
			HudController.i.UpdateCredits ();
			PlayerPrefs.SetInt ("credits", GameController.credits);
			PlayerPrefs.SetInt ("p" + ShopState.activeTail, 1);
			realTail = ShopState.activeTail;
			PlayerPrefs.SetInt ("a", ShopState.activeTail);
			HudController.i.OpenPopup ("Purchament successful! " + names[ShopState.activeTail] + " is now active.", "close");
		} else {
			// not purhcased, credits are not enough
			HudController.i.OpenPopup ("You need more credits to purchase " + names[ShopState.activeTail] + ".", "close");
		}
		Apply ();

		if (realTail == 1) {
			SocialController.i.ReportAchievementProgress (AchievementID.upgraded, 1d);
		}

	}
		
	public void Cancel () {
		
	}

	public void StartShop () {
		Debug.Log ("PEKLER-LOG: Started shopping");
		realTail = ShopState.activeTail;
		Apply ();
	}

	public void StopShop () {
		Debug.Log ("PEKLER-LOG: Stopped shopping");
		ShopState.activeTail = realTail;
		Apply ();
	}

	public string GetSubheader () {
		return subheader;
	}

}
