/*
 * Resolves wild symbols on one bet line. checkWin finds the wild positions. wildTest tries every
 * substitute assignment produced by the loopSymbols odometer and asks ComboManager for the
 * best-paying combo. The chosen substitutes are then passed to the matching Winfield objects
 * through SetWild. Symbols cycle in symbolTypes order, followed by the placeholder "any", which
 * getComboSymbol also returns for some combo positions. A line with no wilds, only wilds, or no
 * paying substitution yields -1. wildTest overwrites the wild slots of the comboLine array it
 * receives, and wildCheckList is scratch state reset at the start of each checkWin call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wild : MonoBehaviour
{
	
	/// <summary>
	/// The order sets the substitution cycle in getNextSymbol: each name steps to the next, the
	/// last steps to "any", and "any" steps back to the first.
	/// </summary>
	private string[] symbolTypes = new string[] {"banane", "erdbeere", "joker", "kirsche", "mrGambles", "orange"};
	private int[] comboLine;
	private bool on = true;

	// Use this for initialization
	void Start ()
	{
	}
	
	
	private List<int> wildCheckList = new List<int>();
	
	public bool isWild(string SymbolType)
	{
		return SymbolType.Equals("mrGambles");
	}

	public int checkWin(string betLineName, List<Winfield> betLineWindows, string[] comboLine)
	{
		int comboCount = comboLine.Length;
		
		int win = 0;
		int maxWin = 0;
		int maxWinIndex = -1;
		
		wildCheckList.Clear();
		int wildCount = 0;
		
		for(int i = 0; i < comboCount; i ++)
		{
			if(isWild(comboLine[i]))
			{
				wildCount ++;
				wildCheckList.Add(i);
			}
		}
		
		if(wildCount > 0)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log("combo checkWin!!! ... --- WILDs FOUND = " + wildCount);
			}
			// Every position is a wild, so no combo is looked up and the line reports -1.
			if(wildCount == comboCount)
		  	{
				return -1;
		  	}
			
			int comboIndex = wildTest(wildCheckList, comboLine);
			if(comboIndex >= 0)
			{
				win = GetComponent<ComboManager>().getComboWin(comboIndex);
				// maxWin starts at 0, so a combo that pays nothing is never recorded.
				if(win > maxWin)
				{
					maxWin = win;
					maxWinIndex = comboIndex;
					
					// Only wild positions where the winning combo names a concrete symbol get a
					// substitute shown; positions reading "any" keep the plain wild.
					for(int i = 0; i < wildCheckList.Count; i ++)
					{
						string symb = GetComponent<ComboManager>().getComboSymbol(maxWinIndex, wildCheckList[i]);
						if(!symb.Equals("any"))
						{
							betLineWindows[wildCheckList[i]].SetWild(betLineName, symb);
						}
					}
				}
			}
		}
		
		if(maxWinIndex >= 0)
		{
			for(int i = 0; i < comboCount; i ++)
			{
				if(GetComponent<ComboManager>().getComboSymbol(maxWinIndex, i).Equals("any") && !isWild(comboLine[i]))
				{
					continue;
				}
			}
		}
		
		return maxWinIndex;
	}
	
	/// <summary>
	/// Returns the index of the highest-paying combo reachable by substituting the wild positions,
	/// or -1; on equal wins the first one found is kept.
	/// </summary>
	private int wildTest(List<int> wildList, string[] comboLine)
	{
		int comboIndex = 0;
		int maxWinIndex = -1;
		int maxWin = 0;
		int comboWin;
		
		// Seeded with "any" so the first loopSymbols step puts the first symbol in every slot,
		// e.g. two wilds start at banane/banane.
		string[] line = new string[wildList.Count];
		for(int i = 0; i < line.Length; i++)
		{
			line[i] = "any";
		}
		
		while((line = loopSymbols(line)) != null)
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log(name + "/" + GetType() + " wildTest  wildLine length " + line.Length);	
			}
			
			for(int i = 0; i < wildList.Count; i ++)
			{
				comboLine[wildList[i]] = line[i];
			}
			
			comboIndex = GetComponent<ComboManager>().getIndexByCombo(comboLine);
			if(comboIndex >= 0)
			{
				
				comboWin = GetComponent<ComboManager>().getComboWin(comboIndex);
				if(comboWin > maxWin)
				{
					maxWin = comboWin;
					maxWinIndex = comboIndex;
				}
			}
		}
		// A single wild whose best combo has only one concrete symbol is rejected: with five
		// positions and four "any" entries, 5 - 4 = 1, so -1 is returned.
		if(maxWinIndex >= 0)
		if(wildList.Count == 1)
		{
			int anyCount = 0;
			for(int i = 0; i < comboLine.Length; i ++)
			{
				if(GetComponent<ComboManager>().getComboSymbol(maxWinIndex, i).Equals("any"))
				{
					anyCount ++;
				}
			}
			if(comboLine.Length - anyCount == 1)
			{
				return -1;
			}
		}
		
		return maxWinIndex;
	}
	/// <summary>
	/// Advances line in place to the next candidate and returns it, or returns null once the first
	/// position wraps back to "any". With one slot this yields the six symbols. With more slots,
	/// later slots also pass through "any", e.g. [banane, orange] is followed by [banane, any] and
	/// then [erdbeere, banane].
	/// </summary>
	public string[] loopSymbols(string[] line)
	{
		int comboCount = line.Length;
		int index = comboCount - 1;
		int firstPosition = 0;
		
		// Works like an odometer: a position only advances when every position to its right held
		// "any" before this step, which is where a position lands after wrapping.
		string[] lastLine = (string[])line.Clone();
		for (int i = index - 1; i >= 0; i--)
		{
			if (System.Array.FindIndex(lastLine, i + 1, symbol => !symbol.Equals("any")) < 0)
			{
				line[i] = getNextSymbol(line[i]);
			}
		}
		line[index] = getNextSymbol(line[index]);
		
		if(line[firstPosition].Equals("any"))
		{
			return null;
		}
		
		return line;
	}
	
	public string getNextSymbol(string currentSymbol)
	{
		// Matching uses Contains; "any" matches no entry, so the index is -1 and the first symbol
		// is returned.
		int index = System.Array.FindIndex(symbolTypes, row => row.Contains(currentSymbol));
		if(index >= symbolTypes.Length - 1)
		{
			return "any";
		}
		return symbolTypes[index + 1];
	}
	
	
}
