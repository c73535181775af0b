/*
 * Contract for objects that take a Msg and answer with a bool.
 */
using UnityEngine;

public interface MsgReceiverInterface
{
	bool OnMessage(Msg msg);
}
