/*
 * Shows a lap number as text. From LapsBonus until BonusManagerShowWinFinished, it pulses the
 * background between its original color and winColor.
 */
using UnityEngine;

public class LapDisplay : MsgReceiver {
	
	// displays the current lap number
	
	public TextMesh txt;
	
	public Renderer displayBackground;
	
	private Color defaultColor;
	public Color winColor;
	
	
	private const int NOTHING				= 0x0000;
	private const int SHOW_WIN				= 0x0001;
	
	private float stateTime;
	public int gameState;
	
	private float maxFlashTime = 0.25f;
	
	private bool flashDir;
	
	// Use this for initialization
	void Start () {
		defaultColor = displayBackground.material.color;
		PostMan.Register(this);
	}
	
	// Update is called once per frame
	void Update () {
		if ( gameState == SHOW_WIN) {
			stateTime += Time.deltaTime;
			// Each 0.25s half-cycle flips direction, producing a triangle wave: the factor rises
			// from 0 to 1 and then falls back, one pulse every 0.5s.
			if ( stateTime > maxFlashTime ) {
				stateTime = 0.0f;
				flashDir = !flashDir;
			}
			
			float factor = ( !flashDir ) ? (stateTime/maxFlashTime) : (1.0f - stateTime/maxFlashTime);
			displayBackground.material.color = Color.Lerp(defaultColor, winColor, factor);
		}
	}
	
	public void SetDisplay(int value) {
		txt.text = string.Empty+value;
	}
	
	/// <summary>
	/// Returns the character count of the current text, for example 3 after SetDisplay(120).
	/// </summary>
	public int GetMaxNumbers() {
		return txt.text.Length;
	}
	
	public override bool OnMessage(Msg msg) {
		
		switch(msg.type) {
			case "LapsBonus":
				if ( Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				gameState = SHOW_WIN;

				break;
			
			case "BonusManagerShowWinFinished":
				if ( Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				// The default color is restored only while flashing, so this message does nothing
				// in other states.
				if ( gameState == SHOW_WIN ) {
					displayBackground.material.color = defaultColor;
					gameState = NOTHING;
				}
				break;
		}
		return false;
	}
}
