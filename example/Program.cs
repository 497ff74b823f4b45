// The start: does the Unity host's part. Builds in code what the scene would hold, then reads the player's input,
// one command a line, turns it into what the engine would deliver and runs a frame after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LocalNotifications;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// builds in code the objects a scene file would hold. Each root is made inactive, gets its
/// components and fields, and is switched on only at the end of Build, so every Awake and OnEnable
/// already sees its fields filled.
/// </summary>
public static class Scene {

	/// <summary>
	/// roots made by the current Build, cleared at its start; the final loop activates these and no
	/// other objects.
	/// </summary>
	private static List<GameObject> s_roots = new List<GameObject> ();

	//root objects are built inactive and woken once their fields are set, as the scene loader does
	private static GameObject Obj (string name, GameObject parent = null, float x = 0f, float z = 0f)
	{
		GameObject g = new GameObject (name);
		// only roots are kept inactive and listed; a child is inactive in the hierarchy while its
		// root is, so the whole tree waits.
		if (parent == null) {
			g.SetActive (false);
			s_roots.Add (g);
		} else {
			// the parent is set before the position, so x and z are world coordinates: CP1 of the
			// second level, given x 1010 under a layout at x 1000, ends with local x 10.
			g.transform.parent = parent.transform;
		}
		g.transform.position = new Vector3 (x, 0f, z);
		return g;
	}

