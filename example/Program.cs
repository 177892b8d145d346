// The start: does the host's part. Lays out in code the objects that the scripts' fields name, runs
// the player loop and takes touches, clicks and keys as typed commands.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Evmelin.Shaders;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildScene, Command and Show act on one global scene, held in Host.components and the static
/// Input lists.
/// </summary>
public static class Program {

	// Every orbiting object sits this far from the planet's centre.
	const float radius = 3f;

	/// <summary>
	/// Order matters here. Prefs are opened before any Awake can read them. The scene is built
	/// while no Awake runs. The first Host.Frame then wakes and starts the active behaviours before
	/// any command is read.
	/// </summary>
	public static void Main(string[] args){
		// With no argument, prefs live in memory only. With a path, they are loaded from it and
		// rewritten on each set.
		PlayerPrefs.Open(args.Length > 0 ? args[0] : null);
		BuildScene();
		Host.Frame();
		string line;
		// Ends at end of input or once Application.Quit sets Host.quit. Each reply carries its own
		// newline, so Write is used rather than WriteLine.
		while (!Host.quit && (line = Console.ReadLine()) != null){
			Console.Write(Command(line));
		}
	}

	/// <summary>
	/// SetParent keeps world placement. The new object starts at the world origin, so it keeps that
	/// world position under parent; under a parent at the origin, its local position is zero too.
	/// </summary>
	static GameObject Make(string name, Transform parent){
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		return gameObject;
	}

	/// <summary>
	/// Returns the component, not the object, so callers reach the object through .gameObject.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

	/// <summary>
	/// A z anchor holding a y anchor holding an object at (0, 0, -radius).
	/// </summary>
	static GameObject[] Orbit(Transform parent, string anchorZ, string anchorY, string orbiting){
		// Turning z about its z axis and y about its y axis moves o over a sphere of radius around
		// parent's origin. Callers read the returned z, y, o as indexes 0, 1, 2.
		GameObject z = Make(anchorZ, parent);
		GameObject y = Make(anchorY, z.transform);
		GameObject o = Make(orbiting, y.transform);
		o.transform.localPosition = new Vector3(0f, 0f, -radius);
		return new GameObject[] { z, y, o };
	}

	/// <summary>
	/// Each entry gets its own AudioClip named like the entry, so the clip name equals the entry
	/// name.
	/// </summary>
	static AudioController.AudioObject Sound(string name, bool loop) => new AudioController.AudioObject { name = name, clip = new AudioClip { name = name }, loop = loop };

	/// <summary>
	/// Only one channel per colour comes from an argument: top red, bottom green and planet blue.
	/// The other channels are fixed.
	/// </summary>
	static FluidbackgroundController.GradientSetup Gradient(float top, float bottom, float planet) => new FluidbackgroundController.GradientSetup {
		topColor = new Color(top, 0.2f, 0.5f), bottomColor = new Color(0.1f, bottom, 0.3f), planetColor = new Color(0.6f, 0.4f, planet)
	};

