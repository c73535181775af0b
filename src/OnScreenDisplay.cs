/*
 * Shows a text popup through an EnterExitStage that grows from scale 0 and fades in from alpha 0
 * at this object's position, holds, then leaves. It starts hidden. Every ShowText overload ends in
 * the four-timing version; the short forms use 0.25 s in, 5 s held and 0.25 s out.
 */
using UnityEngine;


using Reign;

public class OnScreenDisplay : MonoBehaviour {
	public TextMesh txt;
	public TextMesh infoTxt;
	
	public EnterExitStage enterExitStage;

	private Vector3 endPos;
	private Quaternion endRot;
	private Vector3 endScl;
	private Color endCol;
	
	void Start () {
		endCol = this.txt.renderer.material.color;
		
		enterExitStage.SetOwner( gameObject);
		
		enterExitStage.EnableRenderer( false);
		
		// Off by default so only the main text fades; the info-text overloads turn it on so
		// infoTxt fades with it.
		enterExitStage.SetApplyColorToChildren( false);
	}
	
	void Update () {
	}
	
	public void ShowText( string newTxt, string newInfoTxt, float enterTime, float showTime, float exitTime) {
		
		infoTxt.text = newInfoTxt;
		enterExitStage.SetApplyColorToChildren( true);
		ShowText( newTxt, enterTime, showTime, exitTime);
	}
	
	public void ShowText( string newTxt, string newInfoTxt) {
		infoTxt.text = newInfoTxt;
		enterExitStage.SetApplyColorToChildren( true);
		ShowText(newTxt, 0.25f, 5.0f, 0.25f);
	}
	
	public void ShowText( string newTxt) {
		ShowText(newTxt, 0.25f, 5.0f, 0.25f);
	}
	
	public void ShowText( string newTxt, float enterTime, float showTime, float exitTime) {
		
		txt.text = newTxt;
		
		enterExitStage.SetStartConditions( transform.position, transform.rotation, Vector3.zero, new Color( 1, 1, 1, 0));
		enterExitStage.SetEndConditions( transform.position, transform.rotation, new Vector3( 1, 1, 1), new Color( 1, 1, 1, 1));
		
		// The third and fourth flags are set here but left false in the menu setup, which keeps
		// scale and color fixed.
		enterExitStage.SetBooleanConditionsForShow( true, false, true, true);
		enterExitStage.SetBooleanConditionsForHide( true, false, true, true, false);
		
		
		enterExitStage.SetMaxBlendTime( 0.0f, enterTime, showTime, exitTime);
		
		enterExitStage.Show();
		
		if( Debug.isDebugBuild) {
			Debug.Log( this.name + " show text = " + newTxt);
		}
	}
	
	void EnterExitStageCallback( string msgType) {
		switch(msgType) {
			// When the popup is gone, child coloring is turned off again, so a later single-text
			// call leaves infoTxt alone.
			case "destoyed":
				enterExitStage.SetApplyColorToChildren( false);
				break;
		}
	}
}