	//adds the component and sets its serialized fields, given as name, value pairs
	private static T Add<T> (GameObject g, params object[] fields) where T : Component
	{
		// on an inactive root AddComponent does not wake the component, so the fields below are
		// set before its Awake.
		T c = g.AddComponent<T> ();
		// fields come in name, value pairs; a private field declared on a base class of T is not
		// found.
		for (int i = 0; i < fields.Length; i += 2)
			typeof (T).GetField ((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue (c, fields[i + 1]);
		return c;
	}

	private static AudioClip Clip (string name) { return new AudioClip { name = name }; }

	public static void Build ()
	{
		s_roots.Clear ();
		GameObject audio = Obj ("AudioManager");
		Add<AudioManager> (audio, "musicSource", Add<AudioSource> (Obj ("Music", audio)), "sfxSource", Add<AudioSource> (Obj ("SFX", audio)),
			"buttonClip", Clip ("button"), "levelButtonClip", Clip ("level button"), "gameOverClip", Clip ("game over"),
			"gameCompleteClip", Clip ("game complete"), "menuBGClip", Clip ("menu music"), "gamePlayBGClip", Clip ("gameplay music"));

		GameObject heroes = Obj ("HeroScreen");
		Add<UserHeroSelection> (heroes, "heroLabel", Add<Text> (heroes));
		Add<PlatformSpecificButton> (Obj ("RestoreButton"));

		// gamePlay and prefabs are roots the final loop leaves off; LevelsMenu and both popups are
		// children of the UIManager object.
		GameObject ui = Obj ("UIManager"), menu = Obj ("LevelsMenu", ui), gamePlay = Obj ("GamePlay"), prefabs = Obj ("Prefabs");
		Sprite lockSprite = new Sprite { name = "lock" }, unlockSprite = new Sprite { name = "unlock" };
		for (int i = 1; i <= 3; i++) {
			GameObject level = Obj (i.ToString (), menu);
			Add<Button> (level);
			Add<Image> (level);
			Add<LevelView> (level, "levelNumberLabel", Add<Text> (level), "lockSprite", lockSprite, "unlockSprite", unlockSprite);
		}
		// both popups start hidden; UIManager shows them by activating them.
		GameObject clear = Obj ("LevelClearPopup", ui), over = Obj ("GameOverPopup", ui);
		clear.SetActive (false);
		over.SetActive (false);
		Add<UIManager> (ui, "m_levelsMenu", menu, "m_gamePlay", gamePlay, "m_levelClearPopup", clear, "m_rewardLabel", Add<Text> (Obj ("Reward", clear)), "m_gameOverPopup", over);

		Add<IAPController> (Obj ("IAP"), "androidSecretKey", "PLACEHOLDER_PUBLIC_KEY", "androidSKU", new List<string> { "remove_ads", "unlock_hero" }, "iosProductID", new List<string> ());
		// the store stub answers a product query from this Listing; a SKU missing from it comes
		// back with no title or price.
		AndroidInAppPurchaseManager.Client.Listing.Add (new GoogleProductTemplate { SKU = "remove_ads", Title = "Remove Ads", Description = "Race without ads.", Price = 0.99f, LocalizedPrice = "$0.99", PriceCurrencyCode = "USD" });
		AndroidInAppPurchaseManager.Client.Listing.Add (new GoogleProductTemplate { SKU = "unlock_hero", Title = "Unlock Hero", Description = "Unlocks the third car.", Price = 1.99f, LocalizedPrice = "$1.99", PriceCurrencyCode = "USD" });
		Add<RateUs> (Obj ("RateUs"), "androidAppID", "com.example.racing");
		Add<LocalNotificationManager> (Obj ("LocalNotifications"), "icon", new Texture2D { name = "icon" }, "localNotifiactions", new List<LocalNotificationModel> {
			new LocalNotificationModel { title = "Come back!", message = "Your car is waiting.", timeDelayInSeconds = 3600 },
			new LocalNotificationModel { title = "Daily race", message = "A new race is open.", timeDelayInSeconds = 86400, useCustomParams = true,
				customParams = new LocalNotificationSettings { iconName = "ic_car", soundName = "horn", isVibrationEnabled = true } } });

		//each level: spawn point, 3 checkpoint points, finish point
		GameObject levels = Obj ("Levels", gamePlay);
		// each layout sits 1000 units further along x: for the third (i is 2) the spawn is at x
		// 2000, CP2 at (2040, 0, 100) and the finish at (1970, 0, 200).
		for (int i = 0; i < 3; i++) {
			GameObject layout = Obj ("Level" + (i + 1), levels, 1000f * i);
			Obj ("Spawn", layout, 1000f * i);
			GameObject points = Obj ("CheckPoints", layout);
			Obj ("CP1", points, 1000f * i + 10f, 50f);
			Obj ("CP2", points, 1000f * i + 40f, 100f);
			Obj ("CP3", points, 1000f * i, 150f);
			Obj ("Finish", layout, 1000f * i - 30f, 200f);
		}
		// templates under the inactive prefabs root are never woken themselves, and
		// FindGameObjectWithTag and FindObjectOfType skip them.
		GameObject checkPoint = Obj ("CheckPoint", prefabs), finishLine = Obj ("FinishLine", prefabs), arrow = Obj ("Arrow", prefabs);
		Add<Renderer> (checkPoint);
		Add<Collider> (checkPoint);
		Add<CheckPoint> (checkPoint);
		finishLine.tag = "FinishLine";
		Add<FinishLine> (finishLine);
		Obj ("Gate", finishLine);
		Obj ("Celebration", finishLine).SetActive (false);
		Add<ArrowDirection> (arrow);
		GameObject[] vehicles = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			vehicles[i] = Obj ("Car" + i, prefabs);
			vehicles[i].tag = "PlayerCollider";
			Add<RCC_CarControllerV3> (vehicles[i]);
			Add<Collider> (vehicles[i]);
		}
		// m_levelTime has one entry for each of the three layouts.
		Add<GamePlayController> (gamePlay, "m_timerLabel", Add<Text> (Obj ("Timer", gamePlay)), "m_finishLine", finishLine, "m_arrow", arrow,
			"brakeBtn", Add<RCC_UIController> (Obj ("Brake", gamePlay)), "raceBtn", Add<RCC_UIController> (Obj ("Gas", gamePlay)),
			"backBtn", Add<RCC_UIController> (Obj ("Back", gamePlay)), "leftBtn", Add<RCC_UIController> (Obj ("Left", gamePlay)),
			"rightBtn", Add<RCC_UIController> (Obj ("Right", gamePlay)), "m_vehicles", vehicles, "m_levelTime", new int[] { 60, 90, 120 },
			"m_dayCycleController", Add<DayAndNightControl> (Obj ("DayCycle", gamePlay)), "m_fireworks", Obj ("Fireworks", prefabs),
			"m_checkPoint", checkPoint, "m_cpGreen", new Material { name = "green" }, "m_cpYellow", new Material { name = "yellow" });
		Add<RCC_Camera> (Obj ("Camera", gamePlay));

		// wakes every root but gamePlay and prefabs; gamePlay wakes later, when
		// UIManager.OnLevelsMenuNextClicked activates it.
		foreach (GameObject root in s_roots)
			if (root != gamePlay && root != prefabs)
				root.SetActive (true);
	}
}

public static class Program {

