/*
 * Holds the pay table as a flat list of fixed-size records and finds the best-paying record for a
 * bet line's symbols. Start loads the table from the SlotMachine's Data and sets the layout: three
 * symbol slots, then the win amount, then a type tag, so each record is five strings. checkWin
 * reads a line's first symbols, tries the Wild component when the wild bonus is on, falls back to
 * the table search, and flags the winning winfields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ComboManager : MsgReceiver {

	GameObject[] winfields;
	
	private List<string> comboList = new List<string>();
	private int comboIndex = 0;


	private int winIndex = 3;
	private int typeIndex = 4;
	private int comboStride = 5;
	private int comboLength = 3;

	private string[] comboLine;

	private string TAG = "comboManager";

	// Use this for initialization
	void Start () {
		winfields = GameObject.FindGameObjectsWithTag("winfield");
		if(Debug.isDebugBuild) Debug.Log(this.name+ " winfields: " + winfields.Length);

		comboLength = 3;

		comboLine = new string[comboLength];

		// Layout offsets follow comboLength: win at 3, type at 4, stride 5.
		winIndex = comboLength;
		typeIndex = winIndex+1;
		comboStride = typeIndex+1;

		addCombo( GameObject.Find("SlotMachine").GetComponent<Data>().GetComboList(), "combo");

        PostMan.Register(this);

	}


	public int checkWin(BetLine betLine){
		List<Winfield> winList = betLine.winfieldList;
		int listLen = winList.Count;

		if(listLen > comboLength)
			listLen = comboLength;

		int winAmount = 0;		

		// This local shadows the field; -1 means no match yet.
		int comboIndex = -1;

		for(int i = 0; i < listLen; i++){
			comboLine[i] = winList[i].GetSymbolType();
		}

		if(FindObjectOfType<BonusManager>().IsWildBonus()){
			if(Debug.isDebugBuild) Debug.Log(this.name+" ********************** WILD CHECK ***********************");
			comboIndex = GetComponent<Wild>().checkWin(betLine.name, winList, comboLine);
			if(Debug.isDebugBuild) Debug.Log(this.name+" ********************** "+comboIndex+" wilds found... ***********************");
		}else{
			if(Debug.isDebugBuild) Debug.Log(this.name+" ********************** WILD Bonus off ***********************");
		}

		// -1 from the wild check means no wild combo, so the plain table search decides.
		if(comboIndex == -1)
			comboIndex = getIndexByCombo(comboLine);


		if(comboIndex >= 0)
			winAmount = getComboWin(comboIndex);



		if(comboIndex >= 0){
			if(Debug.isDebugBuild) Debug.Log(this.name+" combo checkWin!!!--- setWin FLAG --- winIndex "+comboIndex + " winList "+comboLine.Length);
			for(int i = 0; i < listLen; i++){
				// Slots marked any in the combo are not flagged as winning fields.
				if(!getComboSymbol(comboIndex, i).Equals("any"))
					winList[i].SetWin(betLine.name);
			}
		}
		return comboIndex;
	}

	public static bool comboLineContainsSymbol( string[] comboLine, string symbolType){
		for(int i = 0; i < comboLine.Length; i++){
			if(comboLine[i].Equals(symbolType))
				return true;
		}
		
		return false;
	}

	private bool comboContainsSymbol(int index, string symbolType){
		for(int i = 0; i < comboLength; i++){
			if(	comboList[index*comboStride+i].Equals(symbolType))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Expects the import as runs of comboLength symbols plus one win value and appends comboType
	/// after each run, so stride-1 entries become one stride-wide record; e.g. eight entries become
	/// ten: A,B,C,40,combo,D,E,F,10,combo.
	/// </summary>
	public void addCombo(string[] comboImportList, string comboType){
		int len = comboImportList.Length;
		
		if(Debug.isDebugBuild) Debug.Log(TAG + "addComboData START --- len "+len+ " add "+len/(comboStride-1)+ " comboList.size() " + comboList.Count);
		
		for(int i = 0; i <= len; i++){
			// A record ends when one more entry would fill the stride; the extra pass at i == len
			// tags the last record.
			if(i != 0 && (comboList.Count + 1) % comboStride == 0){
				comboList.Add(comboType);
			} 
			
			if(i < len)
				comboList.Add(comboImportList[i]);
		}
		if(Debug.isDebugBuild) Debug.Log(TAG + "addComboData END ---  comboList.size() " + comboList.Count);
		
		
	}
	
	public int getComboWin(int index){
		if(Debug.isDebugBuild) Debug.Log(this.name+" combo getComboWin!!! index "+index + " comboStride "+comboStride+" winIndex "+winIndex+ " = " + comboList[index*comboStride+winIndex]);
		return Convert.ToInt32(comboList[index*comboStride+winIndex]);
	}
	
	public int getComboCount(){
		return comboList.Count/comboStride;
	}
	
	public string[] getCombo(int index){
		if(Debug.isDebugBuild) Debug.Log(TAG +"getCombo index "+index+ " return "+(index*comboStride+comboIndex) );
		// comboIndex here is the field, which stays 0, so this points at the record's first symbol
		// slot.
		index = index * comboStride + comboIndex;
		string[] comboLine = new string[comboLength];
		for(int i = 0; i < comboLength; i++){
			comboLine[i] = comboList[index+i];
		}
		return comboLine;
	}
	
	public string getComboSymbol(int index, int offset){
		return comboList[index*comboStride+comboIndex+offset];
	}
	
	public string getComboType(int index){
		return comboList[comboStride*index+typeIndex];
		
	}

	public int getComboStride(){
		return comboStride;
	}
	
	private int getWinAmountByCombo(int[] line){
		return 0;
	}

	public int getIndexByCombo(string[] line){
		int max = line.Length;
        
		if (max > comboLength)
            max = comboLength;
        
		int winAmount = 0;
		int maxWin = 0;
		int maxWinIndex = -1;
		int counter = 0;
        
		// A record matches when each compared slot equals the line's symbol or is any; among
		// matches the highest win is kept, ties keep the earlier record, and a record paying 0
		// never wins, so -1 means no paying combo.
		for (int i = 0; i < getComboCount(); i++) {
			counter = 0;
			for (int j = 0; j < max; j++) {
				string symbol = getComboSymbol(i,j);
                                        
				if (line[j].Equals(symbol))
					counter++;
                
				else if (symbol.Equals("any"))
					counter++;
			}
			
			if(counter == max) {
				winAmount = getComboWin(i);
				if(winAmount > maxWin) {
					maxWin = winAmount;
					maxWinIndex = i;
				}
			}
		}
		return maxWinIndex;

	}

    public override bool OnMessage(Msg msg) {
        return false;
    }

}