	/// <summary>
	/// Creates the scene's objects in an order where each Awake finds what it reads.
	/// </summary>
	public static void BuildScene(){
		// Fields can be assigned after AddComponent because Host.Wake does nothing before the
		// first Host.Frame. That frame then calls Awake in the order the behaviours were added,
		// with HudController first.
		HudController hud = Make("hud", null).AddComponent<HudController>();
		Transform h = hud.transform;
		hud.textHeader = Add<Text>("textHeader", h);
		hud.textSubheader = Add<Text>("textSubheader", h);
		hud.textCredits = Add<Text>("textCredits", h);
		hud.imageTimer = Add<Image>("imageTimer", h);
		hud.containerMenu = Make("containerMenu", h);
		hud.containerGameover = Make("containerGameover", h);
		hud.containerShop = Make("containerShop", h);
		hud.imageFingerleft = Add<Image>("imageFingerleft", h).gameObject;
		hud.imageFingerright = Add<Image>("imageFingerright", h).gameObject;
		// Buttons hang under their containers, so hiding a container also hides them. Show lists
		// only components that are active in their hierarchy.
		hud.buttonHelplineOn = Add<Button>("buttonHelplineOn", hud.containerMenu.transform).gameObject;
		hud.buttonHelplineOff = Add<Button>("buttonHelplineOff", hud.containerMenu.transform).gameObject;
		hud.buttonRemoveads = Add<Button>("buttonRemoveads", hud.containerGameover.transform);
		hud.buttonMultiply = Add<Button>("buttonMultiply", hud.containerGameover.transform).gameObject;
		Transform shopPanel = hud.containerShop.transform;
		hud.buttonRemoveadsShop = Add<Button>("buttonRemoveadsShop", shopPanel);
		hud.buttonRestoreiap = Add<Button>("buttonRestoreiap", shopPanel);
		hud.buttonShopbuy = Add<Button>("buttonShopbuy", shopPanel);
		hud.buttonShopuse = Add<Button>("buttonShopuse", shopPanel);
		hud.buttonShopNext = Add<Button>("buttonShopNext", shopPanel);
		hud.buttonShopPrevious = Add<Button>("buttonShopPrevious", shopPanel);
		hud.containerPopup = Make("containerPopup", h);
		hud.imagePopupwindow = Add<Image>("imagePopupwindow", hud.containerPopup.transform).gameObject;
		hud.textPopupmessage = Add<Text>("textPopupmessage", hud.imagePopupwindow.transform);
		hud.textPopupbutton = Add<Text>("textPopupbutton", hud.imagePopupwindow.transform);
		CurveTextElementController curve = Add<Text>("textCurve", h).gameObject.AddComponent<CurveTextElementController>();
		curve.mediumCurveTexts = new string[] { "Nice curve", "Good curve" };
		curve.goodCurveTexts = new string[] { "Perfect curve", "Amazing" };

		AudioController audio = Make("audio", null).AddComponent<AudioController>();
		audio.buttonMuted = Add<Button>("buttonMuted", hud.containerMenu.transform).gameObject;
		audio.buttonUnmuted = Add<Button>("buttonUnmuted", hud.containerMenu.transform).gameObject;
		audio.audioObjects = new AudioController.AudioObject[] { Sound("menu", true), Sound("game", true), Sound("impact", false) };

		GameController game = Make("game", null).AddComponent<GameController>();
		// SocialController shares the game object, and its Awake fills SocialController.i.
		game.gameObject.AddComponent<SocialController>();
		// Camera.main in this engine returns the first Camera in Host.components, which is this
		// one.
		Make("Main Camera", null).AddComponent<Camera>();
		game.targets = new GameController.Targets {
			containerShips = Make("containerShips", null),
			containerBullet = Make("containerBullet", null),
			containerPickups = Make("containerPickups", null),
			particlePickedup = Add<ParticleSystem>("particlePickedup", null)
		};

		PlanetController planet = Make("planet", null).AddComponent<PlanetController>();
		// Nesting is containerPlanetY, then containerPlanetX, then meshPlanet, and the background
		// keeps meshPlanet as well.
		planet.containerPlanetY = Make("containerPlanetY", planet.transform);
		planet.containerPlanetX = Make("containerPlanetX", planet.containerPlanetY.transform);
		GameObject meshPlanet = Add<Renderer>("meshPlanet", planet.containerPlanetX.transform).gameObject;
		Add<RotateAround>("moon", planet.transform).speed = new Vector3(0f, 0f, 20f);
		// The host's player loop moves this body by its velocity each frame.
		Add<Rigidbody>("debris", null).gameObject.AddComponent<PlanetObjectController>();
		FluidbackgroundController background = Add<Renderer>("background", null).gameObject.AddComponent<FluidbackgroundController>();
		background.meshPlanet = meshPlanet;
		background.secondsPerMotion = 8f;
		background.gradientSetups = new List<FluidbackgroundController.GradientSetup> { Gradient(0.9f, 0.1f, 0.3f), Gradient(0.2f, 0.8f, 0.6f), Gradient(0.5f, 0.4f, 0.9f) };

		// The controller goes on the very object that game.targets already names, so both reach
		// one GameObject. The same holds for the bullet below.
		ShipsController ships = game.targets.containerShips.AddComponent<ShipsController>();
		ships.containerShipA = Make("containerShipA", ships.transform);
		ships.containerShipB = Make("containerShipB", ships.transform);

		BulletController bullet = game.targets.containerBullet.AddComponent<BulletController>();
		GameObject[] path = Orbit(bullet.transform, "containerAnchorZ", "containerAnchorY", "containerObject");
		bullet.containerAnchorZ = path[0];
		bullet.containerAnchorY = path[1];
		bullet.containerObject = path[2];
		// The dot template is a live root object, built like the bullet's path with a
		// SpriteRenderer on its end. Object.Instantiate in this engine remaps fields that point
		// inside a copied tree, so a copy's anchors are its own.
		DotController dot = Make("containerDotPrefab", null).AddComponent<DotController>();
		GameObject[] dotPath = Orbit(dot.transform, "containerAnchorZ", "containerAnchorY", "sprite");
		dot.containerAnchorZ = dotPath[0];
		dot.containerAnchorY = dotPath[1];
		dotPath[2].AddComponent<SpriteRenderer>();
		bullet.containerDotPrefab = dot.gameObject;
		bullet.numberOfDots = 10;

		ShopSelectionController shop = Make("meteoroids", bullet.containerObject.transform).AddComponent<ShopSelectionController>();
		// names and prices are parallel by index, so Rocky costs 0 and Ice costs 500. One child
		// per name is made, in that order.
		shop.names = new string[] { "Rocky", "Comet", "Fireball", "Ice" };
		shop.prices = new int[] { 0, 100, 250, 500 };
		foreach (string name in shop.names){
			Make(name, shop.transform);
		}

		// The first asteroid sits in the middle of every path; the second off it.
		for (int n = 0; n < 2; n++){
			PickupController pickup = Make("asteroid" + n, game.targets.containerPickups.transform).AddComponent<PickupController>();
			GameObject[] axes = Orbit(pickup.transform, "containerAxisZ", "containerAxisY", "containerObject");
			pickup.containerAxisZ = axes[0];
			pickup.containerAxisY = axes[1];
			pickup.containerObject = axes[2];
			// For n = 1 the anchors turn -60° about z and -25° about y. localEulerAngles reads
			// these back as 300 and 335, because its getter maps angles into 0..360.
			axes[0].transform.localEulerAngles = new Vector3(0f, 0f, -60f * n);
			axes[1].transform.localEulerAngles = new Vector3(0f, -25f * n, 0f);
		}
	}

