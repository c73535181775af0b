/*
 * Keeps the list of tagged winfields and drives them from PostMan messages. InitReelManager or
 * RestartReelManager computes each field's angle window. AllSpinFinished or ReelManagerRestarted
 * assigns every Symbol to the field on its reel whose window holds the symbol's angle, then
 * broadcasts WinfieldCheckFinished. SpinStart and UpdateBetLines reset the fields, with and
 * without dropping their symbols. Init must run before a check, since the windows start at -9999.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WinfieldManager : MsgReceiver
{
	
	public List<Winfield> winfieldList = new List<Winfield>();
	// Use this for initialization
	void Start ()
	{
		winfieldList.Clear();
		PostMan.Register(this);
		
		
	}
	
	private void Init()
	{
		GameObject[] wfObjs = GameObject.FindGameObjectsWithTag("winfield");
		ReelManager rm = FindObjectOfType<ReelManager>();
		winfieldList.Clear();
		foreach(GameObject wfObj in wfObjs)
		{
			Winfield wfScript = wfObj.GetComponent<Winfield>();
			winfieldList.Add(wfScript);
			float angle = GetNewAngle(wfScript.transform.eulerAngles.z);
			// The window is centered on the field's angle and is carRaster wide: angle 20 with
			// carRaster 36 gives 2 to 38.
			wfScript.SetWinkel(angle - rm.carRaster * 0.5f, angle + rm.carRaster * 0.5f);
		}
	}
	
	private void CheckWinfields()
	{
		Symbol[] symbolObjs = FindObjectsOfType<Symbol>();
		if(Debug.isDebugBuild)
		{
			Debug.Log("winfieldCheck  carObjs = " + symbolObjs.Length + " winfields " + winfieldList.Count);	
		}
		int index = 0;
		foreach(Symbol symbObj in symbolObjs)
		{
			index ++;
			foreach(Winfield wfScript in winfieldList)
			{
				// The interval is open, so a symbol exactly on a boundary gets no field; the break
				// gives each symbol to the first matching field only.
				if(
					symbObj.reelID == wfScript.reelIndex && 
					symbObj.newAngle > wfScript.startWinkel && 
					symbObj.newAngle < wfScript.endWinkel
				)
				{
					wfScript.SetSymbol(symbObj);
					if(Debug.isDebugBuild)
					{
						Debug.Log(GetType() + " set symbol  reel " + symbObj.reelID + " symbolName " + symbObj.name + "/" + symbObj.GetSymbolType() + " wfName " + wfScript.name + " ------------------------------------------------------------");	
					}
					
					break;
				}
			}
			
		}
		
		if(Debug.isDebugBuild)
		{
			Debug.Log("winfieldCheck  index = " + index);	
		}
		
		PostMan.SendMessage("WinfieldCheckFinished");
	}
	
	public List<Winfield> GetWinfieldList()
	{
		return winfieldList;
	}
	
	/// <summary>
	/// Measures angle relative to the winkelHelper_FirstSlot rotation: helper 30 with angle 10
	/// gives 340, angle 50 gives 20, and equal angles give 360.
	/// </summary>
	public float GetNewAngle(float angle)
	{
		float newAngle = 0;
		float winkelHelperZAngle = GameObject.Find("winkelHelper_FirstSlot").transform.eulerAngles.z;
		if(angle <= winkelHelperZAngle)
		{
			newAngle = 360 - (winkelHelperZAngle - angle);	
		}
		else
		{
			newAngle = angle - winkelHelperZAngle;
		}
		
		
		return newAngle;	
		
	}
	
	private void Reset(bool deleteSymbol)
	{
		foreach(Winfield wfScript in winfieldList)
		{
			wfScript.Reset(deleteSymbol);
		}
	}
	
	public override bool OnMessage(Msg msg)
	{
		switch(msg.type)
		{
			case "UpdateBetLines": Reset(false);
			break;
			case "SpinStart": Reset(true);
			break;
			
			case "ReelManagerRestarted":
			case "AllSpinFinished":
				if(Debug.isDebugBuild)
				{
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				CheckWinfields();
			break;
			case "RestartReelManager":
			case "InitReelManager":
				if(Debug.isDebugBuild)
				{
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				
				Init();
			break;
		}   
		// Always returns false after handling.
		return false;
	}

}
