/*
 * Runs a Reign banner ad that lives across scene loads. Players who are not buyers get an ad that
 * is created hidden and shown 30 seconds later. A click hides it and shows it again after a
 * growing random delay. ShowAd disposes of the ad once Data reports a buyer, which a
 * "ShoppingUpdate" message triggers. "ShowInterstitial" hides the ad and sends "QuitGame".
 */
using UnityEngine;

using Reign;
using System;

public class Patte : MsgReceiver {
	/// <summary>
	/// Static, so it is shared by every instance of this class.
	/// </summary>
	private	static Ad ad;
	private	string adStatus;
	
	/// <summary>
	/// Delay in seconds; it only grows.
	/// </summary>
	private	int nextAdWaitTime = 30;
	
	// Use this for initialization
	void Start () {
		PostMan.Register(this);
		DontDestroyOnLoad( gameObject);
		
		adStatus = "none";
		
		AdDesc desc = new AdDesc();
		desc.Testing = Debug.isDebugBuild; // So that we might not recive ads
		
		desc.Visible = true;

		desc.EventCallback = adEvent;
		
	
	desc.Editor_AdAPI = AdAPIs.EditorTestAd;
		desc.Editor_AdGravity = AdGravity.Bottom_Left;
		desc.Editor_AdWidth = 256;
		desc.Editor_AdHeight = 32;
	
	desc.Android_AdAPI = AdAPIs.AdMob_Banner;
		desc.Android_AdMob_UnitID = "YOUR_ADMOB_UNIT_ID";
		desc.Android_AdMob_AdGravity = AdGravity.Bottom_Left;
		desc.Android_AdMob_AdSize = Android_AdMob_AdSize.Banner;
		
		bool buyer = (GameObject.FindObjectOfType( typeof(Data))as Data).IsBuyer();
		if( ! buyer) {
			ad = AdManager.CreateAd(desc, adCreatedCallback );
			ad.Visible = false;
			Invoke( "ShowAd", nextAdWaitTime);
		}
		
		
		
		if( Debug.isDebugBuild) {
			Debug.Log( this.name +  "/" + this.GetType() + " start .......... " + " isByer = " + buyer + " ad visible = " + ((ad!=null)? ""+ad.Visible:" null "));
		}
	}
	
	void adCreatedCallback(bool succeeded) {
		adStatus = succeeded ? "Ads Succeded" : "Ads Failed";
	}
	
	void adEvent(AdEvents adEvent, string eventMessage) {
		switch(adEvent) {
			case AdEvents.Refreshed:
			adStatus = "Refreshed";
			break;
			case AdEvents.Clicked:
			adStatus = "Clicked";
			// Random.Range with ints leaves out the maximum, so 300 to 599 seconds are added and
			// kept: after a first click, 30 becomes between 330 and 629.
			nextAdWaitTime += UnityEngine.Random.Range( 300, 600);
			ad.Visible = false;
			Invoke( "ShowAd", nextAdWaitTime);
			break;
			case AdEvents.ErrorFailedToLoad:
			adStatus = "Error: " + eventMessage;
			break;
		}
		
		
		
		if( Debug.isDebugBuild) {
			Debug.Log( this.name +  "/" + this.GetType() + " adEvent .......... adStatus = " + adStatus);
		}
	}
	
	void ShowAd() {
		if(ad == null) {
			return;
		}
		
		bool buyer = (GameObject.FindObjectOfType( typeof(Data))as Data).IsBuyer();
		if( ! buyer) {
			ad.Visible = true; // Trigger Ad Loading into UnityLayer
		}
		else {
			// The ad is disposed here and the field let go, so later calls stop at the null check.
			AdManager.DisposeAd(ad); // Trigger Ad Unloading into UnityLayer
			ad = null;
		}
		
		if( Debug.isDebugBuild) {
			Debug.Log( this.name +  "/" + this.GetType() + " ShowAd......... " + " isByer = " + buyer + " ad visible = " + ((ad!=null)? ""+ad.Visible:" null "));
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	 
	public override bool OnMessage( Msg msg) {
		switch( msg.type) {
			case "ShoppingUpdate":
			if( Debug.isDebugBuild) {
				Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
			}
			ShowAd();  // must be placed before Data Object is destroyed
			break;
			
			case "ShowInterstitial":
			if( Debug.isDebugBuild) {
				Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
			}
			// The ad is null for buyers or after disposal, so it is hidden only if it exists.
			if(ad != null) {
				ad.Visible = false;
			}
			PostMan.SendMessage("QuitGame");
			break;
		}
		return false; // deliver msg
	}
}
