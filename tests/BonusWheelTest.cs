/*
 * Drives the bonus wheel through the scene and reads the results from Data, the message recorder
 * and scene lookups. Two mrGambles with an orange, finished as a spin, brings up the wheel in
 * place of the reel manager, and a spin of the wheel pays one slice before the reels return. With
 * the wheel mode off, the same combo pays as a line win instead. A reel manager made again from
 * its prefab, once it gets the restart message, puts back the first cars recorded before the wheel
 * started.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BonusWheelTest : SceneTest
{
	/// <summary>
	/// Sorting by name makes the array independent of the order FindObjectsOfType returns, so two
	/// snapshots can be compared element by element.
	/// </summary>
	static int[] FirstCars()
	{
		return Object.FindObjectsOfType<Reel>().OrderBy(r => r.name).Select(r => r.firstCar.id).ToArray();
	}

	[Fact]
	public void WheelPaysTheSliceOnceAndTheReelsAndRoundComeBack()
	{
		Load();
		int score = Data.GetScore();
		// With the wheel mode on, as it is after Load, this combo starts the wheel instead of
		// paying a line; the second test shows the same combo paying 10 once the mode is off.
		Arrange(0, "mrGambles", "mrGambles", "orange");
		FinishSpin(10f);
		Assert.NotNull(Find<BonusWheel>());
		Assert.Null(Find<ReelManager>());
		Assert.Equal(0.85f, GameObject.Find("scoreDisplay").transform.localScale.x, 3);
		Assert.Contains("BonusWheelReady", recorder.messages);
		// The bet stays at one coin because the coin button does nothing while the wheel is up.
		Click("CoinButton");
		Assert.Equal(1, Find<BetManager>().GetCoins());

		Spin(20f);
		// Assert.Single also fails if the wheel reports more than one stop; the slice value is the
		// message's second word, so "WheelSpinStop 50" gives 50.
		string stop = Assert.Single(recorder.messages, m => m.StartsWith("WheelSpinStop"));
		int value = int.Parse(stop.Split(' ')[1]);
		Assert.Contains(value, new[] { 10, 20, 30, 50, 100, 200 });
		Assert.Single(recorder.messages, m => m == "BonusWheelWin");
		Assert.Null(Find<BonusWheel>());
		Assert.Equal(66, Object.FindObjectsOfType<Symbol>().Length);
		Assert.Contains("RoundFinished", recorder.messages);
		// The round's win only has to contain the slice value, not equal it.
		Assert.True(Data.GetWin() >= value);
		Assert.Equal(score + Data.GetWin(), Data.GetScore());

		// The wheel round is over, so the next spin must charge the normal one-coin bet again.
		recorder.messages.Clear();
		score = Data.GetScore();
		Spin();
		Assert.Contains("PayBet", recorder.messages);
		Assert.Equal(score - 1 + Data.GetWin(), Data.GetScore());
	}

	[Fact]
	public void WithTheWheelOffTwoMrGamblesPayTenCoins()
	{
		Load();
		// The wheel mode is switched off after Load and before the spin is arranged, so the
		// finished spin sees it off.
		Data.bonusWheelMode = false;
		ArrangeNoWin();
		Arrange(0, "mrGambles", "mrGambles", "orange");
		FinishSpin();
		Assert.Null(Find<BonusWheel>());
		Assert.Equal(10, Data.GetWin());
		// 260 is the starting 250 credits plus the 10 won, so finishing an arranged spin charges
		// no bet here.
		Assert.Equal(260, Data.GetScore());
	}

	[Fact]
	public void ReelManagerMadeAgainRestoresTheSavedFirstCars()
	{
		Load();
		int[] before = FirstCars();
		// The start message alone, without a winning combo, is enough to remove the reel manager
		// within the four seconds.
		PostMan.SendMessage("BonusWheelStart");
		Host.Run(4f);
		Assert.Null(Find<ReelManager>());
		GameObject prefab = Resources.Load("SlotObjects/ReelManager") as GameObject;
		Object.Instantiate(prefab);
		// One frame lets the new reel manager start up before it is asked to restart.
		Host.RunFrame();
		PostMan.SendMessage("RestartReelManager");
		Host.Run(4f);
		Assert.Equal(before, FirstCars());
		Assert.Contains("ReelManagerRestarted", recorder.messages);
	}
}
