/*
 * Drives the game's screen-level UI. Each To* method switches which panels and finger hints are
 * visible, tells GameController to change phase and writes GameController.gameState. Update reads
 * that state every frame to refresh the header, subheader and timer fill, and to handle touch and
 * Escape input. Other controllers reach this component through the static i set in Awake. Credits,
 * purchases, ad rewards, popups and the beginner-mode toggle also live here, and their flags
 * persist through PlayerPrefs; a small LeanTween helper for decaying shakes follows the class.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
			   
public class HudController : MonoBehaviour {

	/// <summary>
	/// Set in Awake so the pickup and shop code can call into the HUD without holding a reference;
	/// the last HudController to wake overwrites it.
	/// </summary>
	public static HudController i;
	public Text textHeader;
	public Text textSubheader;
	public Text textCredits;
	public Image imageTimer;
	public GameObject containerMenu;
	public GameObject containerGameover;
	public GameObject containerShop;
	public GameObject imageFingerleft;
	public GameObject imageFingerright;
	public Button buttonRemoveads;
	public Button buttonRemoveadsShop;
	public GameObject buttonMultiply;
	public Button buttonRestoreiap;
	public Button buttonShopbuy;
	public Button buttonShopuse;
	public Button buttonShopNext;
	public Button buttonShopPrevious;
	public GameObject buttonHelplineOn;
	public GameObject buttonHelplineOff;
	public GameObject containerPopup;
	public GameObject imagePopupwindow;
	public Text textPopupmessage;
	public Text textPopupbutton;

	/// <summary>
	/// Credit total last handed to the counting tween; UpdateCredits counts from this value up or
	/// down to the new total.
	/// </summary>
	private int displayCredits;

	void Awake () {
		i = this;
	}

	void Start () {
		// The timer starts collapsed; ToPreplay tweens it to full size and ToMenu shrinks it back
		// to zero.
		imageTimer.transform.localScale = Vector3.zero;
		containerMenu.SetActive(true);
		containerGameover.SetActive(false);
		imageFingerleft.SetActive(false);
		imageFingerright.SetActive(false);
		containerShop.SetActive(false);
		ClosePopup();
		UpdateCredits();
	}

	public void ToMenu() {
		LeanTween.scale(imageTimer.gameObject,Vector3.zero,1f).setEase(LeanTweenType.easeInBack); 
		containerMenu.SetActive(true);
		containerGameover.SetActive(false);
		imageFingerleft.SetActive(false);
		imageFingerright.SetActive(false);
		containerShop.SetActive(false);

		GameController.i.ToGameOver();
		// This check must run before gameState is overwritten below, so that StopShop can revert
		// an item that was browsed but never chosen.
		if (GameController.gameState == GameState.shop) {
			ShopSelectionController.Instance.StopShop();
		}
		GameController.gameState = GameState.menu;
		// Once topscore passes 100 with beginner mode still on, OnClickHelpLine switches it off a
		// single time; the "autoHelpline" flag stops this from repeating on later visits, even if
		// the player turns the mode back on.
		if (PlayerPrefs.GetString ("autoHelpline", "N") == "N" && GameController.topscore > 100 && GameController.i.useHelpLine) {
			OnClickHelpLine ();
			PlayerPrefs.SetString ("autoHelpline", "Y");
		}
	}
	public void ToPreplay() {
		LeanTween.scale(imageTimer.gameObject,Vector3.one,1f).setEase(LeanTweenType.easeOutBack); 
		containerMenu.SetActive(false);
		containerGameover.SetActive(false);
		imageFingerleft.SetActive(true);
		imageFingerright.SetActive(true);
		containerShop.SetActive(false);

		GameController.i.ToPreplay();
		GameController.gameState = GameState.prestart;

		// During the tutorial the two-finger start gesture is skipped and play begins at once.
		if (GameController.tutorialActive) {
			ToPlay ();
		}
	}
	public void ToPlay() {
		containerMenu.SetActive(false);
		containerGameover.SetActive(false);
		imageFingerleft.SetActive(false);
		imageFingerright.SetActive(false);
		containerShop.SetActive(false);

		BulletController.i.ShowDots(0f);

		GameController.i.ToPlay();
		GameController.gameState = GameState.playing;
	}
	public void ToGameover() {
		containerMenu.SetActive(false);
		containerGameover.SetActive(true);
		imageFingerleft.SetActive(false);
		imageFingerright.SetActive(false);
		containerShop.SetActive(false);

		BulletController.i.HideDots(0f);

		// The button is disabled once "auth" holds "YES", which PurchaseSucces writes.
		buttonRemoveads.interactable = (PlayerPrefs.GetString ("auth") == "YES") ? false : true;

		// The multiply button appears only after a run that scored. It grows to 1.5x after a
		// one-second delay, then a second tween, delayed two seconds, bounces it back to normal
		// size over three seconds.
		if (GameController.i.currentScore > 0) {
			buttonMultiply.SetActive (true);
			LeanTween.scale (buttonMultiply, Vector3.one * 1.5f, 1f).setFrom (Vector3.one).setDelay(1f).setEase (LeanTweenType.easeInOutCirc);
			LeanTween.scale (buttonMultiply, Vector3.one, 3f).setEase (LeanTweenType.easeOutBounce).setDelay (2f);
		} else {
			buttonMultiply.SetActive (false);
		}
	}
	public void ToShop() {
		containerMenu.SetActive(false);
		containerGameover.SetActive(false);
		imageFingerleft.SetActive(false);
		imageFingerright.SetActive(false);
		containerShop.SetActive(true);

		GameController.i.ToShop();
		GameController.gameState = GameState.shop;
		// StartShop records the current item as equipped before browsing begins.
		ShopSelectionController.Instance.StartShop();

		BulletController.i.HideDots(0f);

		buttonRemoveadsShop.interactable = (PlayerPrefs.GetString ("auth") == "YES") ? false : true;
		buttonRestoreiap.interactable = (PlayerPrefs.GetString ("auth") == "YES") ? false : true;
	}

	void Update() {
		// Texts are rewritten every frame from the shared game state rather than set once on each
		// transition.
		switch (GameController.gameState) {
			case GameState.menu :
				imageTimer.fillAmount = 0f;
				textHeader.text = "KEPLER!";
				textSubheader.text = "BEST: " + GameController.topscore;
				// Escape quits from the menu; in game over and in the shop it returns to the menu
				// instead.
				if (Input.GetKeyDown (KeyCode.Escape)) {
					Application.Quit();
				}
				break;
			case GameState.prestart : 
				imageTimer.fillAmount = 1f;
				textHeader.text = "READY";
				textSubheader.text = "TOUCH BOTH TO START";
				bool left = false, right = false;
				// Each touch is classed as left or right of the screen's midpoint. For example, on
				// a screen 1080 wide, touches at x 200 and x 900 set both flags and start play.
				for(int i = 0; i < Input.touchCount; i++) {
					if(Input.GetTouch(i).position.x / Screen.width < 0.5f) {
						left = true;
					}else{
						right = true;
					}
				}
				if(left == true && right == true){
					ToPlay();
				}
				break;
			case GameState.playing :
				// Image.fillAmount clamps to 0–1, so timeLeft shows as a fraction of the timer
				// image.
				imageTimer.fillAmount = GameController.i.timeLeft;
				textHeader.text = GameController.i.currentScore.ToString ();

			// The subheader and finger hints follow GameController.tutorialStep, which
			// ShipsController advances; steps 5 and 6 leave the hints as step 4 set them.
			if (GameController.tutorialActive) {
				if (GameController.tutorialStep == 0) {
					textSubheader.text = "Put your left finger on the spot";
					imageFingerleft.SetActive (true);
					imageFingerright.SetActive (false);
				}
				if (GameController.tutorialStep == 1) {
					textSubheader.text = "Move it up to move the left paddle";
					imageFingerleft.SetActive (true);
					imageFingerright.SetActive (false);
				}
				if (GameController.tutorialStep == 2) {
					textSubheader.text = "Now put your right finger on the other spot";
					imageFingerleft.SetActive (true);
					imageFingerright.SetActive (true);
				}
				if (GameController.tutorialStep == 3) {
					textSubheader.text = "Move this one up and down too";
					imageFingerleft.SetActive (true);
					imageFingerright.SetActive (true);
				}
				if (GameController.tutorialStep == 4) {
					textSubheader.text = "Move both up and down to control the meteoroid";
					imageFingerleft.SetActive (false);
					imageFingerright.SetActive (false);
				}
				if (GameController.tutorialStep == 5) {
					textSubheader.text = "The meteoroid will move automatically, just steer it";
				}
				if (GameController.tutorialStep == 6) {
					textSubheader.text = "Collect as many asteroids as you can!";
				}
			} else {
				textSubheader.text = string.Empty;
			}

				break;
			case GameState.gameOver :
				textSubheader.text = "TOUCH TO RETURN";
				imageTimer.fillAmount = 0f;
				textHeader.text = GameController.i.currentScore.ToString ();
				if (Input.GetKeyDown (KeyCode.Escape)) {
					ToMenu();
				}
				break;

			case GameState.shop :
				textHeader.text = "METEOROIDS";
				textSubheader.text = ShopSelectionController.Instance.GetSubheader ();
				if (Input.GetKeyDown (KeyCode.Escape)) {
					ToMenu();
				}
				break;
		}
	}

	public void OpenHighscores () {
		Debug.Log ("PEKLER-LOG: Opening leaderboards!");
		SocialController.i.OpenHighscores ();
	}

	// iap
	public void PurchaseOnInit () {
		OpenPopup("Connecting to the store ...","Cancel");
	}
	public void PurchaseSucces () {
		OpenPopup("Thank you for purchasing. Ads will no longer show.","close");
		// Persisting "auth" keeps the remove-ads buttons disabled on later ToGameover and ToShop
		// calls.
		PlayerPrefs.SetString ("auth", "YES");
		buttonRemoveads.interactable = false;
		buttonRemoveadsShop.interactable = false;
		buttonRestoreiap.interactable = false;
	}
	public void PurchaseFailed () {
		OpenPopup("Something went wrong while making the purchasement ...","close");
	}

	public void OpenPopup(string messageText, string buttonText = "close") {
		textPopupmessage.text = messageText;
		// The label is upper-cased, so callers may pass any case, such as "Cancel" and "close"
		// here.
		textPopupbutton.text = buttonText.ToUpper();
		containerPopup.SetActive(true);
		// Starting from zero scale makes the window pop in on every call, even if it was already
		// open.
		LeanTween.scale(imagePopupwindow, Vector3.one, 1f).setEase(LeanTweenType.easeOutBack).setFrom(Vector3.zero);
	}

	public void ClosePopup() {
		containerPopup.SetActive(false);
	}

	public void ShopBuy() {
		ShopSelectionController.Instance.Purchase ();
	}

	public void ShopPrevious() {
		ShopSelectionController.Instance.Previous ();
	}

	public void ShopNext() {
		ShopSelectionController.Instance.Next ();
	}

	public void UpdateCredits() {
		textCredits.transform.localScale = Vector3.one;
		LeanTween.scale(textCredits.gameObject, Vector3.one * 0.5f, 2f).setEase(LeanTweenType.easeOutSine);
		// Counts the label from the previously shown total to the current one over two seconds,
		// rounding on each update; going from 100 to 350 it climbs through the values in between
		// while the text shrinks from full to half scale.
		LeanTween.value(gameObject, displayCredits, GameController.credits, 2f).setOnUpdate((float credits)=>{
			textCredits.text = Mathf.Round(credits).ToString ();
		}).setEase(LeanTweenType.easeOutSine);
		// Updated at once, not when the tween ends, so a second call starts counting from the
		// newest total.
		displayCredits = GameController.credits;
	}

	public void ScoreHasBeenAdded (int newScore) {
		// Multiples of 100 are tested first so they get the larger 2x pulse: 30 pulses to 1.5x,
		// 200 to 2x and 37 not at all.
		if (newScore % 100 == 0) {
			textHeader.rectTransform.localScale = Vector3.one * 2f;
			LeanTween.scale(textHeader.rectTransform, Vector3.one, 1f).setEase(LeanTweenType.easeOutSine);
		} else if(newScore % 10 == 0) {
			textHeader.rectTransform.localScale = Vector3.one * 1.5f;
			LeanTween.scale(textHeader.rectTransform, Vector3.one, 1f).setEase(LeanTweenType.easeOutSine);
		}
		// Once the score passes 20, dots still shown are hidden with an argument of 5.
		if (BulletController.i.dotsShown && newScore > 20) {
			BulletController.i.HideDots (5f);
		}
	}

	// EXTERNAL BUTTON / FUNCTIONS
	// ---------------

	public void OnClickRate () {
		Application.OpenURL("market://details?id=nl.evmelin.kepler");
		// The 250-credit reward is given only on the first rating tap; the store page opens on
		// every tap.
		if (PlayerPrefs.GetString ("rated", "N") == "N") {
			GameController.credits += 250;
			PlayerPrefs.SetInt ("credits", GameController.credits);
			PlayerPrefs.SetString ("rated", "Y");
			UpdateCredits ();
		}
	}

	public void OnClickDoubleCredits() {
		// The ad routine sets usedCreditDoubler, so any later attempt gets the refusal popup
		// instead.
		if (!GameController.usedCreditDoubler) {
			StartCoroutine(WatchAdToDoubleCreditsRoutine ());
		} else {
			OpenPopup ("Sorry... You can't double your credits twice! Play again.","close");
		}
	}
	public IEnumerator WatchAdToDoubleCreditsRoutine() {
		yield return new WaitForSeconds (0.2f);
		if (Advertisement.IsReady()) {
			Advertisement.Show();
			// After a one-second wait, currentScore is added to credits again; a score of 40 gives
			// 40 more credits.
			yield return new WaitForSeconds (1f);
			GameController.credits += GameController.i.currentScore;
			PlayerPrefs.SetInt ("credits", GameController.credits);
			UpdateCredits ();
			GameController.usedCreditDoubler = true;
			// Showing this ad resets the ad counter to 1 and stores it under "psla".
			GameController.i.playsSinceLastAd = 1;
			PlayerPrefs.SetInt ("psla", GameController.i.playsSinceLastAd);
			Debug.Log("Watched ad to double credits, received another " + GameController.i.currentScore + " credits.");
		} else {
			Debug.Log ("PEKLER-LOG: Ads not ready");
			OpenPopup ("Sorry, there is no ad available at the moment. Try again later!","close");
		}
	}

	public void OnClickInfo() {
		OpenPopup ("Kepler! is a game by Jeffrey Ixsazo.");
	}

	public void OnClickOpenAchievements() {
		SocialController.i.OpenAchievements ();
	}

	public void OnClickHelpLine() {
		// Toggles the mode and stores it as "Y" or "N" under "useHelpLine"; the explaining popup
		// appears only when the mode is switched off.
		GameController.i.useHelpLine = !GameController.i.useHelpLine;
		PlayerPrefs.SetString ("useHelpLine", (GameController.i.useHelpLine) ? "Y" : "N");
		UpdateHelpLineGraphic ();
		if (!GameController.i.useHelpLine) {
			OpenPopup ("Beginner mode is turned off. Guide lines will no longer show and you will receive a headstart. You can turn beginner mode back on in the main menu!", "Close");
		}
	}

	public void UpdateHelpLineGraphic () {
		// Exactly one of the two buttons is visible, matching useHelpLine.
		buttonHelplineOn.SetActive (GameController.i.useHelpLine);
		buttonHelplineOff.SetActive (!GameController.i.useHelpLine);
	}

}

/// <summary>
/// Shake moves an object's local x to strength, then recurses with half the strength in the
/// opposite direction until iterations runs out, making iterations + 1 moves; with 0.15 and 5 the
/// targets are 0.15, -0.075, 0.0375, -0.01875, 0.009375 and -0.0046875.
/// </summary>
public static class LeanTweenAddons {

	public static void Shake(GameObject gameObject, float strength, float duration, int iterations){
		LeanTween.moveLocalX(gameObject, strength, duration).setEase(LeanTweenType.easeInOutSine).setOnComplete((object obj)=>{
			if(iterations > 0){
				Shake(gameObject, (strength / 2f) * -1f, duration, iterations - 1);
			}
		});
	}

}
