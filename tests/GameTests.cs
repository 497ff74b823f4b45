/*
 * These tests drive the game through the text commands of Program.Run and check the results in the
 * scene, in PlayerPrefs and in the captured console output. The constructor sends Console output
 * to m_log and boots a fresh scene. Each test then sends commands through Run, which returns only
 * the text those commands wrote. Helpers read labels, button states and checkpoint renderers.
 * SetField and Boot's hook let a test change state after the scene is built but before its first
 * frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

//each test runs the start's scene, from the engine's clean state, with the start's commands
public class GameTests
{
	/// <summary>
	/// This collects everything written through Console once the constructor has redirected output
	/// here. Boot empties it, so it only ever holds output from the latest boot onward.
	/// </summary>
	private readonly StringWriter m_log = new StringWriter ();

	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from its own boot.
	/// </summary>
	public GameTests ()
	{
		Console.SetOut (m_log);
		Boot ();
	}

	/// <summary>
	/// The order matters. Player state and the log are cleared first, then the scene is built. The
	/// hook runs before the first frame, so start-up code already sees what it changed, such as a
	/// nulled store field or an added owned purchase.
	/// </summary>
	private void Boot (Action beforeStart = null)
	{
		Player.Clear ();
		m_log.GetStringBuilder ().Clear ();
		Scene.Build ();
		beforeStart?.Invoke ();
		Player.Frame ();
	}

	/// <summary>
	/// Run notes the log length before the commands and returns only the text after that point. For
	/// example, if the log held 120 characters and the commands wrote 30 more, Run returns those
	/// last 30.
	/// </summary>
	private string Run (params string[] lines)
	{
		int from = m_log.GetStringBuilder ().Length;
		foreach (string line in lines)
			Program.Run (line);
		return m_log.ToString ().Substring (from);
	}

	/// <summary>
	/// Win picks level 1, lets 10 seconds pass and drives through all three checkpoints before the
	/// finish. The tests therefore expect "TIME TAKEN = 10" and a timer of 00:50.
	/// </summary>
	private string Win () { return Run ("send 1 OnLevelSelected", "wait 10", "drive cp", "drive cp", "drive cp", "drive finish"); }
	private static string Label (string name) { return GameObject.Find (name).GetComponent<Text> ().text; }
	private static bool Pressed (string name) { return GameObject.Find (name).GetComponent<RCC_UIController> ().pressing; }
	/// <summary>
	/// Each checkpoint renderer gives one "material position" entry, joined with ", ". With no
	/// renderers left, the result is an empty string.
	/// </summary>
	private static string CheckPoints () { return string.Join (", ", Object.FindObjectsOfType<Renderer> ().Select (r => r.material.name + " " + r.transform.position)); }
	/// <summary>
	/// The lookup runs on typeof(T) with NonPublic | Instance, so the private field must be
	/// declared on T itself.
	/// </summary>
	private static void SetField<T> (T target, string field, object value)
	{
		typeof (T).GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}

	/// <summary>
	/// The check works in the XZ plane only, since height is ignored. d runs from the arrow to the
	/// tagged object. A 2D cross product of zero means d lies along the arrow's forward vector, and
	/// a positive dot product means the arrow points toward the target, not away. For example, with
	/// the arrow at the origin facing (0,0,1) and the target at (10,0,50), the cross product is 10,
	/// so the assertion fails.
	/// </summary>
	private static void AssertArrowFaces (string tag)
	{
		Transform arrow = Object.FindObjectOfType<ArrowDirection> ().transform;
		Vector3 d = GameObject.FindGameObjectWithTag (tag).transform.position - arrow.position, f = arrow.forward;
		Assert.Equal (0f, d.x * f.z - d.z * f.x, 3);
		Assert.True (d.x * f.x + d.z * f.z > 0f);
	}

	[Fact]
	public void LevelMenuOpensLevelOneOnlyAndTheNextRunAfterAWinOpensLevelTwo ()
	{
		Assert.Equal ("unlock", GameObject.Find ("1").GetComponent<Image> ().sprite.name);
		Assert.False (GameObject.Find ("2").GetComponent<Button> ().interactable);
		Assert.Equal ("lock", GameObject.Find ("3").GetComponent<Image> ().sprite.name);
		Run ("send 2 OnLevelSelected");
		Assert.Null (GameObject.Find ("GamePlay"));
		// PlayerPrefs is bound to a temp file before the win so that Save writes the unlock there.
		// The prefs are then cleared and reloaded from that file to show the unlock survives a
		// rebuilt scene.
		string file = Path.GetTempFileName ();
		PlayerPrefs.Load (file);
		Win ();
		PlayerPrefs.Save ();
		Player.Clear ();
		PlayerPrefs.Load (file);
		Scene.Build ();
		Assert.True (GameObject.Find ("2").GetComponent<Button> ().interactable);
		Assert.False (GameObject.Find ("3").GetComponent<Button> ().interactable);
	}

	[Fact]
	public void RaceStartsWithCheckPointsCarArrowTimerMusicAndTimeOfDay ()
	{
		Assert.Contains ("[Music] plays gameplay music (loop)", Run ("send 1 OnLevelSelected"));
		// The current checkpoint shows green and the next one shows yellow. Later checkpoints have
		// no renderer yet.
		Assert.Equal ("green (10, 0, 50), yellow (40, 0, 100)", CheckPoints ());
		Assert.NotNull (GameObject.FindGameObjectWithTag ("FinishLine"));
		Assert.Equal ("Car0(Clone) (0, 0, 0)", Object.FindObjectOfType<RCC_CarControllerV3> ().name + " " + Object.FindObjectOfType<RCC_CarControllerV3> ().transform.position);
		AssertArrowFaces ("CheckPoint");
		Assert.Equal ("Time Left : 01:00", Label ("Timer"));
		// One simulated second moves the label from 01:00 to 00:59.
		Run ("wait 1");
		Assert.Equal ("Time Left : 00:59", Label ("Timer"));
		Assert.InRange (Object.FindObjectOfType<DayAndNightControl> ().currentTime, 0.000001f, 1f);
	}

	[Fact]
	public void CheckPointsGoInOrderAndOnlyTheLastOpensTheFinishLine ()
	{
		// Reaching the finish before any checkpoint records no time.
		Assert.DoesNotContain ("TIME TAKEN", Run ("send 1 OnLevelSelected", "drive finish"));
		Run ("drive cp");
		Assert.Equal ("green (40, 0, 100), yellow (0, 0, 150)", CheckPoints ());
		AssertArrowFaces ("CheckPoint");
		Run ("drive cp");
		Assert.Equal ("green (0, 0, 150)", CheckPoints ());
		// One checkpoint is still open here, so the finish stays inactive.
		Assert.False (Object.FindObjectOfType<FinishLine> ().isFinishActive);
		Run ("drive cp");
		Assert.Equal ("", CheckPoints ());
		Assert.True (Object.FindObjectOfType<FinishLine> ().isFinishActive);
		AssertArrowFaces ("FinishLine");
	}

	[Fact]
	public void WinningStopsTheTimerUnlocksTheNextLevelAndShowsTheRewardFiveSecondsLater ()
	{
		Assert.Contains ("TIME TAKEN = 10 for level number 1", Win ());
		Assert.Equal (2, UIManager.SharedInstance.UnlockedLevelNumber);
		Assert.True (Pressed ("Brake"));
		Assert.NotNull (GameObject.Find ("Fireworks(Clone)"));
		Assert.True (GameObject.FindGameObjectWithTag ("FinishLine").transform.GetChild (1).gameObject.activeSelf);
		// The reward appears exactly 5 seconds after the win. It has not appeared at 4.5 seconds,
		// and it has after 0.5 seconds more.
		Assert.DoesNotContain ("game complete", Run ("wait 4.5"));
		Assert.Contains ("[SFX] plays game complete once", Run ("wait 0.5"));
		Assert.Equal ("4571", Label ("Reward"));
		Assert.Equal ("Time Left : 00:50", Label ("Timer"));
	}

	[Fact]
	public void WinningALowerLevelUnlocksNothing ()
	{
		// The player has already reached level 3, so winning level 1 must not lower the unlocked
		// level to 2.
		UIManager.SharedInstance.UnlockedLevelNumber = 3;
		Win ();
		Assert.Equal (3, UIManager.SharedInstance.UnlockedLevelNumber);
	}

	[Fact]
	public void LosingWhenTheTimerRunsOutShowsGameOverAndExtraTimeAddsHalfTheLevelTime ()
	{
		// At 60.75 seconds the 60-second timer has not yet ended the race. The next 0.25 seconds
		// cross the limit and the game-over popup appears.
		Run ("send 1 OnLevelSelected", "wait 60.75");
		Assert.Null (GameObject.Find ("GameOverPopup"));
		Assert.Contains ("[SFX] plays game over once", Run ("wait 0.25"));
		Assert.NotNull (GameObject.Find ("GameOverPopup"));
		Assert.True (Pressed ("Brake"));
		// ExtraTime adds time to the timer, which then reads 00:29, and releases the brake. The
		// race picks up with checkpoint order still enforced.
		Run ("send GamePlay ExtraTime");
		Assert.Equal ("Time Left : 00:29", Label ("Timer"));
		Assert.False (Pressed ("Brake"));
		Assert.DoesNotContain ("TIME TAKEN", Run ("drive finish"));
		Assert.Contains ("TIME TAKEN", Run ("drive cp", "drive cp", "drive cp", "drive finish"));
	}

	[Fact]
	public void HeadlightsToggleSwitchesHighBeams ()
	{
		Run ("send 1 OnLevelSelected", "send GamePlay OnToggleLightsClicked true");
		Assert.True (Object.FindObjectOfType<RCC_CarControllerV3> ().highBeamHeadLightsOn);
		// The same toggle call, sent a second time, turns the high beams back off.
		Run ("send GamePlay OnToggleLightsClicked true");
		Assert.False (Object.FindObjectOfType<RCC_CarControllerV3> ().highBeamHeadLightsOn);
	}

	[Fact]
	public void AudioPlaysStopsAndPausesAsCalled ()
	{
		Assert.Contains ("[SFX] plays level button once", Run ("send 1 OnLevelSelected"));
		Assert.Contains ("[SFX] plays button once", Run ("send AudioManager PlayButtonClickedSound"));
		Assert.Contains ("[Music] paused", Run ("send AudioManager PauseBGMusic"));
		Assert.Contains ("[Music] stopped", Run ("send AudioManager StopBGMusic"));
	}

	[Fact]
	public void StoreListsProductsAndAnswersUnpaidWithoutAward ()
	{
		// Store start-up runs during the constructor's boot, so its message is only in the full
		// log, not in any Run result.
		Assert.Contains ("In App Purchase Manger Initialized!!!", m_log.ToString ());
		Assert.Contains ("unlock_hero: Unlock Hero, Unlocks the third car. $1.99 (1.99 USD)", Run ("product 1"));
		Assert.Contains ("InApp Purchase Failed. Reason = Payment declined", Run ("send IAP PurchaseNonConsumableProduct 1"));
		Assert.Contains ("InApp Purchase Failed", Run ("send IAP PurchaseConsumableProduct 0"));
		// A sum of zero shows that neither reward was granted.
		Assert.Equal (0, PlayerPrefs.GetInt ("HeroUnlocked2") + PlayerPrefs.GetInt ("AdsDisabled"));
		Assert.Contains ("nothing restored", Run ("send IAP RestorePurchases"));
	}

	[Fact]
	public void StoreInitStopsWithoutSkusOrKey ()
	{
		// Boot runs once for each nulled field. Because Boot clears the log, each pair of
		// assertions sees only that boot's output.
		foreach (string field in new[] { "androidSecretKey", "androidSKU" }) {
			Boot (() => SetField (IAPController.SharedInstance, field, null));
			Assert.Contains ("Android Product Identifiers or Secret key couldn't be found.", m_log.ToString ());
			Assert.DoesNotContain ("[Billing] connected", m_log.ToString ());
		}
	}

	[Fact]
	public void PaidPurchasesAwardPerProductAndConsumablesAreConsumed ()
	{
		// This switch makes the billing client approve payments.
		AndroidInAppPurchaseManager.Client.paid = true;
		Run ("send IAP PurchaseNonConsumableProduct 0");
		Assert.Equal (1, PlayerPrefs.GetInt ("AdsDisabled"));
		Run ("send IAP PurchaseNonConsumableProduct 1");
		Assert.Equal (1, PlayerPrefs.GetInt ("HeroUnlocked2"));
		Assert.Equal ("Hero 0 : Unlocked", Label ("HeroScreen"));
		Assert.Contains ("OnAndroidProductConsumed unlock_hero", Run ("send IAP PurchaseConsumableProduct 1"));
		// The consumed product must be gone from the client's inventory.
		Assert.DoesNotContain (AndroidInAppPurchaseManager.Client.Inventory.Purchases, p => p.SKU == "unlock_hero");
	}

	[Fact]
	public void OwnedPurchasesAreAwardedAtStart ()
	{
		// The owned purchase is added before the first frame, so the start-up restore grants its
		// reward.
		Boot (() => AndroidInAppPurchaseManager.Client.Inventory.Purchases.Add (new GooglePurchaseTemplate { SKU = "remove_ads" }));
		Assert.Equal (1, PlayerPrefs.GetInt ("AdsDisabled"));
	}

	[Fact]
	public void NotificationsAreScheduledOnPauseWithTheirCustomParamsAndCancelledOnResumeAndStart ()
	{
		// Boot cancels pending notifications, with none to cancel. Pausing schedules one line for
		// each notification, in order. Resuming cancels both.
		Assert.Contains ("[Notifications] cancelled 0", m_log.ToString ());
		string[] scheduled = Run ("send LocalNotifications OnApplicationPause true").Split ('\n');
		Assert.Contains ("\"Come back!\" \"Your car is waiting.\" in 3600 s, shown in foreground, picture icon", scheduled[0]);
		Assert.DoesNotContain ("sound", scheduled[0]);
		Assert.Contains ("\"Daily race\" \"A new race is open.\" in 86400 s, shown in foreground, picture icon, icon ic_car, sound horn, vibration", scheduled[1]);
		Assert.Contains ("[Notifications] cancelled 2", Run ("send LocalNotifications OnApplicationPause false"));
	}

	[Fact]
	public void RateUsShowsThePopupUntilRatedThenThanksUnlessForced ()
	{
		Assert.Contains ("[Rate popup]", Run ("send RateUs ShowRateUs"));
		// Once the player has rated, ShowRateUs thanks them instead. Passing true still forces the
		// popup.
		Run ("answer rated");
		Assert.Contains ("Thanks for Support!", Run ("send RateUs ShowRateUs"));
		Assert.Contains ("[Rate popup]", Run ("send RateUs ShowRateUs true"));
	}

	[Fact]
	public void RateUsRecordsDeclinedButNotRemindAndShowsAtTheMatchingPlayNumberOnly ()
	{
		// The popup appears only when the given play number matches, which here is 0.
		Assert.DoesNotContain ("[Rate popup]", Run ("send RateUs ShowRateUsAtLevel 1"));
		Run ("send RateUs ShowRateUsAtLevel 0", "answer remind");
		// Choosing "remind" leaves isRated at 0, while choosing "declined" sets it to 1 and stops
		// later prompts.
		Assert.Equal (0, PlayerPrefs.GetInt ("isRated"));
		Run ("send RateUs ShowRateUs", "answer declined");
		Assert.Equal (1, PlayerPrefs.GetInt ("isRated"));
		Assert.DoesNotContain ("[Rate popup]", Run ("send RateUs ShowRateUsAtLevel 0"));
	}

	[Fact]
	public void ShareOpensTheShareSheetWithTheImageWhenGiven ()
	{
		// The share command splits on "|" into a title, a text and an optional image file.
		Assert.Contains ("[Share] Hi: Come race", Run ("share Hi | Come race"));
		Assert.Contains ("[Share] Hi: Come race with image shot.png", Run ("share Hi | Come race | shot.png"));
	}

	[Fact]
	public void PlatformSpecificButtonIsHiddenOnAndroidUnlessEnabledForAndroid ()
	{
		Assert.Null (GameObject.Find ("RestoreButton"));
		// GameObject.Find misses the button while it is inactive, so GameObject.all is searched
		// instead.
		GameObject button = GameObject.all.First (g => g.name == "RestoreButton");
		SetField (button.GetComponent<PlatformSpecificButton> (), "enableAndroid", true);
		button.SetActive (true);
		Assert.NotNull (GameObject.Find ("RestoreButton"));
	}
}
