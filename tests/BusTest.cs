/*
 * Two fixtures check the message bus and the round controller. PostMan delivers each queued
 * message on Update to every live receiver once; Register returns false for a receiver that is
 * already registered, and a destroyed receiver gets nothing afterwards. SlotMachine answers
 * BetIsPayed with SpinStart and answers BetLineManagerFinished with RoundFinished.
 */
using UnityEngine;
using Xunit;

public class BusTest : SceneTest
{
	[Fact]
	public void DeliversToEveryReceiverOnceAndDropsDestroyedOnes()
	{
		PostMan.Start();
		Recorder first = new GameObject("first").AddComponent<Recorder>();
		Recorder second = new GameObject("second").AddComponent<Recorder>();
		Host.RunFrame();
		// The Recorder has already registered itself during the frame, so registering it again is
		// refused.
		Assert.False(PostMan.Register(first));
		PostMan.SendMessage("Hello");
		PostMan.Update();
		Object.Destroy(second.gameObject);
		Host.RunFrame();
		PostMan.SendMessage("Again");
		PostMan.Update();
		// A second Update with nothing new queued must not deliver Again a second time.
		PostMan.Update();
		Assert.Equal(new[] { "Hello", "Again" }, first.messages);
		Assert.Equal(new[] { "Hello" }, second.messages);
	}
}

public class SlotMachineTest : SceneTest
{
	[Fact]
	public void PaidBetSpinsAndFinishedLinesEndTheRound()
	{
		Load();
		recorder.messages.Clear();
		PostMan.SendMessage("BetIsPayed");
		Host.RunFrame();
		// Two frames let the message be delivered and the machine's answer be delivered back to
		// the recorder.
		Host.RunFrame();
		Assert.Contains("SpinStart", recorder.messages);
		Assert.DoesNotContain("RoundFinished", recorder.messages);
		PostMan.SendMessage("BetLineManagerFinished");
		Host.RunFrame();
		Host.RunFrame();
		Assert.Contains("RoundFinished", recorder.messages);
	}
}
