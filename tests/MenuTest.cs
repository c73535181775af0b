/*
 * Plays the menus, the ad banner, the store links and the screen adaptation in the loaded example
 * scene. Menus slide in and out over time, so the helpers run the scene for a second after each
 * click or Escape key release before anything is read. Options write to Data at once, Cancel puts
 * back the values saved before, and Okay keeps them into the next run, which Restart starts from
 * the saved prefs. Purchases fail unless InAppPurchaseManager.ApproveNextPurchase is called first.
 * Store, URL, ad and sound calls are checked through the tagged lines they write to the captured
 * output.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Reign;
using UnityEngine;
using Xunit;

/// <summary>The menus (help, options, coin shop, quit, bankrupt), the banner and the screen adaptation, played in the example's scene.</summary>
public class MenuTest : SceneTest
{
	/// <summary>
	/// Only direct children of menuContainer are searched, and null comes back when no child has
	/// that name.
	/// </summary>
	static Transform Menu(string name)
	{
		return Child(GameObject.Find("menuContainer").transform, name);
	}

	static Transform Child(Transform parent, string name)
	{
		foreach (Transform t in parent) if (t.name == name) return t;
		return null;
	}

	static void Escape()
	{
		// The key release is what opens or closes a menu; one frame handles it, and the extra
		// second lets the slide finish.
		Host.ReleaseKey(KeyCode.Escape);
		Host.RunFrame();
		Host.Run(1f);
	}

	static void Open(string button)
	{
		Click(button);
		Host.Run(1f);
	}

	[Fact]
	public void HelpSlidesInWithThePayTableAndSlidesOutWithIt()
	{
		Load();
		Click("HelpButton");
		Transform help = Menu("helpMenu");
		// The menu is read right after the click, before any time has passed, so it is still at
		// its start position.
		Assert.True(help.position.y < -5f, "starts below the screen");
		Host.Run(1f);
		Assert.Equal(0f, help.position.y, 3);
		IEnumerable<string> wins = GameObject.Find("PayTable").transform.Cast<Transform>()
			.Select(line => Child(line, "winTxt").GetComponent<TextMesh>().text);
		// These are the win column of the ten pay table lines, in the order the lines appear as
		// children.
		Assert.Equal(new[] { "2", "5", "8", "10", "12", "14", "16", "18", "100", "200" }, wins);
		Assert.Contains("| 200", Screen());
		Open("MenuCloseButton");
		Assert.False(help.gameObject.activeSelf);
		// GameObject.Find returns only active objects, so null means the pay table is gone or
		// hidden once the menu closes.
		Assert.Null(GameObject.Find("PayTable"));
		Open("HelpButton");
		Assert.NotNull(GameObject.Find("PayTable"));
		Escape();
		Assert.Null(GameObject.Find("PayTable"));
		Open("HelpButton");
		Assert.NotNull(GameObject.Find("PayTable"));
	}

	[Fact]
	public void OptionsFlipTheSettingsCancelPutsThemBackOkayKeepsThemForTheNextRun()
	{
		Load();
		Transform start = GameObject.Find("StartButton").transform, stop = GameObject.Find("StopButton").transform;
		Open("OptionsButton");
		// Each click flips one option, taking it from its default to the opposite value.
		foreach (string box in new[] { "SoundFxButton", "MirrorStartButton", "BonusWheelButton", "MotorSoundButton" }) Click(box);
		Assert.Equal(new[] { false, true, false, false }, new[] { Data.soundFxOn, Data.mirrorStartButton, Data.bonusWheelMode, Data.motorSound });
		Assert.Equal(-2.8f, start.position.x, 3);
		// Mirroring moves the start button from x 2.8 to -2.8, and the stop button ends at -1.6.
		Assert.Equal(-1.6f, stop.position.x, 3);
		Open("CancelButton");
		Assert.Equal(new[] { true, false, true, true }, new[] { Data.soundFxOn, Data.mirrorStartButton, Data.bonusWheelMode, Data.motorSound });
		Assert.Equal(2.8f, start.position.x, 3);
		Open("OptionsButton");
		Click("SoundFxButton");
		Open("OkayButton");
		output.GetStringBuilder().Clear();
		Click("CoinButton");
		// With sound switched off and kept by Okay, the coin click writes no sound line.
		Assert.DoesNotContain("[sound]", output.ToString());
		Restart();
		Assert.False(Data.soundFxOn);
	}

	/// <summary>
	/// Each call flips the sound option and confirms it, so two calls bring it back to the starting
	/// value.
	/// </summary>
	static void FlipSoundFx()
	{
		Open("OptionsButton");
		Click("SoundFxButton");
		Open("OkayButton");
	}

	[Fact]
	public void SoundFxOffDuringTheWheelSpinSilencesItAndTheReelsSpinAfterIt()
	{
		Load();
		Arrange(0, "mrGambles", "mrGambles", "orange");
		FinishSpin(10f);
		// Holding the start button for a second while the wheel is up spins the wheel.
		Host.MouseDown(GameObject.Find("StartButton"));
		Host.Run(1f);
		Host.MouseUp(GameObject.Find("StartButton"));
		FlipSoundFx();
		output.GetStringBuilder().Clear();
		Host.Run(20f);
		Assert.DoesNotContain("[sound]", output.ToString());
		// After 20 seconds the wheel round is over and the reel manager is back.
		Assert.NotNull(Find<ReelManager>());
		FlipSoundFx();
		recorder.messages.Clear();
		output.GetStringBuilder().Clear();
		Spin();
		Assert.Contains("RoundFinished", recorder.messages);
		// Sound is back on after the second flip, so the next reel spin plays its motor sound
		// again.
		Assert.Contains("[sound] speedUp_full", output.ToString());
	}

	[Fact]
	public void OptionsShowEachSavedStateOnTheFirstOpening()
	{
		// Prefs keep the option as the string False; it is set before Load so the first opening of
		// the options shows it.
		PlayerPrefs.SetString("Data_soundFxOn", "False");
		Load();
		Open("OptionsButton");
		Transform box = GameObject.Find("SoundFxButton").transform;
		Assert.False(Child(box, "checkBoxOn").gameObject.activeSelf);
		Assert.True(Child(box, "checkBoxOff").gameObject.activeSelf);
	}

	[Fact]
	public void CancelPutsBackTheSavedStatesForTheNextRun()
	{
		Load();
		Open("OptionsButton");
		Click("SoundFxButton");
		Click("MirrorStartButton");
		Open("CancelButton");
		// Cancel writes the earlier values back, so after the restart the unsaved changes are
		// gone.
		Restart();
		Assert.True(Data.soundFxOn);
		Assert.False(Data.mirrorStartButton);
	}

	[Fact]
	public void CoinShopShowsThePricesAndTheUnpaidAnswer()
	{
		Load();
		Open("CoinShopButton");
		IEnumerable<string> prices = Enumerable.Range(1, 7)
			.Select(i => Child(GameObject.Find("shopLine" + i).transform, "price").GetComponent<TextMesh>().text);
		// Prices are read from shopLine1 to shopLine7 in order.
		Assert.Equal(new[] { "$0.99", "$1.99", "$2.99", "$0.99", "$1.49", "$0.99", "$1.99" }, prices);
		Click("shopLine1");
		Host.RunFrame();
		Assert.Contains("[message] Buy Status: There was a problem, please try later again.", output.ToString());
		// The unapproved purchase leaves the credits at the starting 250.
		Assert.Equal(250, Data.GetScore());
		CoinShopMenu shop = Find<CoinShopMenu>();
		Assert.False(shop.maybeButton.activeSelf);
		Assert.True(shop.closeButton.activeSelf);
	}

	[Fact]
	public void PaidProductsBringWhatTheirIdsSay()
	{
		Load();
		Open("CoinShopButton");
		foreach (string line in new[] { "shopLine1", "shopLine4", "shopLine6" })
		{
			// Each approval covers only the next purchase, so it is repeated before every click.
			InAppPurchaseManager.ApproveNextPurchase();
			Click(line);
			Host.RunFrame();
		}
		// 1250 is the starting 250 plus 1000 coins from shopLine1; the wild bonus and booster
		// counters come from the other two lines.
		Assert.Equal(1250, Data.GetScore());
		Assert.Equal(25, Data.wildBonusCounter);
		Assert.Equal(10, Data.doubleBoosterCounter);
		Assert.True(Data.IsBuyer());
		Assert.Contains("[message] Buy Status: You just purchased 1000 Gamble Coins!", output.ToString());
		// Any approved purchase makes the player a buyer, and the banner is disposed.
		Assert.Contains("[ad] banner disposed", output.ToString());
	}

	[Fact]
	public void TheBannerComesAfterThirtySecondsForPlayersWhoNeverBought()
	{
		Load();
		output.GetStringBuilder().Clear();
		Host.Run(17f);
		Assert.DoesNotContain("[ad] banner shown", output.ToString());
		Host.Run(2f);
		// The banner first appears between 17 and 19 seconds after Load returns.
		Assert.Contains("[ad] banner shown", output.ToString());
		PlayerPrefs.SetString("Data_isBuyer", "True");
		output.GetStringBuilder().Clear();
		// The buyer flag is stored as the string True, so a run of 31 seconds after Restart makes
		// no ad calls.
		Restart(31f);
		Assert.DoesNotContain("[ad]", output.ToString());
	}

	[Fact]
	public void BackShowsTheQuitMenuAndClosesTheHelpMenuYesQuitSavesAndEnds()
	{
		// After 31 seconds the banner is already up, which lets the quit path show it being
		// hidden.
		Load(31f);
		Escape();
		Transform quit = Menu("quitMenu");
		Assert.True(quit.gameObject.activeSelf);
		// In the first session the rate button stays hidden.
		Assert.False(Child(quit, "RateButton").gameObject.activeSelf);
		Assert.Equal(0.45f, Child(quit, "YesQuitButton").position.y, 3);
		Assert.Equal(-0.45f, Child(quit, "MenuCloseButton").position.y, 3);
		Open("MenuCloseButton");
		Assert.False(quit.gameObject.activeSelf);
		Escape();
		Assert.Equal(0.45f, Child(quit, "YesQuitButton").position.y, 3);
		Open("MenuCloseButton");
		Open("HelpButton");
		// With the help menu open, Escape only closes the help; the next Escape opens the quit
		// menu again.
		Escape();
		Assert.False(Menu("helpMenu").gameObject.activeSelf);
		Escape();
		output.GetStringBuilder().Clear();
		Open("YesQuitButton");
		Assert.Contains("[ad] banner hidden", output.ToString());
		Assert.True(Host.QuitRequested);
		// Quitting writes the prefs file, and it counts this run as the first play session.
		Assert.Contains("playSessions=1", File.ReadAllText(prefs));
	}

	[Fact]
	public void FromTheFourthSessionRateAndMoreGamesOpenTheStores()
	{
		// Three stored sessions make this run the fourth, which shows the rate button.
		PlayerPrefs.SetString("playSessions", "3");
		Load();
		Escape();
		Assert.True(GameObject.Find("RateButton") != null);
		Click("RateButton");
		Click("MoreGamesButton");
		Host.RunFrame();
		Assert.Contains("[store] review YOUR_BUNDLE_ID", output.ToString());
		Assert.Contains("[url] https://play.google.com/store/apps/developer?id=garveRen", output.ToString());
	}

	[Fact]
	public void BankruptMenuTellsWhyAndCloses()
	{
		PlayerPrefs.SetString("score", "0");
		Load();
		Spin(1f);
		Transform menu = Menu("bankrottMenu");
		// With no credits left, the menu points to the coin shop.
		Assert.Equal("You can get new Coins\nin the CoinShop for\nless then 1$.", Child(menu, "txtInfo").GetComponent<TextMesh>().text);
		Open("MenuCloseButton");
		Assert.False(menu.gameObject.activeSelf);
		Data.SetScore(1);
		Click("CoinButton");
		Spin(1f);
		// With one credit and a bet of two coins, the menu asks for a smaller bet.
		Assert.Equal("Please reduce your Bet\nor buy more Coins\nin the CoinShop.", Child(menu, "txtInfo").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void NarrowScreensWidenTheViewAndKeepEdgeObjectsAtTheirDistance()
	{
		Host.SetScreenSize(640, 1136);
		Load(1f);
		ScreenManager top = AlignedTo(4.6f, true), bottom = AlignedTo(-4.3f, false);
		Host.RunFrame();
		float size = Camera.main.orthographicSize;
		// A 640 by 1136 screen widens the camera from size 5 to between 9.5 and 10.
		Assert.True(size > 9.5f && size < 10f, "size " + size);
		Assert.Equal(size - 0.4f, top.transform.position.y, 3);
		// Each bar keeps its distance to its edge at the design size 5: the top bar at 4.6 stays
		// 0.4 below the top, and the bottom bar at -4.3 stays 0.7 above the bottom.
		Assert.Equal(-size + 0.7f, bottom.transform.position.y, 3);
		Restart(1f);
		top = AlignedTo(4.6f, true);
		Host.RunFrame();
		Assert.Equal(5f, Camera.main.orthographicSize);
		// After Restart the camera is back at size 5 and the top bar stays at 4.6.
		Assert.Equal(4.6f, top.transform.position.y, 3);
	}

	static ScreenManager AlignedTo(float y, bool top)
	{
		// Top aligned bars sit at y 4.6 and bottom aligned bars at y -4.3 in these tests; exactly
		// one of the two align flags is set.
		ScreenManager screen = Scene.Obj(top ? "topBar" : "bottomBar", null, 0f, y).AddComponent<ScreenManager>();
		screen.camera = Camera.main;
		screen.alignTop = top;
		screen.alignBottom = !top;
		return screen;
	}

	[Fact]
	public void MenuButtonCheckBoxFlipsOnReleaseAndTabButtonsTurnEachOtherOn()
	{
		PostMan.Start();
		recorder = new GameObject("recorder").AddComponent<Recorder>();
		MenuButton tabA = Button("tabButtonA"), tabB = Button("tabButtonB"), box = Button("box");
		tabA.disableOnMouseUp = tabB.disableOnMouseUp = true;
		box.isCheckBox = true;
		GameObject on = Scene.Shape("checkBoxOn", box.transform, 0f, 0f), off = Scene.Shape("checkBoxOff", box.transform, 0f, 0f);
		Host.RunFrame();
		Click("tabButtonA");
		PostMan.Update();
		// A tab button turns itself off on release and disables its collider, so it cannot be
		// pressed again.
		Assert.False(tabA.on || tabA.collider2D.enabled);
		Click("tabButtonB");
		PostMan.Update();
		Assert.True(tabA.on);
		// Pressing the other tab turns the first one back on and turns itself off.
		Assert.False(tabB.on);
		Click("box");
		PostMan.Update();
		Assert.True(off.activeSelf && !on.activeSelf);
		Click("box");
		PostMan.Update();
		Assert.True(on.activeSelf && !off.activeSelf);
		// Each box click sends the button's release message and then its check box message, both
		// named after the button.
		Assert.Equal(new[] { "boxUp", "boxCheckBox", "boxUp", "boxCheckBox" }, recorder.messages.Where(m => m.StartsWith("box")));
	}

	static MenuButton Button(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider2D>();
		// The collider is added before MenuButton, and the tab test checks that collider being
		// disabled.
		return go.AddComponent<MenuButton>();
	}

	/// <summary>Keeps the EnterExitStage callbacks its owner receives.</summary>
	class StageOwner : MonoBehaviour
	{
		/// <summary>
		/// Callback strings in the order they arrive.
		/// </summary>
		public List<string> calls = new List<string>();

		void EnterExitStageCallback(string msg)
		{
			calls.Add(msg);
		}
	}

	[Fact]
	public void EnterExitStageEntersShowsAndExitsOnTimeAndTellsItsOwner()
	{
		StageOwner owner = new GameObject("owner").AddComponent<StageOwner>();
		EnterExitStage stage = Scene.Shape("stage", null, 0f, 0f).AddComponent<EnterExitStage>();
		stage.SetOwner(owner.gameObject);
		// The stage enters from 10 units below its end position, with rotation, scale and colour
		// left unchanged.
		stage.SetStartConditions(new Vector3(0f, -10f, 0f), Quaternion.identity, Vector3.one, Color.white);
		stage.SetEndConditions(Vector3.zero, Quaternion.identity, Vector3.one, Color.white);
		stage.SetBooleanConditionsForShow(true, false, false, false);
		stage.SetBooleanConditionsForHide(true, false, false, false, false);
		// These times drive the timings below: the stage is on stage by 0.6 seconds, still there
		// at 1.4, partway out at 1.8 and gone by 2.2.
		stage.SetMaxBlendTime(0f, 0.5f, 1f, 0.5f);
		stage.Show();
		Host.Run(0.25f);
		float y = stage.transform.position.y;
		Assert.True(y > -5f && y < 0f, "y " + y);  // slow in: more than half the way at half the time
		Assert.Empty(owner.calls);
		Host.Run(0.35f);
		Assert.Equal(0f, stage.transform.position.y);
		Assert.Equal(new[] { "onStage" }, owner.calls);
		Host.Run(0.8f);
		Assert.Equal(0f, stage.transform.position.y);
		Host.Run(0.4f);
		y = stage.transform.position.y;
		Assert.True(y > -5f && y < 0f, "y " + y);  // slow out: less than half the way back at half the time
		Assert.Equal(new[] { "onStage" }, owner.calls);
		Host.Run(0.4f);
		// The exit callback string is spelled destoyed.
		Assert.Equal(new[] { "onStage", "destoyed" }, owner.calls);
		Assert.False(stage.renderer.enabled);
		// After the exit the renderer is off and the stage is back at its start position.
		Assert.Equal(-10f, stage.transform.position.y, 0);

		stage.SetMaxBlendTime(0.5f, 0.5f, -1f, 0.5f); // waits, enters, then stays until Hide
		stage.Show();
		Host.Run(5f);
		Assert.Equal(0f, stage.transform.position.y);
		// The second Show sends onStage again but no exit, since it stays until Hide.
		Assert.Equal(new[] { "onStage", "destoyed", "onStage" }, owner.calls);
	}
}
