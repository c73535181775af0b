using UnityEngine;

/// <summary>
/// Toggles the pay table on the HelpButtonUp message and hides it when a menu has closed.
/// </summary>
public class HelpButton : MsgReceiver {
	
	private PayTable payTable;
	
	private bool show;
		
	// Use this for initialization
	void Start () {
		PostMan.Register(this);
	}
	
	public override bool OnMessage(Msg msg) {
		
		switch(msg.type) {
			case "PayTableReady":
				if (Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				payTable = FindObjectOfType<PayTable>();
				// The pay table starts hidden; a help press before PayTableReady would hit a null
				// payTable.
				payTable.gameObject.SetActive(false);
				break;
			
			case "HelpButtonUp":
				if (Debug.isDebugBuild) {
					Debug.Log(name+"/"+GetType()+" OnMessage: "+msg.type);
				}
				// Each press flips visibility; a closed menu puts it back to hidden.
				show = !show;
			
				if (show) {
					payTable.gameObject.SetActive(true);
				} 
				else {
					payTable.gameObject.SetActive(false);
				}
				
				break;
			
			case "PopupWindowClosed":
				show = false;
				payTable.gameObject.SetActive(false);
				break;
		}
		return false;
	}
}
