/*
 * Slides this display in on InitGame and slides it out for the bonus wheel, using its
 * EnterExitStage.
 */
using UnityEngine;

public class HoldBonusDisplays : MsgReceiver {
	public bool leftElseRight = true;
	
	private EnterExitStage enterExitStage;
	
	// Use this for initialization
	void Start () {
		PostMan.Register(this);
	}
	
	/// <summary>
	/// Starts 2 units to the left, or to the right when leftElseRight is false, and fully
	/// transparent. It ends at the current placement, fully opaque, and only position and color
	/// blend.
	/// </summary>
	private void Init() {
		enterExitStage = GetComponent<EnterExitStage>();
		
		enterExitStage.SetStartConditions(transform.position + new Vector3 (leftElseRight ? -2 : 2, 0, 0),
										transform.rotation,
										transform.localScale,
										new Color(1.0f, 1.0f, 1.0f, 0.0f));
		
		enterExitStage.SetEndConditions(transform.position,
										transform.rotation,
										transform.localScale,
									new Color(1.0f, 1.0f, 1.0f, 1.0f));
		
		enterExitStage.SetBooleanConditionsForShow(true,
													false,
													false,
													true);

		enterExitStage.SetBooleanConditionsForHide(true,
													false,
													false,
													true,
													false);
				
		// No wait, 1s enter and 1s exit, and a negative show time, so the display stays on stage
		// until BonusWheelStart calls Hide.
		enterExitStage.SetMaxBlendTime(0.0f, 1.0f, -1f, 1.0f);
		
		enterExitStage.Show();
		
	}
	
	public override bool OnMessage(Msg msg) {
		switch(msg.type) {
			case "InitGame":
				if (Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				Init();
				break;
			
			case "BonusWheelStart":
				if (Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				// Depends on Init having run for InitGame, because enterExitStage is assigned only
				// there.
				enterExitStage.Hide();
				break;
			
			case "BonusWheelFinished":
				if (Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				enterExitStage.Show();
				break;
			
			default:
				break;					
		}
		return false;
	}
}
