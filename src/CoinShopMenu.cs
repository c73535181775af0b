/*
 * Switches the shop menu between a maybe button and a close button: InitMenu shows maybe and hides
 * close, and the first message whose type contains shopLine afterwards swaps them.
 */
using System;
using UnityEngine;

public class CoinShopMenu : MsgReceiver {
	
	public GameObject maybeButton;
	public GameObject closeButton;

	// Use this for initialization
	void Start () {
        PostMan.Register(this);
	}

	public override bool OnMessage(Msg msg){
		if(msg.type.Equals("InitMenu")){
			if(Debug.isDebugBuild) Debug.Log(this.name+"/"+this.GetType() + " OnMessage: "+msg.type);
			maybeButton.SetActive(true);
			closeButton.SetActive(false);
		}

		if(!msg.type.Contains("shopLine"))
			return false;


		if(Debug.isDebugBuild) Debug.Log(this.name+"/"+this.GetType() + " OnMessage: "+msg.type);
		if (maybeButton.activeSelf){
			maybeButton.SetActive(false);
			closeButton.SetActive(true);
		}

		return false;
	}

}
