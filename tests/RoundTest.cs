/*
 * Plays whole rounds through the loaded scene: it presses and holds buttons, runs time forward,
 * and reads the text screen, the display components, Data and the captured output. Lanes and Row
 * pick lines out of that screen text, and Hold gives a mouse down, some seconds and a mouse up.
 * Restart starts a second run from the saved prefs, so several tests check that credits, counters,
 * options and reel positions carry over. Theories cover both sides of the bankrupt check, the
 * motor sound option and the debug-only FPS display.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's rounds, played through the scene: press, run, read the displays.</summary>
public class RoundTest : SceneTest
{
	static ReelManager Reels => Find<ReelManager>();
	static MenuButton StopButton => Find<SlotMachine>().stopButton;
	static string BetText => GameObject.Find("displayBet").GetComponent<BetDisplay>().txt.text;

	/// <summary>The screen rows that are three symbol names: the three lanes of the reels.</summary>
	static string[] Lanes(string screen)
	{
		// A line counts as a lane only when it splits on " | " into exactly three known symbol
		// names.
		return screen.Split('\n').Where(l => l.Split(" | ").Length == 3 && l.Split(" | ").All(Scene.Symbols.Contains)).ToArray();
	}

	static string Row(string screen, string start)
	{
		// First throws when no line starts with the prefix, so a missing row fails the test.
		return screen.Split('\n').First(l => l.StartsWith(start));
	}

	static void Hold(string name, float seconds)
	{
		GameObject go = GameObject.Find(name);
		Host.MouseDown(go);
		Host.Run(seconds);
		Host.MouseUp(go);
	}

	[Fact]
	public void StartShowsFreshDisplaysAndASecondRunGoesOnWhereTheFirstLeftOff()
	{
		Load();
		string first = Screen();
		// Displays after Load show 250 credits, a bet of 1, and every counter at zero.
		Assert.Contains("credits | 250 | last win: 0\nbet | 1 | laps | 0\nfree spins | 0 | wild bonus | 0 | double booster | 0\n", first);
		Assert.Equal(3, Lanes(first).Length);

		Click("CoinButton");
		Click("OptionsButton");
		Host.Run(1f);
		Click("MotorSoundButton");
		Click("OkayButton");
		Host.Run(1f);
		Data.wildBonusCounter = 3;
		Spin();
		string before = Screen();

		Restart(0.1f);
		string now = Screen();
		Assert.Equal(Row(before, "credits"), Row(now, "credits"));
		Assert.Contains("laps | 1", now);
		// The spin used one of the three wild bonus spins set before it, leaving 2.
		Assert.Contains("wild bonus | 2", now);
		Assert.Equal(Lanes(before), Lanes(now));
		Host.Run(12f);
		// The bet display shows the two coins from before the restart by 12 seconds in.
		Assert.Contains("bet | 2 | laps | 1", Screen());
		Assert.False(Data.motorSound);
	}

	[Fact]
	public void CoinLineAndMaxButtonsSetTheBetAndThePrefsKeepIt()
	{
		Load();
		string[] Presses(string button, int count) => Enumerable.Range(0, count).Select(i => { Click(button); return BetText; }).ToArray();
		// Coins cycle 1, 2, 3 and back to 1.
		Assert.Equal(new[] { "2", "3", "1" }, Presses("CoinButton", 3));
		Assert.Equal(new[] { "2", "3", "4", "5", "1" }, Presses("LineButton", 5));
		// Max sets 3 coins on 5 lines, a bet of 15; pressed again, it drops back to 1.
		Assert.Equal(new[] { "15", "1" }, Presses("MaxButton", 2));
		Click("CoinButton");
		Click("LineButton");
		Click("LineButton");
		// Two coins on three lines gives a bet of 6, and both values are stored as strings in the
		// prefs.
		Assert.Equal("6", BetText);
		Assert.Equal("2", PlayerPrefs.GetString("SlotMachine_coins"));
		Assert.Equal("3", PlayerPrefs.GetString("SlotMachine_lines"));
	}

	[Fact]
	public void SpinChargesTheBetOnceRunsTheReelsAndEndsTheRound()
	{
		Load();
		recorder.messages.Clear();
		Hold("StartButton", 1f);
		Host.Run(0.5f);
		// The one-coin bet is charged once, taking 250 credits to 249.
		Assert.Equal(249, Data.GetScore());
		Assert.Equal(1, Data.lapsCounter);
		Assert.Contains("[sound] 69695__lukaso__coinsl3", output.ToString());
		Click("StartButton"); // again during the spin: costs nothing more
		Assert.Equal(249, Data.GetScore());

		Host.Run(12f);
		Assert.Contains("AllSpinFinished", recorder.messages);
		Assert.Contains("RoundFinished", recorder.messages);
		Assert.Equal(ReelManager.NOTHING, Reels.gameState);
		int win = Data.GetWin();
		Assert.Equal(249 + win, Data.GetScore());
		// The closing sound depends on the outcome: the lose sound on no win, the win sound
		// otherwise.
		Assert.Contains(win == 0 ? "[sound] soft_lose_01" : "[sound] slot_machine_win_24", output.ToString());

		int score = Data.GetScore();
		Spin();
		Assert.Equal(score - 1 + Data.GetWin(), Data.GetScore());
	}

	[Fact]
	public void WinningLinePaysLineWinTimesCoinsTwiceWithTheBoosterAndShowsIt()
	{
		Load();
		Click("CoinButton");
		Click("CoinButton");
		Data.doubleBoosterCounter = 1;
		ArrangeNoWin();
		Arrange(1, "orange", "orange", "orange");
		FinishSpin();
		// orange x3 pays 10 on line 1, x 3 coins, x 2 booster
		Assert.Equal(60, Data.GetWin());
		// 310 is 250 plus the 60 win, with no bet charged for the arranged spin.
		Assert.Equal(310, Data.GetScore());
		Assert.Contains("credits | 310 | last win: 60", Screen());
		Assert.Equal("60", Find<OnScreenDisplay>().txt.text);
		Assert.Equal(1, GameObject.Find("betLine1").GetComponent<BetLine>().gameState);
		Assert.Equal(1f, GameObject.Find("blendeLinks").renderer.material.color.a);
		Assert.Contains("RoundFinished", recorder.messages);
		string sounds = output.ToString();
		foreach (string clip in new[] { "short_flourish_09", "playful_navigation_09", "69683__lukaso__coinso2", "slot_machine_win_24" })
			Assert.Contains("[sound] " + clip, sounds);
	}

	[Theory]
	[InlineData(10, "MaxButton", "Please reduce your Bet")]
	[InlineData(0, null, "You can get new Coins")]
	public void StartWithoutEnoughCreditsOpensTheBankruptMenuAndDoesNotSpin(int credits, string button, string text)
	{
		Load();
		Data.SetScore(credits);
		if (button != null) Click(button);
		recorder.messages.Clear();
		Spin(2f);
		Assert.Contains(text, Screen());
		Assert.Equal(credits, Data.GetScore());
		Assert.Equal(0, Data.lapsCounter);
		// Besides showing the menu, the start must charge nothing, count no lap and send no
		// SpinStart.
		Assert.DoesNotContain("SpinStart", recorder.messages);
	}

	[Fact]
	public void BonusCountersChangeAtTheEndOfEachSpinAndTheDisplaysShowThem()
	{
		Load();
		Data.lapsCounter = 49;
		Data.freeSpinCounter = 2;
		// two free spins: no charge; lap 50 adds 5 wild spins, which the next spin counts down
		for (int spin = 0; spin < 2; spin++)
		{
			int score = Data.GetScore();
			Spin();
			Assert.Equal(score + Data.GetWin(), Data.GetScore());
		}
		Assert.Contains("laps | 51", Screen());
		// The two free spins were used up, and the 5 wild spins from lap 50 were counted down once
		// to 4.
		Assert.Contains("free spins | 0 | wild bonus | 4 |", Screen());

		ArrangeNoWin();
		Arrange(0, "joker", "joker", "joker");
		FinishSpin();
		// Three jokers on row 0 give 5 free spins.
		Assert.Contains("free spins | 5 | wild bonus | 4 |", Screen());
	}

	[Theory]
	[InlineData(true, "speedUp_full", "gamemachine18")]
	[InlineData(false, "gamemachine18", "speedUp_full")]
	public void SpeedometerFollowsTheReelsAndTheMotorSoundOptionPicksTheSound(bool motorSound, string plays, string silent)
	{
		Load();
		Data.motorSound = motorSound;
		output.GetStringBuilder().Clear();
		Transform needle = Find<SpeedoMeter>().needle;
		GameObject start = GameObject.Find("StartButton");
		Host.MouseDown(start);
		foreach (float step in new[] { 0.5f, 1f, 1.5f })
		{
			Host.Run(step);
			Assert.True(Reels.speed > 0);
			// The expected needle angle is -270 times speed over maximum speed, wrapped into 0 to
			// 360; at half speed that is -135, which wraps to 225.
			float angle = ((-270f * Reels.speed / Reels.maxSpeed) % 360f + 360f) % 360f;
			// The difference is taken modulo 360, so 0 and 360 read as the same angle.
			Assert.InRange(Math.Abs(needle.localEulerAngles.z - angle) % 360f, 0f, 0.01f);
		}
		Host.MouseUp(start);
		Host.Run(10f);
		Assert.Contains("[sound] " + plays, output.ToString());
		Assert.DoesNotContain("[sound] " + silent, output.ToString());
	}

	[Fact]
	public void SoundVolumesReadTheSameWhereTheCommaIsTheDecimalSeparator()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The culture is only changed around Load and is restored in finally, so a failed Load
		// cannot leave it set.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Load(0.1f);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		// The lose sound's volume comes out as 0.3 even under a culture that uses a comma as its
		// decimal separator.
		Assert.Equal(0.3f, UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.clip.name == "soft_lose_01").volume);
	}

	[Fact]
	public void StopButtonBringsTheCarsToRestInTheirSlotsAndEndsTheRound()
	{
		Load();
		Hold("StartButton", 3f);
		Host.Run(0.2f);
		Assert.True(StopButton.on);
		recorder.messages.Clear();
		Click("StopButton");
		Assert.Contains("[sound] slot_machine_spin_stop_06", output.ToString());
		Host.Run(10f);
		Assert.Contains("RoundFinished", recorder.messages);
		foreach (Symbol car in UnityEngine.Object.FindObjectsOfType<Symbol>().Where(s => s.localId < 3))
			Assert.InRange(car.newAngle, 352.5f - 10 * car.localId, 357.5f - 10 * car.localId);
		Assert.Equal(3, Lanes(Screen()).Length);
		Assert.Equal(249 + Data.GetWin(), Data.GetScore());
		// Every car ends with a drag of 0.5.
		Assert.All(UnityEngine.Object.FindObjectsOfType<Symbol>(), car => Assert.Equal(0.5f, car.rigidbody2D.drag));
	}

	[Fact]
	public void ACarHandedToThePhysicsGoesOnAlongItsTrack()
	{
		Load();
		Host.MouseDown(GameObject.Find("StartButton"));
		Host.Run(2f);
		Symbol car = UnityEngine.Object.FindObjectsOfType<Symbol>().First(s => s.localId == 0);
		car.SetRigidbody(true);
		// Right after the car is handed to the physics, its velocity points along the car's up
		// direction to within one degree.
		Assert.InRange(Vector2.Angle(car.rigidbody2D.velocity, car.transform.up), 0f, 1f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FpsShowsOnlyInADebugBuild(bool debug)
	{
		Debug.isDebugBuild = debug;
		Load(1f);
		GameObject fps = GameObject.Find("FPS");
		// At the simulated frame rate the display reads 29 or 30.
		if (debug) Assert.Matches("^FPS: (29|30)$", fps.guiText.text);
		else Assert.Null(fps);
	}

	[Fact]
	public void StopButtonIsWithdrawnWhenTheReelsSlowDown()
	{
		Load();
		// Load already runs an intro spin, which must leave the stop button off as well.
		Assert.False(StopButton.on, "the intro spin left the stop button on");
		Spin();
		Assert.False(StopButton.on, "the spin left the stop button on");
		Assert.False(StopButton.collider2D.enabled);
	}

	[Fact]
	public void HoldingTheStartButtonLongerRaisesTheSpeed()
	{
		Load();
		GameObject start = GameObject.Find("StartButton");
		Host.MouseDown(start);
		Host.Run(1.5f);
		float early = Reels.speed;
		Host.Run(1.5f);
		// The speed must rise by more than 50 between 1.5 and 3 seconds of holding.
		Assert.True(Reels.speed > early + 50, "speed " + early + " after 1.5 s, " + Reels.speed + " after 3 s");
	}

	[Fact]
	public void ASecondRunAfterOnlyTheIntroShowsTheReelsAsTheyStopped()
	{
		Load();
		string[] lanes = Lanes(Screen());
		Restart(0.1f);
		Assert.Equal(lanes, Lanes(Screen()));
	}
}
