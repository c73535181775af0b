/*
 * Acts as a static message bus: SendMessage marks a pooled Msg active, and each Update hands every
 * active Msg to every registered receiver, then deactivates it. Start must run before Register or
 * SendMessage, because it creates the lists and the initial pool of 50 messages.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PostMan {

	private static string tag = "PostMan";
	private static List<MsgReceiver> objList;
	private static List<Msg> msgList;
	private static List<int> removeList;
	/// <summary>
	/// Parallel to objList by index; both are trimmed at the same index.
	/// </summary>
	private static List<string> nameList;

	private static TextMesh debugTxt;

	private static int activeMessages;

	// Use this for initialization
	public static void Start () {
		objList = new List<MsgReceiver> ();
		msgList = new List<Msg> ();
		removeList = new List<int> ();
		nameList = new List<string> ();

		for (int i = 0; i < 50; i++) {
			msgList.Add(new Msg(i));
		}
		activeMessages = 0;
		GameObject go = GameObject.Find ("txtPostMan");
		if (go)
			debugTxt = go.GetComponent<TextMesh> ();
		if (debugTxt)
			debugTxt.text = "postMan = " + msgList.Count;
	}

	/// <summary>
	/// Returns false without adding when the receiver is already registered.
	/// </summary>
	public static bool Register(MsgReceiver obj) {
		if (objList.Contains (obj))
			return false;
		if (Debug.isDebugBuild)
			Debug.Log ("postman register " + obj.name);
		objList.Add (obj);
		nameList.Add (obj.name);
		return true;
	}

	public static void RemoveDeadObjects() {
		foreach (int n in removeList) {
			objList.RemoveAt (n);
			if (Debug.isDebugBuild)
				Debug.Log (tag + " RemoveDeadObj: " + nameList[n] + "/" + n);
			nameList.RemoveAt (n);
		}
		if (Debug.isDebugBuild)
			Debug.Log (tag + " RemoveDeadObjects ... " + removeList.Count + " objects removed from list");
		removeList.Clear ();
	}

	// Update is called once per frame
	public static void Update () {
		if (objList.Count == 0)
			return;
		foreach (Msg msg in msgList) {
			if (msg.active) {
				// Walking from last to first lets RemoveAt drop a destroyed receiver, which Unity
				// compares equal to null, without skipping the next one. OnMessage's return value
				// is ignored, so every receiver sees each message.
				for (int i = (objList.Count - 1); i >= 0; i--) {
					MsgReceiver obj = objList[i];
					if (obj != null) {
						obj.OnMessage (msg);
					} else {
						objList.RemoveAt(i);
						nameList.RemoveAt(i);
					}
				}
				msg.Deactivate();
			}
		}

		activeMessages--;
		if (debugTxt)
			debugTxt.text = "msgs " + msgList.Count + "/ dead " + removeList.Count;
		
		if (removeList.Count > 0) {
			RemoveDeadObjects();
		}
	}

	public static bool SendMessage(string msgType) {
		Msg msg = getFreeMsg ();
		if (msg == null)
			return false;
		msg.type = msgType;
		activeMessages++;
		return true;
	}

	public static bool SendMessage(string msgType, int info) {
		Msg msg = getFreeMsg ();
		if (msg == null)
			return false;
		msg.type = msgType;
		msg.info_int = info;
		activeMessages++;
		return true;
	}

	public static bool SendMessage(string msgType, bool info) {
		Msg msg = getFreeMsg ();
		if (msg == null)
			return false;
		msg.type = msgType;
		msg.info_bool = info;
		activeMessages++;
		return true;
	}

	/// <summary>
	/// Reuses the first inactive message; when all 50 are active, a new one built with the current
	/// count, 50, is appended.
	/// </summary>
	private static Msg getFreeMsg() {
		foreach (Msg msg in msgList) {
			if (!msg.active) {
				msg.active = true;
				return msg;
			}
		}
		if (Debug.isDebugBuild)
			Debug.Log ("PostMan  no free message ... listSize = " + msgList.Count + " !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		Msg msgNew = new Msg (msgList.Count);
		msgList.Add (msgNew);
		return msgNew;
	}
}
