using UnityEngine;
using Reign;
using System.Collections.Generic;

public class SlotMachineOld : MsgReceiver
{
	public SlotMachineOld()
	{
	}

	
	// Awake is called once at prefab instantiate
	void Awake()
	{
        PostMan.Start();		
	}

	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 30;
        PostMan.Register(this);			
	}

	bool start = true;

    // Update is called once per frame
    void Update()
    {
        PostMan.Update();
        // Runs only on the first frame, after Start has registered this receiver; InitGame always
        // goes out before StartGame.
        if (start == true)
        {
            PostMan.SendMessage("InitGame");
            PostMan.SendMessage("StartGame");
            start = false;
        }
    }


	// PostMan OnMessage
	public override bool OnMessage(Msg msg)
	{		
		// Only StartButtonDown is acted on; every other message type is ignored.
		switch (msg.type)
		{
			case "StartButtonDown":				
				if (Debug.isDebugBuild)
				{
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				PostMan.SendMessage("SpinStart");			
				break;

			default:
				break;
		}
		
		return false;
	}

}