	/// <summary>
	/// Runs one typed command; gives what it prints.
	/// </summary>
	public static string Command(string line){
		// Splitting drops empty words, so "  frames   3 " works. Arguments are not checked: a
		// missing word throws IndexOutOfRangeException and a non-number throws FormatException.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (word.Length > 0 ? word[0] : string.Empty){
			case "":
				return string.Empty;
			case "frames":
				// Stops early if a frame sets Host.quit. A count of zero or less runs no frames.
				for (int n = int.Parse(word[1]); n > 0 && !Host.quit; n--){
					Host.Frame();
				}
				return string.Empty;
			case "touch":
				// A known finger id moves that touch in place, and a new id adds one. So "touch 0
				// 10 20" then "touch 0 30 20" leaves a single touch at (30, 20).
				Touch touch = new Touch { fingerId = int.Parse(word[1]), position = new Vector2(int.Parse(word[2]), int.Parse(word[3])) };
				int index = Input.touches.FindIndex(t => t.fingerId == touch.fingerId);
				if (index < 0){
					Input.touches.Add(touch);
				} else {
					Input.touches[index] = touch;
				}
				return string.Empty;
			case "lift":
				// The id is parsed inside the predicate, once per held touch. With no touches held
				// nothing is parsed, so a missing id does not throw.
				Input.touches.RemoveAll(t => t.fingerId == int.Parse(word[1]));
				return string.Empty;
			case "mouse":
				// Button 0 stays held across frames until mouseup.
				Input.mouseButton = true;
				Input.mousePosition = new Vector3(int.Parse(word[1]), int.Parse(word[2]), 0f);
				return string.Empty;
			case "mouseup":
				Input.mouseButton = false;
				return string.Empty;
			case "key":
				// The name must match a KeyCode member exactly, case included. The key counts as
				// down during the next frame only, because Host.Frame clears keysDown at its end.
				Input.keysDown.Add(Enum.Parse<KeyCode>(word[1]));
				return string.Empty;
			case "click":
				return Click(word[1]);
			case "show":
				return Show();
			default:
				return "unknown command: " + line + "\n";
		}
	}

	static string Click(string name){
		object target = HudController.i;
		// Only a public method with no parameters matches, and the name is case-sensitive.
		// HudController is tried first, so if both classes define a name, HudController's method
		// runs.
		MethodInfo method = typeof(HudController).GetMethod(name, Type.EmptyTypes);
		if (method == null){
			target = AudioController._instance;
			method = typeof(AudioController).GetMethod(name, Type.EmptyTypes);
		}
		if (method == null){
			return "no button calls " + name + "\n";
		}
		// The instance comes from each class's static field. If that field is null, invoking an
		// instance method throws TargetException.
		method.Invoke(target, null);
		// The store behind the remove-ads and restore buttons is a stand-in: it answers unpaid.
		if (name == "PurchaseOnInit"){
			HudController.i.PurchaseFailed();
		}
		return string.Empty;
	}

	static string Show(){
		// Lines follow Host.components order, which is the order components were added. Anything
		// not active in its hierarchy is skipped.
		StringBuilder screen = new StringBuilder("state: " + GameController.gameState + "\n");
		foreach (Component component in Host.components){
			string name = component.gameObject.name;
			if (!component.gameObject.activeInHierarchy){
				continue;
			}
			if (component is Text text){
				screen.Append("text " + name + ": " + text.text + "\n");
			}
			if (component is Button button){
				screen.Append("button " + name + (button.interactable ? "\n" : " (disabled)\n"));
			}
			if (component is AudioSource audio && audio.isPlaying){
				// Volume prints with two decimals, so 0.5 shows as 0.50. Sources that are not
				// playing are left out.
				screen.Append("audio " + audio.clip.name + " volume " + audio.volume.ToString("0.00") + "\n");
			}
		}
		// The timer line comes last and is printed even when imageTimer is hidden.
		return screen.Append("timer: " + HudController.i.imageTimer.fillAmount.ToString("0.00") + "\n").ToString();
	}
}
