/*
 * Drives the example game end to end through Program's text commands: each test builds the scene,
 * feeds it clicks, touches, keys and frame counts, then checks the text dump from "show", the
 * saved PlayerPrefs, static game state, component transforms or the console log. Run returns what
 * each command prints, so Show can check the state right after a chosen step. All tests share
 * static state (Host, GameController, PlayerPrefs and the console writer), so the constructor
 * resets it before each test and parallel runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using Evmelin.Shaders;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, through the example's scene as a user drives it; each
/// starts from a fresh scene, statics and prefs.
/// </summary>
public class GameTests {

	/// <summary>
	/// Takes all console output of one test; the tests look here for the social, ad and URL
	/// messages.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for every test, so these resets run before each one.
	/// </summary>
	public GameTests(){
		Host.Reset();
		GameController.gameState = GameState.menu;
		GameController.tutorialStep = 0;
		GameController.usedCreditDoubler = false;
		Console.SetOut(log);
	}

	/// <summary>
	/// One frame runs after building, so a test starts from a scene that has been updated once; the
	/// background test skips it to count frames from the build.
	/// </summary>
	static void Start(){
		Program.BuildScene();
		Host.Frame();
	}

	/// <summary>
	/// Each command returns its printed output, joined in order, so the result of Run("a", "b") is
	/// a's output followed by b's.
	/// </summary>
	static string Run(params string[] lines) => string.Concat(lines.Select(Program.Command));

	/// <summary>
	/// Appending show puts the scene dump after the commands' own output, so a Contains check sees
	/// the state they left.
	/// </summary>
	static string Show(params string[] lines) => Run(lines.Append("show").ToArray());

	// A round past the tutorial, both thumbs at the same height.
	static void Play(int height){
		// With tutorialdone set, ToPreplay waits for both thumbs instead of starting the tutorial;
		// x 100 is the left thumb and x 1000 the right.
		PlayerPrefs.SetInt("tutorialdone", 1);
		Start();
		Run("click ToPreplay", "touch 1 100 " + height, "touch 2 1000 " + height, "frames 1");
	}

	/// <summary>
	/// The stub Vector3 has no dot product, so the debris test uses this one.
	/// </summary>
	static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

	[Fact]
	public void LaunchShowsTheMenuWithTheSavedBestAndCredits(){
		PlayerPrefs.SetInt("topscore", 42);
		PlayerPrefs.SetInt("credits", 70);
		Start();
		Material sky = Host.components.OfType<FluidbackgroundController>().Single().GetComponent<Renderer>().material;
		Color before = sky.GetColor("_TopColor");
		// Six hundred frames give the sky time to move off the top colour read before.
		string menu = Show("frames 600");
		Assert.Contains("text textHeader: KEPLER!\ntext textSubheader: BEST: 42\ntext textCredits: 70\n", menu);
		Assert.Contains("audio menu volume 1.00\naudio game volume 0.00\n", menu);
		Assert.NotEqual(before, sky.GetColor("_TopColor"));
	}

	[Fact]
	public void TheBackgroundInTestModeStepsThroughTheSetupsOnceASecond(){
		Program.BuildScene();
		FluidbackgroundController background = Host.components.OfType<FluidbackgroundController>().Single();
		background.testMode = true;
		Material sky = background.GetComponent<Renderer>().material;
		// After two frames setup 1 shows; each further 30 frames moves to the next setup, wrapping
		// from 2 back to 0.
		Run("frames 2");
		foreach (int setup in new int[] { 1, 2, 0 }){
			Assert.Equal(background.gradientSetups[setup].topColor, sky.GetColor("_TopColor"));
			Run("frames 30");
		}
	}

	[Fact]
	public void SwipingThePlanetSpinsItUntilTheSpinDiesDown(){
		Start();
		Transform planet = PlanetController.i.containerPlanetY.transform;
		// A drag from x 900 to x 300 over two frames, then release and five frames of spin.
		Run("mouse 900 900", "frames 1", "mouse 300 900", "frames 1", "mouseup", "frames 5");
		float spinning = planet.localEulerAngles.y;
		Run("frames 100");
		float stopped = planet.localEulerAngles.y;
		Run("frames 30");
		// At precision 1: the planet has turned, it turned further over the next 100 frames, and
		// it has not moved in the last 30, so the spin has stopped.
		Assert.NotEqual(0f, spinning, 1);
		Assert.NotEqual(spinning, stopped, 1);
		Assert.Equal(stopped, planet.localEulerAngles.y);
	}

	[Fact]
	public void PlayWaitsForBothThumbs(){
		PlayerPrefs.SetInt("tutorialdone", 1);
		Start();
		// One thumb only gives READY; the second starts play with a full timer.
		Assert.Contains("text textHeader: READY\ntext textSubheader: TOUCH BOTH TO START", Show("click ToPreplay", "touch 1 100 500", "frames 1"));
		Assert.Contains("state: playing\ntext textHeader: 0\n", Show("touch 2 1000 500", "frames 2"));
		Assert.Contains("timer: 1.00", Show());
	}

	[Fact]
	public void TheTutorialStartsPlayAtOnce(){
		Start();
		Run("click ToPreplay");
		Assert.Equal(GameState.playing, GameController.gameState);
		// Without tutorialdone, preplay goes straight to playing at speed 2 and does not wait for
		// thumbs.
		Assert.Equal(2f, GameController.i.gameSpeed);
	}

	[Fact]
	public void EachThumbTurnsItsPaddleAndTheMeteoroidFliesBetweenThemAlongTheDots(){
		Play(0);
		// Left thumb at height 0, right moved to 384: the paddles settle at 175 and 90 degrees.
		Run("touch 2 1000 384", "frames 30");
		Assert.Equal(175f, ShipsController.i.containerShipA.transform.localEulerAngles.z, 0);
		Assert.Equal(90f, ShipsController.i.containerShipB.transform.localEulerAngles.z, 0);
		// The anchor's z angle is sampled once a frame for 150 frames; it must swing between the
		// two paddle angles, within about a degree.
		float[] path = Enumerable.Range(0, 150).Select(n => {
			Run("frames 1");
			return BulletController.i.containerAnchorZ.transform.localEulerAngles.z;
		}).ToArray();
		Assert.InRange(path.Max(), 174f, 175.1f);
		Assert.InRange(path.Min(), 89.9f, 91f);
		DotController[] dots = Host.components.OfType<DotController>().Where(dot => dot.gameObject.activeSelf).ToArray();
		Assert.Equal(10, dots.Length);
		// Ten dots span the arc, and the middle one, dots[5], sits at (175 + 90) / 2 = 132.5
		// degrees.
		Assert.Equal(132.5f, dots[5].containerAnchorZ.transform.localEulerAngles.z, 1);
		Assert.All(dots, dot => Assert.Equal(1f, dot.gameObject.GetComponentInChildren<SpriteRenderer>().color.a));
	}

	[Fact]
	public void ADotShownWhileFadingOutStaysShown(){
		Play(384);
		// A five-second fade is cut off after ten frames by an instant show; 60 frames later every
		// sprite must still be fully opaque.
		BulletController.i.HideDots(5f);
		Run("frames 10");
		BulletController.i.ShowDots(0f);
		Run("frames 60");
		Assert.All(Host.components.OfType<SpriteRenderer>(), sprite => Assert.Equal(1f, sprite.color.a));
	}

	/// <summary>
	/// Both thumbs at the same height: 384, 233 and 0 give 1, 2 and 3 points for the first asteroid
	/// met.
	/// </summary>
	[Theory]
	[InlineData(384, 1)]
	[InlineData(233, 2)]
	[InlineData(0, 3)]
	public void MeetingAnAsteroidScoresWithTheCurvesBonus(int height, int score){
		Play(height);
		PickupController asteroid = Host.components.OfType<PickupController>().First();
		// Waits at most 60 frames for the first score.
		for (int n = 0; n < 60 && GameController.i.currentScore == 0; n++){
			Run("frames 1");
		}
		Assert.Equal(score, GameController.i.currentScore);
		// A hit refills the timer to 1 and raises the speed above its starting 2.
		Assert.Equal(1f, GameController.i.timeLeft);
		Assert.True(GameController.i.gameSpeed > 2f);
		Assert.True(AudioController.Get("impact").isPlaying);
		// After the hit the asteroid's angle lies between 41 and 319 degrees, at least 41 away
		// from 0.
		Assert.InRange(asteroid.containerAxisZ.transform.localEulerAngles.z, 41f, 319f);
		Run("frames 10");
		// The curve text is scaled up only for a bonus, that is, a score above 1.
		Assert.Equal(score > 1, CurveTextElementController.i.transform.localScale.x > 0f);
	}

	[Fact]
	public void TheTutorialPromptsFollowTheStepsAndEndAtTwentyPoints(){
		Start();
		Assert.Contains("Put your left finger on the spot", Show("click ToPreplay", "frames 1"));
		Assert.Contains("Move it up to move the left paddle", Show("touch 1 100 100", "frames 2"));
		Assert.Contains("Now put your right finger on the other spot", Show("touch 1 100 600", "frames 2"));
		Assert.Contains("Move this one up and down too", Show("touch 2 1000 100", "frames 2"));
		Assert.Contains("Move both up and down to control the meteoroid", Show("touch 2 1000 600", "frames 2"));
		// Each 300 frames bring the next prompt; pickups stay hidden until the last one.
		Assert.Contains("The meteoroid will move automatically, just steer it", Show("frames 300"));
		Assert.False(GameController.i.targets.containerPickups.activeSelf);
		Assert.Contains("Collect as many asteroids as you can!", Show("frames 300"));
		Assert.True(GameController.i.targets.containerPickups.activeSelf);
		// The score is set to 20 without play; one frame then ends the tutorial and saves
		// tutorialdone.
		GameController.i.currentScore = 20;
		Run("frames 1");
		Assert.False(GameController.tutorialActive);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorialdone"));
	}

	[Fact]
	public void WhenTheTimeRunsOutCreditsAndBestAreSavedAndReported(){
		PlayerPrefs.SetInt("credits", 10);
		// With infoIndex at 1 the game-over tip checked below is shown, and the index moves on to
		// 2.
		PlayerPrefs.SetInt("infoIndex", 1);
		Play(0);
		// Four hundred fifty frames let the timer run out; later tests use the same count to reach
		// game over.
		string over = Show("frames 450");
		int score = GameController.i.currentScore;
		Assert.Contains("state: gameOver\ntext textHeader: " + score + "\ntext textSubheader: TOUCH TO RETURN", over);
		Assert.Contains("button buttonMultiply", over);
		Assert.Contains("Click X2 to double your new credits!", over);
		Assert.Equal(2, PlayerPrefs.GetInt("infoIndex"));
		Assert.Equal(10 + score, PlayerPrefs.GetInt("credits"));
		Assert.Equal(score, PlayerPrefs.GetInt("topscore"));
		Assert.Contains("Social: score " + score + " reported to highscores", log.ToString());
		Assert.Contains("Social: progress " + GameController.i.newAsteroids + " reported to asteroids", log.ToString());
	}

	[Fact]
	public void AnAdFollowsEnoughCountedRounds(){
		// With psla preset to 5 and the score set to 120, the round's end shows an ad and resets
		// playsSinceLastAd to 0.
		PlayerPrefs.SetInt("psla", 5);
		Play(384);
		GameController.i.currentScore = 120;
		Run("frames 450");
		Assert.Contains("an ad was shown", log.ToString());
		Assert.Equal(0, GameController.i.playsSinceLastAd);
	}

	[Fact]
	public void GameOverAndTheShopGoBackToTheMenuWhereEscapeQuits(){
		Play(0);
		// Escape on game over returns to the menu, as do ToMenu and Escape from the shop; Escape
		// on the menu then quits, seen as Host.quit.
		Run("frames 450", "key Escape", "frames 1");
		Assert.Equal(GameState.menu, GameController.gameState);
		Run("click ToShop", "frames 1", "click ToMenu");
		Assert.Equal(GameState.menu, GameController.gameState);
		Run("click ToShop", "frames 1", "key Escape", "frames 1");
		Assert.Contains("text textHeader: KEPLER!", Show("frames 1"));
		Run("key Escape", "frames 1");
		Assert.True(Host.quit);
	}

	[Fact]
	public void BeginnerModeSwitchesItselfOffOnceTheBestPassesAHundred(){
		// A saved best of 150 is above a hundred, so the first return from the shop turns beginner
		// mode off and saves autoHelpline as Y.
		PlayerPrefs.SetInt("topscore", 150);
		Start();
		Assert.Contains("Beginner mode is turned off", Show("click ToShop", "click ToMenu"));
		Assert.Equal("Y", PlayerPrefs.GetString("autoHelpline"));
		// Switched back on by hand, it stays on through another shop visit, so the switch-off
		// happens once.
		Run("click OnClickHelpLine", "click ToShop", "click ToMenu");
		Assert.True(GameController.i.useHelpLine);
	}

	[Fact]
	public void WatchingAnAdDoublesTheRoundsCreditsOnce(){
		Play(0);
		Run("frames 450");
		// The score added once more to the credits held after game over gives the doubled total.
		int credits = GameController.credits + GameController.i.currentScore;
		Run("click OnClickDoubleCredits", "frames 40");
		Assert.Equal(credits, PlayerPrefs.GetInt("credits"));
		// A second click shows the refusal and leaves the saved credits unchanged.
		Assert.Contains("You can't double your credits twice!", Show("click OnClickDoubleCredits", "frames 40"));
		Assert.Equal(credits, PlayerPrefs.GetInt("credits"));
	}

	[Fact]
	public void TheShopBrowsesBuysAndEquipsMeteoroids(){
		PlayerPrefs.SetInt("credits", 150);
		Start();
		// The shop opens on Rocky, the first item, so Previous is disabled; Comet costs 100,
		// leaving 150 - 100 = 50, too little for Fireball.
		string rocky = Show("click ToShop", "frames 1");
		Assert.Contains("Rocky (active)", rocky);
		Assert.Contains("button buttonShopPrevious (disabled)", rocky);
		Assert.Contains("Comet (COST 100)", Show("click ShopNext", "frames 1"));
		Assert.Contains("Purchament successful! Comet is now active.", Show("click ShopBuy", "frames 1"));
		Assert.Equal(50, PlayerPrefs.GetInt("credits"));
		Assert.Contains("Social: progress 1 reported to upgraded", log.ToString());
		Assert.Contains("You need more credits to purchase Fireball.", Show("click ShopNext", "click ShopBuy"));
		// The item after Fireball is the last, so Next is disabled there; three steps back reach
		// Rocky, and buying it makes it active again.
		Assert.Contains("button buttonShopNext (disabled)", Show("click ClosePopup", "click ShopNext"));
		Assert.Contains("Rocky (active)", Show("click ShopPrevious", "click ShopPrevious", "click ShopPrevious", "click ShopBuy", "frames 1"));
		Assert.Equal(0, PlayerPrefs.GetInt("a"));
		// Browsing away and leaving the shop does not equip anything: activeTail stays at 0, set
		// when Rocky became active again.
		Run("click ShopNext", "click ShopNext", "click ToMenu");
		Assert.Equal(0, ShopState.activeTail);
	}

	[Fact]
	public void MuteIsRememberedAcrossStarts(){
		// A temp file serves as the prefs store; resetting the host and reopening the same file
		// acts as a fresh launch.
		string file = Path.GetTempFileName();
		PlayerPrefs.Open(file);
		Start();
		// While muted, show prints no audio lines.
		Assert.DoesNotContain("audio", Show("click ToggleMute"));
		Host.Reset();
		PlayerPrefs.Open(file);
		Start();
		string muted = Show();
		Assert.Contains("button buttonMuted", muted);
		Assert.DoesNotContain("audio", muted);
		Assert.Contains("audio menu volume 1.00", Show("click ToggleMute"));
		File.Delete(file);
	}

	[Fact]
	public void BeginnerModeOffIsRememberedAndStartsFasterWithoutDots(){
		Start();
		// Switching beginner mode off saves N; the next round starts at speed 4 without dots.
		string off = Show("click OnClickHelpLine");
		Assert.Contains("Beginner mode is turned off", off);
		Assert.Contains("button buttonHelplineOff", off);
		Assert.Equal("N", PlayerPrefs.GetString("useHelpLine"));
		Run("click ClosePopup", "click ToPreplay");
		Assert.Equal(4f, GameController.i.gameSpeed);
		Assert.False(BulletController.i.dotsShown);
	}

	[Fact]
	public void RatingGivesTwoHundredFiftyCreditsTheFirstTimeOnly(){
		Start();
		// Two rate clicks still add 250 credits only once.
		Assert.Contains("text textCredits: 250", Show("click OnClickRate", "click OnClickRate", "frames 70"));
		Assert.Equal(250, PlayerPrefs.GetInt("credits"));
		Assert.Contains("OpenURL: market://", log.ToString());
	}

	[Fact]
	public void InfoOpensAPopupThatCloses(){
		Start();
		string info = Show("click OnClickInfo");
		Assert.Contains("is a game by", info);
		Assert.Contains("text textPopupbutton: CLOSE", info);
		Assert.DoesNotContain("textPopup", Show("click ClosePopup"));
	}

	[Fact]
	public void TheLeaderboardAndAchievementScreensOpen(){
		Start();
		Run("click OpenHighscores", "click OnClickOpenAchievements");
		Assert.Contains("Social: the leaderboard is shown\nSocial: the achievements are shown", log.ToString());
	}

	[Fact]
	public void RemovingAdsFailsUnpaidAndACompletedPurchaseStopsAds(){
		PlayerPrefs.SetInt("psla", 5);
		Play(384);
		// An unpaid purchase fails; PurchaseSucces is then called directly to complete it.
		Assert.Contains("Something went wrong while making the purchasement", Show("click PurchaseOnInit"));
		HudController.i.PurchaseSucces();
		GameController.i.currentScore = 120;
		// The same ad-triggering inputs as AnAdFollowsEnoughCountedRounds now show no ad, and the
		// remove-ads button is disabled.
		Assert.Contains("button buttonRemoveads (disabled)", Show("click ClosePopup", "frames 450"));
		Assert.DoesNotContain("an ad was shown", log.ToString());
		Assert.Contains("button buttonRestoreiap (disabled)", Show("click ToMenu", "click ToShop"));
	}

	[Fact]
	public void DebrisIsThrownAlongTheMeteoroidThenPulledBack(){
		Start();
		Rigidbody debris = Host.components.OfType<Rigidbody>().Single();
		// Right after start the only debris body moves along the meteoroid's forward direction,
		// its velocity's component on it above 6; 30 frames later it heads toward the planet.
		Assert.True(Dot(debris.velocity, BulletController.i.GetForwardDirection()) > 6f);
		Run("frames 30");
		Assert.True(Dot(debris.velocity, PlanetController.i.transform.position - debris.transform.position) > 0f);
	}
}
