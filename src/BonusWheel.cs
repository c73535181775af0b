using UnityEngine;
using System.Collections;

/// <summary>
/// The bonus wheel: gives the slices their values, pays the value the wheel car stops on and,
/// after a short pause, makes the reel manager again and hands the round back to the reels.
/// </summary>
public class BonusWheel : MsgReceiver
{
	public int[] sliceValues = { 10, 20, 30, 50, 10, 20, 30, 100, 10, 20, 50, 200 };
	public float finishTime = 2.0f;
	private bool payed = false;

	void Start()
	{
		for (int i = 0; i < sliceValues.Length; i++)
		{
			Transform slice = GameObject.Find("wheelSlice" + (i + 1).ToString("00")).transform;
			slice.GetComponent<WheelSlice>().SetNumberValue(sliceValues[i]);
			slice.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = string.Empty + sliceValues[i];
		}
		PostMan.Register(this);
	}

	IEnumerator Finish()
	{
		yield return new WaitForSeconds(finishTime);
		GameObject prefab = Resources.Load("SlotObjects/ReelManager") as GameObject;
		GameObject reelManager = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
		reelManager.name = prefab.name;
		// One frame later the new reel manager has registered and gets the messages.
		yield return null;
		PostMan.SendMessage("BonusWheelFinished");
		PostMan.SendMessage("RestartReelManager");
		Destroy(gameObject);
	}

	public override bool OnMessage(Msg msg)
	{
		if (msg.type.Equals("WheelSpinStop") && !payed)
		{
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type + " " + msg.info_int);
			payed = true;
			Data data = FindObjectOfType<Data>();
			data.IncWin(msg.info_int);
			data.AddScore(msg.info_int);
			FindObjectOfType<OnScreenDisplay>().ShowText("BONUS " + msg.info_int + " Coins", 0.25f, 2.0f, 0.25f);
			PostMan.SendMessage("BonusWheelWin");
			StartCoroutine(Finish());
		}
		return false;
	}
}
