/*
 * Runs one clickable menu button that PostMan reaches from Awake on, so messages can come before
 * Start. Start sorts the child objects by name into pressed and unpressed visuals, a text, a
 * background and checkbox marks, and then draws the resting look. Mouse down and up swap those
 * visuals and send "<name>Down" and "<name>Up" through PostMan. The on flag dims the colors and
 * turns the 2D collider off. Checkbox buttons read their state from Data, flip it on release and
 * send it as "<name>CheckBox". An InitMenu message turns buttons on and reloads checkbox state.
 */
using UnityEngine;
using System.Collections.Generic;



public class MenuButton: MsgReceiver {
	
	public float pressedColorMultiplier = 0.95f;
	public float pressedTextColorMultiplier = 0.75f;
	public float pressedBackgroundColorMultiplier = 0.8f;
	
	public float offColorMultiplier = 0.75f;
	public float offTextColorMultiplier = 0.75f;
	public float offBackgroundColorMultiplier = 0.5f;
	
	public bool isCheckBox = false;
	public bool enableOnInitMenu = false;
	
	public bool enableMouseDown = false;
	public bool disableOnMouseUp = false;
	public bool enableOffEqualsPressed = false;
	public bool enableOnEqualsPressed = false;
	
	private bool pressed = false;
	public Color defaultColor;
	private Color activeColor;
	
	private string buttonType = "";
	private GameObject txt;
	private Color txtColor;
	private GameObject background;
	
	private List<GameObject> pressedList =  new List<GameObject>(); 
	private List<GameObject> unpressedList =  new List<GameObject>();	
	
	private List<GameObject> checkBoxOnList = new List<GameObject>();
	private List<GameObject> checkBoxOffList = new List<GameObject>();
	
	/// <summary>
	/// on decides whether the button can be clicked and whether it is drawn at full or dimmed
	/// color; statusOn holds only the checkbox value.
	/// </summary>
	public	bool		on = true;
	public	bool		statusOn = true;
	public	bool 		freeze = false;
	
	/// <summary>
	/// Set when InitMenu is handled, so Start knows it must reapply that work after its own setup.
	/// </summary>
	private bool		initMenu = false;
	
	void Awake () {
		// Register in PostMan
		PostMan.Register (this);
	}
	
	// Use this for initialization
	void Start () {
				
		buttonType = this.name;
		activeColor = defaultColor;
		
		foreach( Transform t in transform) {
			// "Unpressed" must be tested before "Pressed", because every name containing
			// "Unpressed" also contains "Pressed".
			if( t.name.Contains( "Unpressed")) {
				unpressedList.Add( t.gameObject);
			}
			else if( t.name.Contains( "Pressed")) {
				pressedList.Add( t.gameObject);
			}
			else if( t.name.Contains( "txt")) {
				txt = t.gameObject;
			}
			else if( t.name.Contains( "background")) {
				background = t.gameObject;
			}
			else if( t.name.Contains( "checkBoxOn")) {
				checkBoxOnList.Add( t.gameObject);
			}
			else if( t.name.Contains( "checkBoxOff")) {
				checkBoxOffList.Add( t.gameObject);
			}
		}
		
		if( txt) {
			txtColor = txt.renderer.material.color;
		}
		
		// With no pressed children, both fields point to the same list, so Pressed hides and then
		// shows the same objects and they stay visible.
		if( pressedList.Count == 0) {
			pressedList = unpressedList;
		}
		
		// SetOn redraws the look for the current on value and sets the collider to match.
		Unpressed();
		SetOn( on);
		
		if( CheckPressConditions()) {
			Pressed();
		}
		else {
			Unpressed();
		}
		
		if( Debug.isDebugBuild) { 
			Debug.Log(this.name + " start:  pressed = " + pressedList.Count + " unpressed = " + unpressedList.Count);
		}
		
		// InitMenu can arrive between Awake and Start, and the calls above would overwrite what it
		// set, so Init runs it again here.
		if((enableOnInitMenu || isCheckBox) && initMenu) {
			this.Init();
			initMenu = false;
		}
	}
	
	void Init() {
		if( Debug.isDebugBuild) {
			Debug.Log( this.name + " Init............");
		}
		if( enableOnInitMenu) {
			SetOn( true);
		}
		
		if(isCheckBox) {
			statusOn = FindObjectOfType<Data>().LoadOptionsButton( this.name);
			SetCheckBox();
		}
	}
	
	void Show( GameObject obj, bool show) {
		if ( obj.renderer)  {
			obj.renderer.enabled = show;	
		}
		obj.SetActive( show);
	}
	
