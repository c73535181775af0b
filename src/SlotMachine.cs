using UnityEngine;

/// <summary>
/// The game's start and flow: SlotMachineOld's start (the message bus, InitGame and StartGame on
/// the first frame), and the next step of a round for each report of the other managers.
/// </summary>
public class SlotMachine : SlotMachineOld
{
	public float maxIntroTime = 2.0f;
	public MenuButton startButton;
	public MenuButton stopButton;

	private float startButtonX;
	private float stopButtonX;
	private bool intro = true;

	public float GetMaxIntroTime()
	{
		return maxIntroTime;
	}

	// Puts a button at x, or at -x while mirrored.
	void SetButtonX(MenuButton button, float x, bool mirror)
	{
		Vector3 position = button.transform.position;
		position.x = mirror ? -x : x;
		button.transform.position = position;
	}

	// PostMan OnMessage
	public override bool OnMessage(Msg msg)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
		}
		switch (msg.type)
		{
			case "InitGame":
				startButtonX = startButton.transform.position.x;
				stopButtonX = stopButton.transform.position.x;
				break;
			case "StartGame":
				PostMan.SendMessage("InitReelManager");
				break;
			case "ReelManagerReady":
				if (intro)
				{
					intro = false;
					PostMan.SendMessage("IntroStart");
				}
				break;
			case "IntroSpinFinished":
				PostMan.SendMessage("IntroFinished");
				break;
			// The spin follows the payment, so a start without enough coins gives no spin.
			case "BetIsPayed":
				PostMan.SendMessage("SpinStart");
				break;
			case "BetLineManagerFinished":
				if (GetComponent<Data>().GetWin() == 0)
				{
					PostMan.SendMessage("Lose");
				}
				PostMan.SendMessage("RoundFinished");
				break;
			case "FirstWinCycleFinished":
				PostMan.SendMessage("RoundFinished");
				break;
			case "AllReelsSpining":
				stopButton.SetOn(true);
				break;
			case "AllReelsStoping":
				stopButton.SetOn(false);
				break;
			case "MirrorStartButton":
				SetButtonX(startButton, startButtonX, msg.info_bool);
				SetButtonX(stopButton, stopButtonX, msg.info_bool);
				break;
		}
		return false;
	}
}
