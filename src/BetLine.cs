using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BetLine : MonoBehaviour {
	private const int NOTHING = 0;
	private const int SHOW_WIN = 1;

	/// <summary>
	/// Arrow selectors for ChangeArrowColor; any value other than START_ARROW or END_ARROW colours
	/// both arrows.
	/// </summary>
	private const int START_ARROW	= 1;
	private const int END_ARROW		= 2;
	private const int ALL_ARROWS	= 3;

	public Color activeColor;
	public Color inactiveColor=Color.grey;

	public bool	on;
	public List<Winfield> winfieldList = new List<Winfield>();
	BetLineManager betLineManager;
	ComboManager comboManager;
	/// <summary>
	/// Length in seconds of one highlight sweep; with maxBlinks 1, a single sweep ends the display.
	/// </summary>
	float maxBlinkTime = 1.2f;
	float stateTime;
	public int gameState=NOTHING;
	int blinkCounter;
	int maxBlinks = 1;
	
	public GameObject betLineArrowStart;
	public GameObject betLineArrowEnd;

	bool showWin=false;
	int winAmount;
	int id;

	bool firstShowWinRound;
	int pingCounter;


	public bool freeze = false;

	// Use this for initialization
	void Start () {
		// Only the last character is parsed, so the name must end in a digit and ids range over 0
		// to 9; anything else makes Convert.ToInt32 throw.
		id=Convert.ToInt32(name.Substring(name.Length-1));

		betLineManager=FindObjectOfType<BetLineManager>();
		comboManager=FindObjectOfType<ComboManager>();

		// A name ending in 3 finds betLineArrow03 and betLineArrow03b.
		betLineArrowStart=GameObject.Find("betLineArrow0"+name.Substring(name.Length-1));
		betLineArrowEnd=GameObject.Find("betLineArrow0"+name.Substring(name.Length-1)+"b");

		if (id==1) {
			on=true;
		}
	}

	public int GetID() {
		return id;
	}

	void Update() {
		switch(gameState) {
		    case SHOW_WIN:
			Color color;
			float flashFactor;

			stateTime += Time.deltaTime;
			color = activeColor;
			flashFactor = 1;

			// At the end of a sweep flashFactor stays 1, so that frame shows full activeColor. If
			// that was the last blink, BetlineWinFinished is posted once.
			if (stateTime > maxBlinkTime) {
				blinkCounter++;

				if (blinkCounter>=maxBlinks) {
					gameState=NOTHING;
					PostMan.SendMessage("BetlineWinFinished");
					showWin=true;
				}
				stateTime=0;
			} else {
				flashFactor = stateTime / maxBlinkTime;
				color=Color.Lerp(Color.white, activeColor, flashFactor);
			}

			ShowWinfieldWin(activeColor, flashFactor);
			// The start arrow uses slot 1, the winfields slots 2 upward, and the end arrow slot 5,
			// so the dip to white travels along the line.
			ChangeArrowColor(Color.Lerp(Color.white, activeColor, CalcFlashFactor(1, flashFactor)), START_ARROW);
			ChangeArrowColor(Color.Lerp(Color.white, activeColor, CalcFlashFactor(5, flashFactor)), END_ARROW);

			break;
		}
	}

	/// <summary>
	/// Returns 1 outside a window of ±1/7 around slot/7 and dips to 0 at its centre. For slot 2 the
	/// window is 1/7 to 3/7: flashPos 2/7 gives 0, and 2.5/7 gives 0.5.
	/// </summary>
	float CalcFlashFactor(float slot, float flashPos) {
		float slotWidth=1f/7f;
		float centre = slotWidth*slot;
		float fromTime = centre - slotWidth;
		float toTime = centre + slotWidth;

		if (flashPos<fromTime) {
			return 1.0f;
		} else if (flashPos>toTime) {
			return 1.0f;
		} else {
		
			// factor rises from 0 to 2 across the window and is folded above 1, so it peaks at 1
			// in the centre.
			float factor = ((flashPos-fromTime)/(toTime-fromTime))*2f;
			if (factor>1) {
				factor=2-factor;
			}

			return (1.0f-factor);
		}
	}

	void ShowWinfieldWin(Color color, float factor) {
		// Starts at 2 so the first winfield lights just after the start arrow.
		int slot=2;

		foreach(Winfield winfield in winfieldList) {
			winfield.Blink(this, color, CalcFlashFactor(slot++, factor));
		}
	}

	void PrintWinfields() {
		if (Debug.isDebugBuild) {
			// Reads indices 0 to 2, so winfieldList must hold at least three entries.
			Debug.Log(this.name+"..."+winfieldList[0].name+" = "+winfieldList[0].GetSymbolType()+" / "+winfieldList[1].name+" = "+winfieldList[1].GetSymbolType()+" / "+winfieldList[2].name+" = "+winfieldList[2].GetSymbolType());
		}
	}

	public int CheckWin() {
		PrintWinfields();
		winAmount=0;
		int winID=-1;

		if (Debug.isDebugBuild) {
			Debug.Log(this.name+" checkWin");
		}

		// A negative winID means no combo, which leaves winAmount at 0 for IsWinLine and
		// GetWinAmount.
		winID = comboManager.checkWin(this);
		if (winID>=0) {
			winAmount = comboManager.getComboWin(winID);
			if (Debug.isDebugBuild) {
				Debug.Log("betLine WIN!!! - "+this.name+" ----  winAmount "+winAmount);
			}

			foreach(Winfield winfield in winfieldList) {
				if (Debug.isDebugBuild) {
					Debug.Log("betLine WIN!!! - "+winfield.GetSymbolType());
				}
			}
		}

		return winAmount;
	}

	public int GetWinAmount() {
		return winAmount;
	}

	public bool IsWinLine() {
		if (winAmount > 0) {
			return true;
		} else {
			return false;
		}
	}

	public void ShowWin(bool firstRound) {
		firstShowWinRound=firstRound;
		gameState = SHOW_WIN;
		stateTime=0;
		blinkCounter=0;

		foreach(Winfield winfield in winfieldList) {
			winfield.ShowWin(this);
		}

		if (firstShowWinRound) {
			// On the first round, a win of exactly 600 posts JackPot instead of the pings.
			if (winAmount==600) {
				PostMan.SendMessage("JackPot");
			} else {
				pingCounter=0;
				StartCoroutine(Ping(0f));
			}
		}
	}	

	void PingOnce() {
		
		PostMan.SendMessage("Ping");
	}

	IEnumerator Ping(float waitTime) {

        yield return new WaitForSeconds(waitTime);
		
		PostMan.SendMessage("Ping");
		pingCounter++;
		
		// The first Ping fires right away and schedules one more after 0.3 s; the second makes
		// pingCounter 2, so exactly two Pings are sent.
		if (pingCounter<2) {
		StartCoroutine(Ping(0.3f));
		}
	}

	
	public void SetOn(bool on) {
		this.on=on;
		SetArrowColor();
	}

	public void SetFreeze(bool freeze) {
		this.freeze=freeze;

		foreach(Winfield winfield in winfieldList) {
			winfield.SetFreeze(freeze);
		}

		SetArrowColor();
	}

	/// <summary>
	/// On and not frozen gives activeColor; on and frozen gives a quarter of its brightness with
	/// alpha 1; off gives inactiveColor with alpha 1.
	/// </summary>
	void SetArrowColor() {
		Color colorTemp=activeColor;
 			
		if (on) {
			if (freeze) {
				colorTemp = activeColor * 0.25f;
				colorTemp.a=1;
			}
		} else {
			colorTemp=inactiveColor;
			colorTemp.a=1;
		}
		ChangeArrowColor(colorTemp, ALL_ARROWS);
	}

	void ChangeArrowColor(Color col, int arrowType) {	
		switch(arrowType) {
		case START_ARROW:
			betLineArrowStart.renderer.material.color=col;
			break;
		case END_ARROW:
			betLineArrowEnd.renderer.material.color=col;
			break;
		default: 
			betLineArrowStart.renderer.material.color=col;
			betLineArrowEnd.renderer.material.color=col;
			break;	
		}
	}

	/// <summary>
	/// Leaves on unchanged. SetFreeze(false) unfreezes every winfield and recolours the arrows.
	/// </summary>
	public void Reset() {
		gameState = NOTHING;
		winAmount=0;
		showWin=false;

		SetFreeze(false);

		if (Debug.isDebugBuild) {
			Debug.Log(this.name+" reset ");
		}
	}

}
