/*
 * Holds the game's state and the values for each run. Static fields (state, tutorial flag, top
 * score, credits) and instance fields (score, timer, speed, counters for the run) are loaded in
 * Awake, and other controllers reach them through the static i. ToPlay resets a run and crossfades
 * from menu music to game music. Update drains timeLeft during play, and when it reaches zero
 * GameOver adds the score to credits, saves the top score, reports progress, may show an ad and
 * hides the play objects.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class GameController : MonoBehaviour {

	public static GameController i;

	public static GameState gameState;
	public static int tutorialStep;
	public static bool tutorialActive = true;
	public static int topscore;
	public static int credits;
	public static bool usedCreditDoubler;

	[System.Serializable]
	public class Targets {
		public GameObject containerShips;
		public GameObject containerBullet;
		public GameObject containerPickups;
		public ParticleSystem particlePickedup;
	}

	public Targets targets;

	[HideInInspector]
	public int playsSinceLastAd;

	[HideInInspector]
	public int currentScore;

	[HideInInspector]
	public float timeLeft;

	[HideInInspector]
	public float gameSpeed;

	[HideInInspector]
	public int newGoodCurves;
	[HideInInspector]
	public int newPerfectCurves;
	[HideInInspector]
	public int newAsteroids;

	[HideInInspector]
	public bool useHelpLine = true;

	void Awake(){
		Application.targetFrameRate = 30;

		i = this;

		topscore = PlayerPrefs.GetInt("topscore", 0);
		credits = PlayerPrefs.GetInt("credits", 0);
		playsSinceLastAd = PlayerPrefs.GetInt("psla", 0);

		tutorialActive = PlayerPrefs.GetInt("tutorialdone", 0) != 1;

		useHelpLine = PlayerPrefs.GetString("useHelpLine", "Y") == "Y";

		// This relies on HudController.i already being assigned at this point.
		HudController.i.UpdateHelpLineGraphic();
	}

	void Start(){
		targets.containerShips.SetActive(false);
		targets.containerBullet.SetActive(false);
		targets.containerPickups.SetActive(false);
		PlanetController.i.transform.localScale = Vector3.one * 1.2f;
		AudioController.Play("menu");
		// Both tracks start together, with the game track silent, so later fades only change their
		// volumes.
		AudioController.Play("game").volume = 0f;
	}

	public void ToPreplay(){
		LeanTween.scale(PlanetController.i.gameObject, Vector3.one, 1.0f).setEase(LeanTweenType.easeOutBack);
	}

	public void ToPlay(){
		currentScore = 0;
		timeLeft = 1f;
		newGoodCurves = 0;
		newPerfectCurves = 0;
		newAsteroids = 0;
		// Help-line mode starts at half speed, 2 instead of 4.
		gameSpeed = useHelpLine ? startGameSpeedWithGuidelines : startGameSpeed;
		targets.containerShips.SetActive(true);
		targets.containerBullet.SetActive(true);
		Analytics.CustomEvent("Play");
		AudioController.StopAllFades();
		// StopAllFades runs first so that an unfinished earlier fade cannot overwrite these
		// volumes during the 2-second crossfade.
		AudioController.Fade("menu", 2f, 1f, 0f);
		AudioController.Fade("game", 2f, 0f, 1f);
		// Pickups stay off during the tutorial.
		if (!tutorialActive){
			targets.containerPickups.SetActive(true);
		}
	}

	public void ToShop(){
		gameSpeed = startGameSpeed;
		targets.containerShips.SetActive(true);
		targets.containerBullet.SetActive(true);
		Analytics.CustomEvent("Shop");
	}

	public void ToGameOver(){
		targets.containerShips.SetActive(false);
		targets.containerBullet.SetActive(false);
		targets.containerPickups.SetActive(false);
		LeanTween.scale(PlanetController.i.gameObject, Vector3.one * 1.2f, 1.0f).setEase(LeanTweenType.easeOutBack);
	}

	void Update(){
		switch(gameState){
			case GameState.playing:
				UpdateTime();
				break;
		}
	}

	void UpdateTime(){
		if (tutorialActive){
			return;
		}

		// timeLeft runs from 1 down to 0. At gameSpeed 4 it drains 4/15 per second, so a full bar
		// lasts 3.75 seconds unless AddTime refills it.
		timeLeft -= Time.deltaTime * (i.gameSpeed / 15f);
		if (timeLeft <= 0f){
			GameOver();
		}
	}

	public void AddTime(){
		// Each call adds 0.35 of a full bar, capped at 1.
		timeLeft += 0.35f;
		if (timeLeft > 1f){
			timeLeft = 1f;
		}
	}

	private float startGameSpeed = 4.0f;
	private float startGameSpeedWithGuidelines = 2.0f;
	private float maxGameSpeed = 6.5f;

	public void SpeedUp(){
		// Below a score of 100 with the help line on, each call adds 0.025, and otherwise it adds
		// 0.02. The cap is checked before adding, so one step can go past 6.5 until the next call
		// sets it back to 6.5.
		if (gameSpeed < maxGameSpeed){
			if (currentScore < 100){
				if (i.useHelpLine){
					gameSpeed += 0.025f;
				} else {
					gameSpeed += 0.02f;
				}
			} else {
				gameSpeed += 0.02f;
			}
		} else {
			gameSpeed = maxGameSpeed;
		}
		Debug.Log("gameSpeed: " + gameSpeed);
	}

	public void CheckForAd(){
		// A stored auth value of "YES" skips ads entirely.
		if (PlayerPrefs.GetString("auth") == "YES"){
			return;
		}

		// Runs scoring 5 or less are not counted, and higher scores count extra. A score of 150
		// adds 2 and a score of 350 adds 3.
		if (currentScore > 5){
			playsSinceLastAd++;
			if (currentScore > 100){
				playsSinceLastAd++;
			}
			if (currentScore > 300){
				playsSinceLastAd++;
			}
			PlayerPrefs.SetInt("psla", playsSinceLastAd);

			Debug.Log(playsSinceLastAd + " plays since the last ad...");

			// Random.Range with ints excludes the upper bound, so the threshold is 4 or 5. If no
			// ad is ready, the counter is kept and checked again at the next game over.
			if (playsSinceLastAd > UnityEngine.Random.Range(4, 6)){
				if (Advertisement.IsReady()){
					Advertisement.Show();
					Debug.Log("Showing ad!");
					playsSinceLastAd = 0;
					PlayerPrefs.SetInt("psla", playsSinceLastAd);
				} else {
					Debug.Log("Ads not ready");
				}
			}
		}
	}

	public void GameOver(){
		// The whole run's score is added to credits.
		credits += currentScore;
		PlayerPrefs.SetInt("credits", credits);

		HudController.i.UpdateCredits();

		ShipsController.i.ForceReleaseTouches();

		AudioController.StopAllFades();
		// The music crossfades back: the menu track rises over 2 seconds and the game track fades
		// over 5.
		AudioController.Fade("menu", 2f, 0f, 1f);
		AudioController.Fade("game", 5f, 1f, 0f);

		SocialController.i.ReportDefaultAchievementProgressions(newGoodCurves, newPerfectCurves, newAsteroids);

		CheckScores();

		CheckForAd();

		gameState = GameState.gameOver;

		HudController.i.ToGameover();
		ToGameOver();

		usedCreditDoubler = false;

		if (i.currentScore > 0){
			// infoIndex counts game overs that scored above zero. Popups appear when it is 1, 3, 5
			// or 7, which are the 2nd, 4th, 6th and 8th such runs. After that it stays at 8 and no
			// more popups appear.
			int index = PlayerPrefs.HasKey("infoIndex") ? PlayerPrefs.GetInt("infoIndex") : 0;
			if (index == 1){
				HudController.i.OpenPopup("Click X2 to double your new credits!", "close");
			}
			if (index == 3){
				HudController.i.OpenPopup("Rate Kepler! to receive 250 free credits!\n\nClick on the button in the menu to claim.", "close");
			}
			if (index == 5){
				HudController.i.OpenPopup("When you're ready, you can turn off beginner mode in the main menu!", "close");
			}
			if (index == 7){
				HudController.i.OpenPopup("Follow Kepler! on Instagram to receive 150 free credits!\n\nClick on the button in the menu to claim.", "close");
			}
			if (index <= 7){
				Debug.Log("updated infoIndex");
				PlayerPrefs.SetInt("infoIndex", index+1);
			}
		}
	}

	void CheckScores(){
		// The top score is saved only when it is beaten, but every run's score goes to the
		// leaderboards.
		if (currentScore > topscore){
			topscore = currentScore;
			PlayerPrefs.SetInt("topscore", topscore);
			Debug.Log("PEKLER-LOG: A new highscore was reached!");
		}

		SocialController.i.PublishScoreToLeaderboards(currentScore);
	}
}
