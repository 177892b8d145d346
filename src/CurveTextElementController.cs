/*
 * Rates the value returned by ShipsController.GetCurving. Above 130 it counts a perfect curve and
 * adds 2 points, and above 100 it counts a good curve and adds 1, each with a random uppercased
 * label and a medium haptic call. Anything lower gets only a light haptic call. During the
 * tutorial the score still changes, but no label pops up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurveTextElementController : MonoBehaviour {

	public static CurveTextElementController i;

	public string[] mediumCurveTexts;
	public string[] goodCurveTexts;

	Text text;

	void Awake(){
		i = this;
		text = gameObject.GetComponent<Text>();
		text.text = string.Empty;
		// The text starts at zero scale, so nothing shows until CheckAndShow scales it up.
		text.transform.localScale = Vector3.zero;
	}

	public void CheckAndShow(){
		float curve = ShipsController.i.GetCurving();

		bool show = false;

		Debug.Log("curve: " + curve);

		if (curve > 130f){
			text.text = goodCurveTexts[UnityEngine.Random.Range(0, goodCurveTexts.Length)].ToUpper();
			show = true;
			GameController.i.newPerfectCurves++;
			GameController.i.currentScore += 2;
			HudController.i.ScoreHasBeenAdded(GameController.i.currentScore);
			AudioController.TapticMedium();
		} else if (curve > 100f){
			text.text = mediumCurveTexts[UnityEngine.Random.Range(0, mediumCurveTexts.Length)].ToUpper();
			show = true;
			GameController.i.newGoodCurves++;
			GameController.i.currentScore++;
			HudController.i.ScoreHasBeenAdded(GameController.i.currentScore);
			AudioController.TapticMedium();
		} else {
			AudioController.TapticLight();
		}

		if (GameController.tutorialActive){
			return;
		}

		if (show){			
			// Cancelling first stops an earlier pop partway through. The label grows over 0.5 s,
			// holds, and then shrinks over 0.25 s after a 2 s delay.
			LeanTween.cancel(gameObject);
			LeanTween.scale(text.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutSine);
			LeanTween.scale(text.gameObject, Vector3.zero, 0.25f).setEase(LeanTweenType.easeInSine).setDelay(2f);
		}
	}
}
