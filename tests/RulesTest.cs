/*
 * Checks the rules a round rests on: combo matching and pay, wild symbols, bet limits and locks,
 * the credit check, lap prizes and bonus caps at 99, the data kept between runs, and the order in
 * which PostMan delivers messages. Most cases arrange symbols, finish a spin and read Data or a
 * component's result directly. NamedReceiver logs each delivery into a list it shares with the
 * test, which shows the delivery order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Logs every message it gets, with its own name.</summary>
public class NamedReceiver : MsgReceiver
{
	public List<string> log;

	/// <summary>
	/// The log list is set by the test before any message arrives, and false is always returned.
	/// </summary>
	public override bool OnMessage(Msg msg)
	{
		log.Add(name + ":" + msg.type);
		return false;
	}
}

/// <summary>The rules the round rests on: combos, wilds, bet, credits, bonus caps, prefs, bus.</summary>
public class RulesTest : SceneTest
{
	[Theory]
	[InlineData("kirsche", "banane", "orange", 2)]
	[InlineData("kirsche", "kirsche", "joker", 5)]
	[InlineData("orange", "orange", "joker", 8)]
	[InlineData("mrGambles", "mrGambles", "mrGambles", 200)]
	[InlineData("banane", "kirsche", "kirsche", 0)]
	public void ComboTableMatchesAnyAndPicksTheBestPay(string a, string b, string c, int win)
	{
		Load(0.1f);
		ComboManager combos = Find<ComboManager>();
		int index = combos.getIndexByCombo(new[] { a, b, c });
		// A negative index means no combo matched, which counts as a win of 0.
		Assert.Equal(win, index < 0 ? 0 : combos.getComboWin(index));
	}

	[Theory]
	[InlineData(true, "mrGambles", "orange", "orange", 10)]
	[InlineData(true, "banane", "mrGambles", "mrGambles", 18)]
	[InlineData(true, "mrGambles", "mrGambles", "mrGambles", 200)]
	[InlineData(true, "mrGambles", "banane", "erdbeere", 0)]
	[InlineData(false, "mrGambles", "orange", "orange", 0)]
	public void WildsStandInForOtherSymbolsOnlyWithTheWildBonus(bool wildBonus, string a, string b, string c, int win)
	{
		Load();
		ArrangeNoWin();
		FinishSpin(); // the win fields take the symbols that rest in them
		Data.wildBonusCounter = wildBonus ? 5 : 0;
		Arrange(1, a, b, c);
		// mrGambles, orange, orange pays 10 as three oranges and mrGambles alone pays nothing;
		// without the wild bonus the first case also pays 0.
		Assert.Equal(win, GameObject.Find("betLine1").GetComponent<BetLine>().CheckWin());
	}

	[Fact]
	public void SavedBetIsClampedIntoOneToThreeCoinsAndOneToFiveLines()
	{
		PlayerPrefs.SetString("SlotMachine_coins", "0");
		PlayerPrefs.SetString("SlotMachine_lines", "9");
		Load();
		BetManager bet = Find<BetManager>();
		Assert.Equal(1, bet.GetCoins());
		// A stored 0 coins becomes 1 and a stored 9 lines becomes 5.
		Assert.Equal(5, bet.GetLines());
	}

	/// <summary>
	/// Each tap must be ignored: the bet stays 1 and no credit is taken for the start.
	/// </summary>
	static void TapBetAndStart()
	{
		int credits = Data.GetScore();
		Click("CoinButton");
		Click("LineButton");
		Click("MaxButton");
		Click("StartButton");
		Assert.Equal(1, Find<BetManager>().GetBet());
		Assert.Equal(credits, Data.GetScore());
	}

	[Fact]
	public void BetIsLockedBeforeTheReelsAreReadyAndWhileTheBonusWheelIsUp()
	{
		// Half a second after Load the reels are not yet ready, so the taps are ignored.
		Load(0.5f);
		TapBetAndStart();
		Host.Run(12f);
		Assert.Equal("1", GameObject.Find("displayBet").GetComponent<BetDisplay>().txt.text);
		Assert.Equal(250, Data.GetScore());
		// After 12 seconds no lap has been counted and no credit taken, so the early start never
		// spun.
		Assert.Equal(0, Data.lapsCounter);
		Spin();
		Assert.Equal(249 + Data.GetWin(), Data.GetScore());
		PostMan.SendMessage("BonusWheelReady");
		Host.RunFrame();
		// The wheel ready message locks the bet buttons and the start again.
		TapBetAndStart();
	}

	[Theory]
	[InlineData(15, 0)]
	[InlineData(0, 1)]
	public void CreditsEqualToTheBetOrAFreeSpinAreEnoughToSpin(int credits, int freeSpins)
	{
		Load();
		if (credits > 0) Click("MaxButton");
		Data.SetScore(credits);
		Data.freeSpinCounter = freeSpins;
		// 15 credits against a bet of 15, or no credits with one free spin, both pass the credit
		// check.
		Spin();
		Assert.Equal(1, Data.lapsCounter);
		Assert.Equal(Data.GetWin(), Data.GetScore());
		Assert.Null(GameObject.Find("bankrottMenu"));
	}

	[Theory]
	[InlineData(1000, 0, 0, 100, 0, "*** 100 ***")]
	[InlineData(100000, 0, 0, 5000, 0, "*** 5000 ***")]
	[InlineData(1000, 0, 1, 200, 0, null)]
	[InlineData(50, 97, 0, 0, 99, "2x WILD BONUS")]
	[InlineData(50, 99, 0, 0, 99, null)]
	public void LapMilestonesPayTheirPrizeAndWildSpinsStopAt99(int laps, int wilds, int booster, int win, int wildsAfter, string text)
	{
		Load();
		Data.lapsCounter = laps;
		Data.wildBonusCounter = wilds;
		Data.doubleBoosterCounter = booster;
		ArrangeNoWin();
		FinishSpin();
		Assert.Equal(win, Data.GetWin());
		Assert.Equal(250 + win, Data.GetScore());
		Assert.Equal(wildsAfter, Data.wildBonusCounter);
		if (text != null) Assert.Equal(text, Find<OnScreenDisplay>().txt.text);
		Assert.Contains("RoundFinished", recorder.messages);
	}

	[Fact]
	public void FreeSpinsStopAt99()
	{
		Load();
		Data.freeSpinCounter = 96;
		ArrangeNoWin();
		Arrange(0, "joker", "joker", "joker");
		FinishSpin();
		Assert.Equal(99, Data.freeSpinCounter);
		// The display shows the 3 spins actually added, since 96 plus 5 is capped at 99.
		Assert.Equal("+3x FREE SPIN", Find<OnScreenDisplay>().txt.text);
		Assert.Contains("RoundFinished", recorder.messages);
	}

	[Fact]
	public void DataKeepsCreditsCountersAndOptionsForTheNextRun()
	{
		Load(0.1f);
		Data data = Data;
		data.score = 1234;
		data.win = 7;
		data.lapsCounter = 4321;
		data.wildBonusCounter = 3;
		data.doubleBoosterCounter = 2;
		data.tripleBoosterCounter = 1;
		data.freeSpinCounter = 4;
		foreach (string option in new[] { "SoundFxButton", "BonusWheelButton", "MotorSoundButton" })
			PostMan.SendMessage(option + "CheckBox", false);
		PostMan.SendMessage("MirrorStartButtonCheckBox", true);
		// The option messages carry the new check box state as their argument.
		Host.Run(0.1f);

		Restart(0.1f);
		data = Data;
		Assert.Equal(new[] { 1234, 7, 4321, 3, 2, 1, 4, 2 }, new[] { data.score, data.win, data.lapsCounter, data.wildBonusCounter,
			data.doubleBoosterCounter, data.tripleBoosterCounter, data.freeSpinCounter, data.playSessions });
		Assert.Equal(new[] { false, true, false, false }, new[] { data.soundFxOn, data.mirrorStartButton, data.bonusWheelMode, data.motorSound });
	}

	[Fact]
	public void PostManDeliversEachMessageFromTheLastRegisteredReceiverToTheFirst()
	{
		PostMan.Start();
		List<string> log = new List<string>();
		foreach (string name in new[] { "a", "b", "c" })
		{
			NamedReceiver receiver = new GameObject(name).AddComponent<NamedReceiver>();
			receiver.log = log;
			PostMan.Register(receiver);
		}
		PostMan.SendMessage("one");
		PostMan.SendMessage("two");
		PostMan.Update();
		// Each message goes to the receivers from the last registered to the first, and messages
		// keep the order they were sent in.
		Assert.Equal(new[] { "c:one", "b:one", "a:one", "c:two", "b:two", "a:two" }, log);
	}
}