	public static void Main ()
	{
		// prefs are loaded before Build, so anything read from them while the scene wakes gets the
		// saved values.
		PlayerPrefs.Load (Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt"));
		Scene.Build ();
		// one frame before any input, so each woken behaviour gets its Start.
		Player.Frame ();
		// commands are read until input ends; prefs are written only after that, so a run that is
		// killed keeps nothing new.
		for (string line; (line = Console.ReadLine ()) != null;)
			Run (line);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// runs one command and then one frame; wait steps its own frames instead. Any failure is
	/// printed and reading goes on.
	/// </summary>
	public static void Run (string line)
	{
		// an empty or all-space line gives no words and falls to the usage message.
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w.Length == 0 ? "" : w[0]) {
			case "send":
				GameObject target = GameObject.Find (w[1]);
				if (target == null)
					throw new ArgumentException ("no active object " + w[1]);
				// at most one argument is passed, converted by Parse, and later words are ignored:
				// "send UIManager ShowGameClear 50" calls ShowGameClear with the int 50.
				target.SendMessage (w[2], w.Length > 3 ? Parse (w[3]) : null);
				break;
			case "drive":
				// cp and finish stand for the CheckPoint and FinishLine tags; any other word is
				// used as a tag. Only active objects match, so the inactive prefabs never do, and
				// with no match Drive gets null and the catch reports its failure.
				Drive (GameObject.FindGameObjectWithTag (w[1] == "cp" ? "CheckPoint" : w[1] == "finish" ? "FinishLine" : w[1]));
				break;
			case "wait":
				// invariant culture, so "0.5" parses in any locale; at a quarter second a frame,
				// wait 1 runs four frames.
				Player.Run (float.Parse (w[1], CultureInfo.InvariantCulture));
				return;
			case "product":
				IAPProduct p = IAPController.SharedInstance.GetProductDetails (int.Parse (w[1]));
				Console.WriteLine ("{0}: {1}, {2} {3} ({4} {5})", p.productId, p.title, p.description, p.localizedPrice, p.price.ToString (CultureInfo.InvariantCulture), p.currencyCode);
				break;
			case "share":
				// the text after the command word is split on '|': "share Hi | Come race | shot"
				// gives caption "Hi", message "Come race" and an image named "shot"; fewer than
				// two parts fails.
				string[] parts = line.Substring (line.IndexOf ("share") + 5).Split ('|');
				SocialSharingManager.ShowNativeShareDialog (parts[0].Trim (), parts[1].Trim (), parts.Length > 2 ? new Texture2D { name = parts[2].Trim () } : null);
				break;
			case "answer":
				// found only while a popup is active; Answer destroys it.
				AndroidRateUsPopUp popup = Object.FindObjectOfType<AndroidRateUsPopUp> ();
				if (popup == null)
					throw new ArgumentException ("no rate popup is open");
				// matched without regard to case, so "rated" gives RATED.
				popup.Answer (Enum.Parse<AndroidDialogResult> (w[1], true));
				break;
			case "look":
				Look ();
				break;
			default:
				throw new ArgumentException ("commands: send OBJECT METHOD [ARG], drive cp|finish, wait S, product N, share CAPTION | MESSAGE [| IMAGE], answer rated|remind|declined, look");
			}
			// the frame lets whatever the command woke get its Start and Update before the next
			// line.
			Player.Frame ();
		} catch (Exception e) {
			// SendMessage calls through reflection, which wraps a thrown exception, so the inner
			// exception's message is printed.
			Console.WriteLine ("? " + line + ": " + (e.InnerException ?? e).Message);
		}
	}

	/// <summary>
	/// tried as int, then bool, then float, else left a string: "3" is an int, "true" a bool, "2.5"
	/// a float. A receiver's parameter must accept that type, so "3" never reaches a float
	/// parameter.
	/// </summary>
	private static object Parse (string arg)
	{
		int i;
		bool b;
		float f;
		if (int.TryParse (arg, out i))
			return i;
		if (bool.TryParse (arg, out b))
			return b;
		if (float.TryParse (arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			return f;
		return arg;
	}

	//the car drives into the target: moved there, the target's trigger is entered
	private static void Drive (GameObject target)
	{
		// the first active car controller; the prefab cars sit under an inactive root, so only an
		// active copy counts, and with none this fails.
		Collider car = Object.FindObjectOfType<RCC_CarControllerV3> ().GetComponent<Collider> ();
		car.transform.position = target.transform.position;
		// the message carries the car's Collider, so a receiver whose parameter takes a Collider
		// is called.
		target.SendMessage ("OnTriggerEnter", car);
	}

	/// <summary>
	/// one line per active transform: name, tag unless untagged, world position, then the state of
	/// each listed component it has.
	/// </summary>
	private static void Look ()
	{
		foreach (Transform t in Object.FindObjectsOfType<Transform> ())
			Console.WriteLine (t.name + (t.CompareTag ("Untagged") ? "" : " [" + t.tag + "]") + " at " + t.position
				+ Show<Text> (t, c => "text \"" + c.text + "\"") + Show<Renderer> (t, c => "material " + c.material.name)
				+ Show<Image> (t, c => "sprite " + c.sprite.name) + Show<Button> (t, c => c.interactable ? "interactable" : "not interactable")
				+ Show<ArrowDirection> (t, c => "facing " + c.transform.forward) + Show<RCC_UIController> (t, c => c.pressing ? "pressed" : "released")
				+ Show<RCC_CarControllerV3> (t, c => "high beams " + (c.highBeamHeadLightsOn ? "on" : "off"))
				+ Show<DayAndNightControl> (t, c => "time of day " + c.currentTime.ToString ("0.00", CultureInfo.InvariantCulture)));
	}

	private static string Show<T> (Transform t, Func<T, string> show) where T : Component
	{
		T c = t.GetComponent<T> ();
		// an object without the component adds nothing; one with it adds a comma and the text.
		return c == null ? "" : ", " + show (c);
	}
}
