using UnityEngine;
using Xunit;

public class PayoutTest : SceneTest
{
	[Fact]
	public void TwoWinningLinesReachTheCreditsOnce()
	{
		PlayerPrefs.SetString("SlotMachine_lines", "5");
		Load();
		Arrange(0, "kirsche", "banane", "orange");
		Arrange(1, "erdbeere", "orange", "banane");
		Arrange(2, "banane", "erdbeere", "kirsche");
		// kirsche, any, any pays 2 on line 2 (first row) and on line 4 (rows 1, 2, 3)
		FinishSpin();
		Assert.Equal(4, Data.GetWin());
		Assert.Equal(254, Data.GetScore());
	}
}
