/*
 * Represents one reel cell. It parses its row and reel from the last four characters of its object
 * name, holds the angle window WinfieldManager assigns, and keeps the Symbol that landed in it.
 * Wins are stored per bet line in winLineList: null for a plain win, or a spawned wild Transform
 * when Wild substituted this cell. ShowWin and SetFreeze move the symbol between its normal place
 * and a shrunk spot above the active line's wild. Reset destroys spawned wilds and clears the
 * wins, and the winfieldMarker is tinted gray or blended by Blink.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Winfield : MonoBehaviour
{
	/// <summary>
	/// Angle window in degrees, -9999 until SetWinkel is called; WinfieldManager matches a symbol
	/// only when its newAngle lies strictly between the two values.
	/// </summary>
	public float startWinkel = -9999;
	public float endWinkel = -9999;
	
	public int reelIndex;
	public int rowIndex;
	
	public TextMesh debugText;
	public GameObject winfieldMarker;
	private GameObject winkelHelper;

	private Color defaultColor = new Color(1f, 1f, 1f, 1f);
	private Color currentColor;

	private IDictionary<string, Transform> winLineList = new Dictionary<string, Transform>();
	
	private Symbol symbol;
	private Transform wildSymbol;
	
	public float blendFactor = 0;
	
	
	// Use this for initialization
	void Start ()
	{
		winkelHelper = GameObject.Find("winkelHelper"); 
		GetIndex();
		// Replaces any inspector value with the first child's TextMesh; the null check covers a
		// child that has none.
		debugText = transform.GetChild(0).GetComponent<TextMesh>();
		if(debugText)
		{
			debugText.gameObject.SetActive(false);
		}
		renderer.enabled = false;
		
		// Must run before Reset, which tints this marker; e.g. a name ending in 0203 looks up
		// winfieldMarker0203.
		winfieldMarker = GameObject.Find("winfieldMarker" + name.Substring(name.Length - 4));
		Reset(true);
	}
	
	public void SetWinkel(float startWinkel, float endWinkel)
	{
		this.startWinkel = startWinkel;
		this.endWinkel = endWinkel;
		
		if(debugText)
		{
			debugText.text = startWinkel + "/" + endWinkel;
		}
	}
	
	public void Init()
	{
		Reset(true);
	}
	
	public void Show()
	{
		winfieldMarker.SetActive(true);
		winfieldMarker.renderer.material.color = Color.gray;
	}
	
	public void SetFreeze(bool freeze)
	{
		if(wildSymbol)
		{
			EnableWildRenderer(false);
			SetSymbolToSymbolPosition();
		}
		if(symbol)
		{
			symbol.SetFreeze(freeze);
		}
		if(freeze)
		{
			winfieldMarker.renderer.material.color = Color.gray;
		}
	}
	
	public void Reset(bool deleteSymbol)
	{
		if(Debug.isDebugBuild)
		{			
			Debug.Log(name + " reset .. delteSymbol = " + deleteSymbol);
		}
		currentColor = defaultColor;
		winfieldMarker.renderer.material.color = Color.gray;

		// With no wins and no symbol there is nothing to undo, but the marker has already been
		// grayed.
		if(winLineList.Count == 0 && symbol == null)
		{
			return;
		}

		foreach(KeyValuePair<string, Transform> entry in winLineList)
		{
			Transform win = entry.Value;
			// Plain wins store null, so only spawned wilds are destroyed, and only then is the
			// symbol moved back, which needs symbol to be set.
			if(win)
			{
				SetSymbolToSymbolPosition();
				if(Debug.isDebugBuild)
				{
					Debug.Log(name + " Reset  destroy xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");	
				}
				Destroy(win.gameObject);
				if(Debug.isDebugBuild)
				{
					Debug.Log(name + " Reset  is destroyed xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");	
				}
				win = null;
			}
			
		}
		winLineList.Clear();

		// With deleteSymbol false the symbol is kept; with true its render object is re-enabled
		// and the reference dropped.
		if(deleteSymbol)
		if(symbol)
		{
			symbol.EnableRenderSymbol(true);
			symbol = null;
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	private void GetIndex()
	{
		// The last four name characters are a two-digit row, then a one-based two-digit reel:
		// "0203" gives rowIndex 2 and reelIndex 2.
		string strRowIndex = name.Substring(name.Length - 4, 2);
		string strReelIndex = name.Substring(name.Length - 2, 2);
		
		rowIndex = System.Convert.ToInt32(strRowIndex);
		reelIndex = System.Convert.ToInt32(strReelIndex) - 1;
	}
	
	public Symbol GetSymbol()
	{
		return symbol;
	}
	
	public void SetSymbol(Symbol s)
	{
		symbol = s;
		debugText.text = symbol.name;
	}
	
	public string GetSymbolType()
	{
		return symbol ? symbol.GetSymbolType() : string.Empty;
	}
	
	public void SetWin(string betLineName)
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log("winfield setWin " + betLineName + winLineList.Count);	
		}
		
		
		// An existing entry is kept, so a wild already stored for this line is not replaced by
		// null.
		if(!winLineList.ContainsKey(betLineName))
		{
			winLineList.Add(betLineName, null);
		}
	} 
	
	public void SetWild(string betLineName, string wildSymbolName)
	{
	
		if(Debug.isDebugBuild)
		{
			Debug.Log(GetType() + " SetWild  betLineName " + betLineName + " wildSymbolName " + wildSymbolName);	
		}
		// Requires a symbol, because the wild is built next to the symbol's render parent.
		Transform winParent = symbol.GetRenderSymbolParentObj();
		GameObject wildPrefab = FindObjectOfType<ReelManager>().GetSymbolPrefab(wildSymbolName);
		GameObject wildSymbolParent = (GameObject)Instantiate(wildPrefab, winParent.parent.position, winParent.parent.rotation);
		wildSymbol = wildSymbolParent.transform.GetChild(0);
		// Reparented before the prefab root is destroyed, so this child outlives it.
		wildSymbol.parent = winParent.parent;
		Destroy(wildSymbolParent);
		wildSymbol.localScale = wildSymbol.localScale * FindObjectOfType<ReelManager>().carScale;
		
		
		if(Debug.isDebugBuild)
		{
			Debug.Log(name + "/" + wildSymbol.name + "/" + wildSymbol.childCount + " ###################################################################################################################################");	
		}
		
		
		foreach(Transform o in wildSymbol)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log(name + "/" + o.name + " ###################################################################################################################################");	
			}
			// Only parts whose name contains Chassis stay active.
			if(!o.name.Contains("Chassis"))
			{
				o.gameObject.SetActive(false);
			}
			
		}
		// Dictionary.Add throws if this bet line already has an entry.
		winLineList.Add(betLineName, wildSymbol);
	}
	
	private void SetSymbolToWildPosition()
	{
		symbol.GetRenderSymbolParentObj().localScale = Vector3.one * 0.75f;
			
			
		Vector3 pos = wildSymbol.localPosition;
		// The symbol is scaled to 0.75 and lifted by 0.75 of the wild renderer's bounds depth, so
		// it sits above the wild.
		pos.y += wildSymbol.renderer.bounds.size.z * 0.75f;
		symbol.GetRenderSymbolParentObj().localPosition = pos;
	}
	
	private void SetSymbolToSymbolPosition()
	{
		symbol.GetRenderSymbolParentObj().localScale = Vector3.one;
		symbol.GetRenderSymbolParentObj().localPosition = new Vector3(0, 0.038f, 0);
	}
	
	private void EnableWildRenderer(bool on)
	{
		wildSymbol.renderer.enabled = on;
		foreach(Transform o in wildSymbol)
		{
			o.renderer.enabled = on;
		}
	}
	
	public bool IsWinOnLine(BetLine betLine)
	{
		return winLineList.ContainsKey(betLine.name);
	}
	
	public void ShowWin(BetLine betLine)
	{
		// Hides the wild shown for a previous bet line and puts the symbol back before this line's
		// state is chosen.
		if(wildSymbol)
		{
			EnableWildRenderer(false);
			SetSymbolToSymbolPosition();
		}
		
		winfieldMarker.SetActive(true);
		if(IsWinOnLine(betLine))
		{
			symbol.SetFreeze(false);
			wildSymbol = winLineList[betLine.name];
			if(wildSymbol)
			{
				SetSymbolToWildPosition();
				EnableWildRenderer(true);
			}
			// Tells the symbol whether a wild sits under it.
			symbol.ShowWin(wildSymbol != null);
		}
		else
		{
			// Cells not on this winning line are frozen.
			symbol.SetFreeze(true);
		}
	}
	
	public void Blink(BetLine betLine, Color color, float factor)
	{
		blendFactor = factor;
		
		winfieldMarker.SetActive(true);
		// A factor of 0 gives white, 1 gives the passed color, and 0.5 gives the midpoint.
		winfieldMarker.renderer.material.color = Color.Lerp(Color.white, color, factor);
		
	}
}