	void Pressed() {
		foreach( GameObject o in  unpressedList) {
			Show( o, false);
		}
		foreach( GameObject o in  pressedList) {
			Show( o, true);
			
			// Only children whose name contains "Button" are tinted. Alpha is forced to 1 because
			// the multiply scales alpha too: (1, 0.5, 0, 1) * 0.95 gives (0.95, 0.475, 0, 0.95),
			// and that becomes alpha 1.
			if( o.name.Contains( "Button")) {
					Color c = activeColor * pressedColorMultiplier;
					c.a = 1.0f;
					o.renderer.material.color = c;
			}
		}
		if( txt) {
			Color c = txtColor * pressedTextColorMultiplier;
			c.a = 1.0f;
			txt.renderer.material.color = c;
		}
		
		if( background) {
			Color c = activeColor * pressedBackgroundColorMultiplier;
			c.a = 1.0f;
			background.renderer.material.color = c;	
		}
	}
	
	void Unpressed() {
		foreach( GameObject o in pressedList) {
			Show( o, false);
		}
		foreach( GameObject o in  unpressedList) {
			Show( o, true);
			
			if( o.name.Contains( "Button")) {
					// An off button is dimmed: with the default 0.75, a white button is drawn at
					// 0.75 gray.
					Color c = (on) ? activeColor : activeColor * offColorMultiplier;
					c.a = 1.0f;
					o.renderer.material.color = c;
			}
		}
		if( txt) {
			Color c = (on) ? txtColor : txtColor * offTextColorMultiplier;
			c.a = 1.0f;
			txt.renderer.material.color = c;
		}
		
		if( background) {
			Color c = (on) ? activeColor : activeColor * offBackgroundColorMultiplier;
			c.a = 1.0f;
			background.renderer.material.color = c;	
		}
	}
	
	void SetCheckBox() {
		foreach( GameObject o in  checkBoxOnList) {
			Show( o, statusOn);
		}
		foreach( GameObject o in  checkBoxOffList) {
			Show( o, !statusOn);
		}
		
		if( Debug.isDebugBuild) {
			Debug.Log(this.buttonType + " chickBox switch to " +  statusOn);
		}
		
		// Sends the new checkbox state so other receivers can apply the option.
		PostMan.SendMessage( this.name + "CheckBox" , statusOn);
	}
	
	void OnMouseDown() {
		Pressed();
		if(enableMouseDown) {
			if( Debug.isDebugBuild) { 
				Debug.Log(this.buttonType + "Down ************************************************");
			}
			
			PostMan.SendMessage( this.buttonType + "Down" );
		}
	}

	void OnMouseUp() {
		if( Debug.isDebugBuild) { 
			Debug.Log(this.buttonType + "Up ************************************************");
		}
		// Up goes out before a checkbox flips, so receivers of Up still see the old statusOn.
		PostMan.SendMessage( this.buttonType + "Up" );
		
		if(isCheckBox) {
			statusOn = !statusOn;
			SetCheckBox();
		}
		
		// The button stays unclickable until SetOn(true) runs again, for example from the tab rule
		// in OnMessage.
		if(disableOnMouseUp) {
			SetOn( false);
		}
		
		if( CheckPressConditions()) {
			Pressed();
		}
		else {
			Unpressed();
		}
		
	}
	
	public void SetOn( bool on) {
		this.on = on;
		if( CheckPressConditions()) {
			Pressed();
		}
		else {
			Unpressed();
		}
		
		collider2D.enabled = on;
	}
	
	bool CheckPressConditions() {
		// Example: with enableOnEqualsPressed set, an on button always looks held down, and after
		// release it returns to the pressed look.
		if( (on && enableOnEqualsPressed) || (!on && enableOffEqualsPressed)) {
			return true;
		}
		return false;
	}
	
	void SetFreeze( bool freeze) {
		// An off button ignores freezing, so unfreezing cannot switch on the collider of a
		// disabled button.
		if(!on) {
			return;
		}
		this.freeze = freeze;
		
		collider2D.enabled = !freeze;
	}
	
	public override bool OnMessage( Msg msg) {
		// A disabled button turns back on when a different tab button is released; with
		// disableOnMouseUp, only the last released tab stays off.
		if( !this.on && !msg.type.Contains(this.name) && msg.type.Contains("tabButton") && msg.type.Contains("Up")) {
			this.SetOn( true);
		}
		
		switch( msg.type) {
			case "InitMenu":
				if( Debug.isDebugBuild) {
					Debug.Log( this.name +  "/" + this.GetType() + " OnMessage: " + msg.type);
				}
				
				if( enableOnInitMenu) {
					SetOn( true);
				}
			
				if(isCheckBox) {
					statusOn = FindObjectOfType<Data>().LoadOptionsButton( this.name);
					SetCheckBox();
				}
				initMenu = true;
			break;
		}
		
		// Returning false lets PostMan keep delivering the message to other receivers.
		return false;
	}
}
