using UnityEngine;

// parent class
// implement interface "MsgReceiverInterface"
public class MsgReceiver : MonoBehaviour, MsgReceiverInterface {
	
	// interface method
	public virtual bool OnMessage( Msg msg) {
		// return "true" to stop sending out the message
		// given to other receivers
		// even if some other receiver might be able
		// to handle the message
		return false;
	}
}
