using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Data : MsgReceiver {

	// player credits
	public int score;
	public int win;
	public int betLineWin;
	public bool soundFxOn = true;
	private bool temp_soundFxOn;
	public bool mirrorStartButton;
	private bool temp_mirrorStartButton;
	public bool bonusWheelMode = true;
	private bool temp_bonusWheelMode;
	public bool motorSound;
	private bool temp_motorSound;

	IDictionary<string, int> playerPrefs = new Dictionary<string, int>();
	// score display controlled by data
	ScoreDisplay scoreDisplay;
	// win display controlled by data
	WinDisplay winDisplay;
	OnScreenDisplay onScreenDisplay;
	// stats
	public int playSessions;
	public int lapsCounter;
	public int wildBonusCounter;
	public int doubleBoosterCounter;
	public int tripleBoosterCounter;
	public int freeSpinCounter;
	private string[] combo = {
		"kirsche", "any", "any", "2", 			// 1
			"kirsche", "kirsche", "any", "5", 	// 2
		"orange", "orange", "joker", "8", 		// 3
			"orange", "orange", "orange", "10", // 4
		"erdbeere", "erdbeere", "joker", "12", 	// 5
			"erdbeere", "erdbeere", "erdbeere", "14", // 6
		"banane", "banane", "joker", "16", 		// 7
			"banane", "banane", "banane", "18", // 8
		"joker", "joker", "joker", "100", 		// 9
		"mrGambles", "mrGambles", "mrGambles", "200" }; // 10

	private int[] winList = {
		2, 5, 7, 16, 8, 10,
		12, 14, 16, 18, 100,
		200
	};

	void Awake() {
		// log this just in case
		string buildType;
		#if UNITY_EDITOR
		buildType = "Editor";
		#else
		buildType = " ANDROID - ";
		#endif

		buildType += " GOOGLE ";
		Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++ " + buildType +" build ++++++++++++++++++++++++++++++++++++++++++++");

	}
	// Use this for initialization
	void Start () {
		if(Debug.isDebugBuild) Debug.Log(this.name +"/"+ this.GetType() +" ... start ...");

		// load stats
		LoadStats ();
		// load credit
		LoadCredits ();
		// load sound properties
		soundFxOn = LoadFromPlayerPrefs (this.GetType() + "_soundFxOn", true);
		mirrorStartButton = LoadFromPlayerPrefs (this.GetType() + "_mirrorStartButton", false);
		bonusWheelMode = LoadFromPlayerPrefs (this.GetType() + "_bonusWheelMode", true);
		motorSound = LoadFromPlayerPrefs (this.GetType() + "_motorSound", true);

		// count play sessions up
		playSessions++;

		if(Debug.isDebugBuild) Debug.Log(this.name +"/"+ this.GetType()+" Data loaded ...................................................");
		PostMan.Register (this);
	}

	void Init() {
		scoreDisplay = FindObjectOfType<ScoreDisplay> ();
		winDisplay = GameObject.Find("winDisplay").GetComponent<WinDisplay>();
		onScreenDisplay = GameObject.Find ("OnScreenDisplay").GetComponent<OnScreenDisplay>();
		scoreDisplay.SetScore (score);
		winDisplay.SetWin (win);
		PostMan.SendMessage ("MirrorStartButton", mirrorStartButton);
	}
		
	//******************************** player prefs ********************
	// save all player prefs
	public void SaveToPlayerPrefs(string dataName, bool dataValue) {
		SaveToPlayerPrefs (dataName, Convert.ToString(dataValue));
	}
	public void SaveToPlayerPrefs(string dataName, int dataValue) {
		SaveToPlayerPrefs (dataName, Convert.ToString(dataValue));
	}
	public void SaveToPlayerPrefs(string dataName, string dataValue) {
		PlayerPrefs.SetString (dataName, dataValue);
	}
	public bool LoadFromPlayerPrefs(string dataName, bool defaultValue) {
		return Convert.ToBoolean (LoadFromPlayerPrefs (dataName, Convert.ToString(defaultValue)));
	}
	public int LoadFromPlayerPrefs(string dataName, int defaultValue) {
		return Convert.ToInt32 (LoadFromPlayerPrefs (dataName, Convert.ToString(defaultValue)));
	}
	public string LoadFromPlayerPrefs(string dataName, string defaultValue) {
		if (PlayerPrefs.HasKey (dataName)) {
			return PlayerPrefs.GetString (dataName);
		} else {
			return defaultValue;
		}
	}
	public void SaveAllPlayerPrefs() {
		if(Debug.isDebugBuild) Debug.Log(this.name +"/"+ this.GetType()+" save all prefs .... ");
		// credit
		SaveCredits ();
		// stats
		SaveStats ();
		PlayerPrefs.Save();
	}
	public void LoadAllPlayerPrefs() {
	}
	void OnApplicationQuit() {
		SaveAllPlayerPrefs ();
	}

	//**************************** stats ************************
	void SaveStats() {
		SaveToPlayerPrefs ("playSessions", playSessions);
	}
	void LoadStats() {
		playSessions = LoadFromPlayerPrefs ("playSessions", 0);
		if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" playSessions = " + playSessions);
	}
		
	//**************************** credits ************************
	void SaveCredits() {
		SaveToPlayerPrefs ("score", score);
		SaveToPlayerPrefs ("win", win);
		SaveToPlayerPrefs ("lapsCounter", lapsCounter);
		SaveToPlayerPrefs ("wildBonusCounter", wildBonusCounter);
		SaveToPlayerPrefs ("doubleBoosterCounter", doubleBoosterCounter);
		SaveToPlayerPrefs ("tripleBoosterCounter", tripleBoosterCounter);
		SaveToPlayerPrefs ("freeSpinCounter", freeSpinCounter);
	}
	void LoadCredits() {
		score = LoadFromPlayerPrefs ("score", 250);
		win = LoadFromPlayerPrefs ("win", 0);
		lapsCounter= LoadFromPlayerPrefs ("lapsCounter", 0);
		wildBonusCounter = LoadFromPlayerPrefs ("wildBonusCounter", 0);
		doubleBoosterCounter = LoadFromPlayerPrefs ("doubleBoosterCounter", 0);
		tripleBoosterCounter = LoadFromPlayerPrefs ("tripleBoosterCounter", 0);
		freeSpinCounter = LoadFromPlayerPrefs ("freeSpinCounter", 0);
	}

	//**************************** score and win ************************
	public void SetScore(int score) {
		this.score = score;
		scoreDisplay.SetScore (score);
	}
	public int GetScore() {
		return this.score;
	}
	public void SetWin(int win) {
		this.win = win;
		winDisplay.SetWin (this.win);
		if(Debug.isDebugBuild) Debug.Log ("********************************************************************************************************************************************");
		if(Debug.isDebugBuild) Debug.Log ("data set win " + win + " new " + this.win + " bet " + GetComponent<BetManager>().GetBet() + " coins " + GetComponent<BetManager>().GetCoins()); 
	}
	public void IncWin(int inc) {
		this.win += inc;
		winDisplay.SetWin (this.win);
		if(Debug.isDebugBuild) Debug.Log ("********************************************************************************************************************************************");
		if(Debug.isDebugBuild) Debug.Log ("data inc win " + inc + " new " + win + " bet " + GetComponent<BetManager>().GetBet() + " coins " + GetComponent<BetManager>().GetCoins());
	}
	public int GetWin() {
		return this.win;
	}
	public void SetBetLineWin(int betLineWin) {
		this.betLineWin = betLineWin;
	}
	public int GetBetLineWin() {
		return this.betLineWin;
	}
	public void AddWinToScore() {
		score += win;
		scoreDisplay.SetScore (score);
	}
	public void IncScore (int inc) {
		score += inc;
		scoreDisplay.SetScore (score);
	}
	// add score
	public void AddScore(int plus) {
		score += plus;
		scoreDisplay.SetScore (score);
	}
	public void SubScore(int minus) {
		score -= minus;
		scoreDisplay.SetScore (score);
	}
	public void IncScore() {
		score += 1;
		scoreDisplay.SetScore (score);
	}

	public bool IsBuyer() {
		return LoadFromPlayerPrefs(this.GetType() + "_isBuyer", false);
	}
	public bool LoadOptionsButton(string buttonName) {
		bool returnBool = false;
		switch (buttonName) {
		case "SoundFxButton":
			returnBool = soundFxOn;
			break;
		case "MirrorStartButton":
			returnBool = mirrorStartButton;
			break;
		case "BonusWheelButton":
			returnBool = bonusWheelMode;
			break;
		case "MotorSoundButton":
			returnBool = motorSound;
			break;
		}
		return returnBool;
	}

	//**************************** message handler ***********
	public override bool OnMessage(Msg msg) {

		switch (msg.type) {
		case "InitGame": 
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			Init ();
			break;
		case "OptionsButtonUp":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			temp_soundFxOn = soundFxOn;
			temp_mirrorStartButton = mirrorStartButton;
			temp_bonusWheelMode = bonusWheelMode;
			temp_motorSound = motorSound;
			break;
		case "optionsMenuCancel":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			soundFxOn = temp_soundFxOn;
			mirrorStartButton = temp_mirrorStartButton;
			bonusWheelMode = temp_bonusWheelMode;
			motorSound = temp_motorSound;
			SaveToPlayerPrefs (this.GetType() + "_soundFxOn", soundFxOn);
			SaveToPlayerPrefs (this.GetType() + "_mirrorStartButton", mirrorStartButton);
			SaveToPlayerPrefs (this.GetType() + "_bonusWheelMode", bonusWheelMode);
			SaveToPlayerPrefs (this.GetType() + "_motorSound", motorSound);
			PostMan.SendMessage ("MirrorStartButton", mirrorStartButton);
			break;
		case "SoundFxButtonCheckBox":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			soundFxOn = msg.info_bool;
			SaveToPlayerPrefs (this.GetType() + "_soundFxOn", soundFxOn);
			break;
		case "MirrorStartButtonCheckBox":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			mirrorStartButton = msg.info_bool;
			SaveToPlayerPrefs (this.GetType() + "_mirrorStartButton", mirrorStartButton);
			PostMan.SendMessage ("MirrorStartButton", mirrorStartButton);
			break;
		case "BonusWheelButtonCheckBox":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			bonusWheelMode = msg.info_bool;
			SaveToPlayerPrefs (this.GetType() + "_bonusWheelMode", bonusWheelMode);
			break;
		case "MotorSoundButtonCheckBox":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			motorSound = msg.info_bool;
			SaveToPlayerPrefs (this.GetType() + "_motorSound", motorSound);
			break;

		case "ShoppingGambleCoins":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type +" adding " + msg.info_int + " to score");
			AddScore (msg.info_int);
			SaveToPlayerPrefs (this.GetType() + "_isBuyer", true);
			PostMan.SendMessage ("ShoppingUpdate");
			break;

		case "RoundFinished":
		case "NewPopupWindow":
		case "ExitReelManager":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			SaveAllPlayerPrefs ();
			break;

		case "QuitGame":
			if(Debug.isDebugBuild) Debug.Log (this.name +"/"+ this.GetType()+" OnMessage: " + msg.type);
			SaveAllPlayerPrefs ();
			Application.Quit ();
			break;

	
		} // end switch (msg.type)
		return false;
	}
	public string[] GetComboList() {
		return combo;
	}
}
