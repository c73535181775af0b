/*
 * Opens and closes the popup menus that sit under menuContainer, one at a time, through their
 * EnterExitStage animations. Each menu is set up the first time it is shown, cached by name, and
 * made to slide in from one screen height below. Show and Hide start the animations. Closing
 * finishes only in EnterExitStageCallback, which resets gameState, turns the menu off and sends
 * PostMan "PopupWindowClosed". Button "Up" messages pick which menu opens or closes. Cancel and
 * Okay are forwarded as "<menuName>Cancel" and "<menuName>Okay". gameState decides what the
 * Android back key does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Reign;
using System;

public class Menus : MsgReceiver {
	/// <summary>
	/// gameState values: every non-quit menu is opened as HELP_MENU, so the back key closes it,
	/// while QUIT_MENU makes the back key do nothing.
	/// </summary>
	private const int NOTHING = 0;
	private const int HELP_MENU = 1;
	private const int QUIT_MENU = 2;
	
	public Camera camera;
	public EnterExitStage dimBackground;
	public EnterExitStage helpMenu;
	public EnterExitStage quitMenu;
	
	public GameObject menuContainer;
	public EnterExitStage currentMenu;

	public float sc;
	
	public float scaleFactor = 1.0f;
	
	public Color dialogBackground;
	public Color dialogBackground_light;
	public Color dialogBackground_dark;
		
	public Color buttonTextColor;
	public float buttonTextSize = 16.0f;
	public FontStyle buttonTextStyle = FontStyle.Normal;
	
	public Color titleTextColor;
	public float titleTextSize = 36.0f;
	public FontStyle titleTextStyle = FontStyle.BoldAndItalic;
	
	public Color helloTextColor;
	public float helloTextSize = 16.0f;
	public FontStyle helloTextStyle = FontStyle.Normal;
	
	public Color warningTextColor;
	public float warningTextSize = 12.0f;
	public FontStyle warningTextStyle = FontStyle.Bold;
	
	public Color infoTextColor;
	public float infoTextSize = 10.0f;
	public FontStyle infoTextStyle = FontStyle.Normal;
	
	public Color yesButtonColor;
	public Color noButtonColor;
	public Color maybeButtonColor;
	
	public int gameState = NOTHING;
	
	/// <summary>
	/// Cache of menus already set up, keyed by child name.
	/// </summary>
	IDictionary<string, EnterExitStage> menuList = new Dictionary<string, EnterExitStage>();
	
	// Use this for initialization
	void Start () {
		const FontStyle defaultTextStyle = FontStyle.Bold;
		scaleFactor = 1.0f;
		
		PostMan.Register( this);
	}
	
	void Init() {
		
	}
	
	void Update() {
		// Android System Button Back
		if (Application.platform == RuntimePlatform.Android) {
			// On Android the Escape key is the system back button. With no menu open it opens the
			// quit menu; over any other menu it closes that menu.
			if (Input.GetKeyUp(KeyCode.Escape)) {
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  " back button pressed " );
				}
			   switch( gameState) {
				case NOTHING:
					Show( "quitMenu", QUIT_MENU);
					break;
					
				case HELP_MENU:
					Hide();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the named menu on top of the dimmed background and records gameState for the back key.
	/// </summary>
	void Show( string menuName, int gameState) {
		if( ! menuList.ContainsKey( menuName)) {
			// Menus are set up lazily on first use and cached by name; a name with no matching
			// child under menuContainer ends in a null reference inside SetupMenu.
			SetupMenu( menuName);
		}
		currentMenu = menuList[ menuName];
		this.gameState = gameState;
		
		if( Debug.isDebugBuild) {
			Debug.Log( this.name +  " Show .... " + currentMenu.name );
		}
		
		// Each object is activated before Show is called, so its animation can run.
		dimBackground.gameObject.SetActive( true);
		dimBackground.Show();
		currentMenu.gameObject.SetActive( true);
		currentMenu.Show();
		
		// Applies only to the quit menu, while Data reports fewer than 4 play sessions.
		if( menuName.Equals( "quitMenu") && FindObjectOfType<Data>().playSessions < 4 && FindTransformWithName( currentMenu.transform, "RateButton").gameObject.activeSelf) {
			Transform t = FindTransformWithName( currentMenu.transform, "RateButton");
			// This layout change runs on the first opening only: the rate button stays hidden, so
			// later openings skip it and the buttons keep their places.
			t.gameObject.SetActive(false);
			
			t = FindTransformWithName( currentMenu.transform, "MenuCloseButton");
			t.localScale = Vector3.one;
			Vector3 pos = t.position;
			pos.y += t.GetComponent<BoxCollider2D>().size.y * 0.25f;
			t.position = pos;
			
			t = FindTransformWithName( currentMenu.transform, "YesQuitButton");
			t.localScale = Vector3.one;
			pos = t.position;
			pos.y -= t.GetComponent<BoxCollider2D>().size.y * 0.25f;
			t.position = pos;
			
		}
		
		
		// Sent after the menu is active. A menu activated for the first time has just had its
		// buttons' Awake run, so they are registered and receive InitMenu.
		PostMan.SendMessage( "NewPopupWindow");
		PostMan.SendMessage( "InitMenu");
	}
	
	/// <summary>
	/// Only starts the exit animations; currentMenu stays set until the callback reports
	/// "destoyed".
	/// </summary>
	void Hide() {
		if( Debug.isDebugBuild) {
			Debug.Log( this.name +  " Hide .... " + currentMenu.name );
		}
		currentMenu.Hide();
		dimBackground.Hide(); // wait for call back
	}
	
	void EnterExitStageCallback( string msgType) {
		if( Debug.isDebugBuild) {
			Debug.Log( this.name +  " eesCallback ... msg = " + msgType );
		}
		
		// "onStage" lowers the frame rate to 15 while a menu is shown; closing sets it back to 30
		// and clears the menu state.
		switch(msgType) {
		case "onStage":
			Application.targetFrameRate = 15;
			break;
		case "destoyed":
			Application.targetFrameRate = 30;
			this.gameState = NOTHING;
			
			currentMenu.gameObject.SetActive( false);
			currentMenu = null;
			
			PostMan.SendMessage( "PopupWindowClosed");
			break;
		}
		
	}
	
	/// <summary>
	/// Searches direct children only and returns the first exact name match, or null if none
	/// matches.
	/// </summary>
	public Transform FindTransformWithName( Transform  t, string tName) {
		foreach( Transform o in t) {
			if( o.name.Equals(tName)) {
				return o;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Dictionary.Add throws if two children of menuContainer share the name.
	/// </summary>
	void SetupMenu( string menuName) {
		EnterExitStage eesNew = null;
		foreach( Transform t in menuContainer.transform) {
			if( t.name.Equals( menuName)) {
				eesNew = t.GetComponent<EnterExitStage>();
				menuList.Add( t.name, eesNew);
			}
		}
				
		eesNew.gameObject.SetActive(true);
		
		// The start position is one full view height below the end: with orthographicSize 5 the
		// menu starts 10 units lower and slides up into place.
		float sceneHeight =  camera.orthographicSize * 2;
	
		Vector3 scale = Vector3.one * sceneHeight;
		
		eesNew.SetOwner( this.gameObject); // all menues are direct childs; so we can use the owner callback to destroy them
		
		eesNew.SetStartConditions( eesNew.transform.position + new Vector3(0.0f, scale.y * -1.0f, 0.0f), eesNew.transform.rotation, Vector3.one, Color.white);
		
		eesNew.SetEndConditions( eesNew.transform.position, eesNew.transform.rotation, Vector3.one, Color.white);
		
		eesNew.SetBooleanConditionsForShow( true, false, false, false);
		eesNew.SetBooleanConditionsForHide( true, false, false, false, false);
		
		// 0.45 and 0.35 sit in the slots that OnScreenDisplay fills with its enter and exit times.
		eesNew.SetMaxBlendTime( 0.0f, 0.45f, -1.0f, 0.35f);
	}
	
	/// <summary>
	/// Opens the bankrupt menu first so that currentMenu points at it. Then a score of 0 gets the
	/// buy-coins text and any other score gets the reduce-bet text.
	/// </summary>
	void NotEnoughCoins( int score) {
		Show( "bankrottMenu", HELP_MENU);
		string txt = string.Empty;
		if( score == 0) {
			txt = "You can get new Coins\nin the CoinShop for\nless then 1$.";
		}
		else {
			txt = "Please reduce your Bet\nor buy more Coins\nin the CoinShop.";
		}
		Transform t = FindTransformWithName( currentMenu.transform, "txtInfo");
		t.GetComponent<TextMesh>().text = txt;
		
	}
	
	void RateGame() {
		MarketingDesc desc = new MarketingDesc();
		
		desc.Editor_URL = String.Empty;
		
		// The store target is set only on Android; other platforms leave the default.
		if( Application.platform == RuntimePlatform.Android) {
		desc.Android_MarketingStore = MarketingStores.GooglePlay;
		}
		
		desc.Android_GooglePlay_BundleID = "YOUR_BUNDLE_ID";
		
		desc.Android_Amazon_BundleID = "YOUR_BUNDLE_ID";
		
		desc.Win8_PackageFamilyName = String.Empty;
		desc.BB10_AppID = String.Empty;
		
		desc.iOS_AppID = String.Empty;
		
		MarketingManager.OpenStoreForReview( desc);
	}
	
	void MoreGarveRenGames() {
		string URL = null;
		
		// Only Android gets a URL; elsewhere this does nothing.
		if (Application.platform == RuntimePlatform.Android) {
			URL = "https://play.google.com/store/apps/developer?id=garveRen";
		}
		
		if (URL != null)
		{
	   		Application.OpenURL( URL);
		}
	}
	
	/// <summary>
	/// Hides the quit menu without its exit animation; this sets gameState and the frame rate back
	/// only when a "destoyed" callback comes.
	/// </summary>
	void Freeze() {
		currentMenu.gameObject.SetActive( false);
	}
	
	void UnFreeze() {
		currentMenu.gameObject.SetActive( true);
	}
	
	
	public override bool OnMessage( Msg msg) {
		switch( msg.type) {
			case "HelpButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				Show( "helpMenu", HELP_MENU);
			break;
			
			case "OptionsButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				Show( "optionsMenu", HELP_MENU);
			break;
			
			case "CoinShopButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				Show( "coinShopMenu", HELP_MENU);
			break;
			
			case "MenuCloseButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				Hide();
			break;
			
			case "CancelButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type + " ...... " + currentMenu.name + "Cancel" );
				}
				
				// The result message is sent before Hide, while currentMenu still names the open
				// menu.
				PostMan.SendMessage( currentMenu.name + "Cancel");
				Hide();
			break;
			
			case "OkayButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				PostMan.SendMessage( currentMenu.name + "Okay");	
				Hide();
				break;
			
			case "YesQuitButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				// After the menu is hidden, Patte handles "ShowInterstitial" and sends QuitGame.
				Freeze();
				PostMan.SendMessage( "ShowInterstitial");
				break;
			
			case "RateButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				RateGame();
				break;
			
			case "MoreGamesButtonUp":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				MoreGarveRenGames();
				break;
			
			case "InitGame":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				Init();	
				break;
				
			case "NotEnoughCoins":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				NotEnoughCoins( msg.info_int);	
				break;	
			}
			return false;
		}
}
