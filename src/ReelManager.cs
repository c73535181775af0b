/*
 * Runs a three-reel slot round: it holds each reel's symbol strip, loads symbol prefabs, registers
 * Reel components and steps through the states NOTHING, SPIN_START, SPIN, SPIN_STOP and
 * STOP_BUTTON as PostMan messages arrive. SpinStart sends every reel spinning. Each reel reports
 * back through ReelIsSpining and later SpinFinished, and the third report of each kind advances
 * the state. During SPIN, Update raises speed while the start button is held, lowers it once
 * minSpinTime has passed, calls SpinStop when it drops below minSpeed, and mirrors the speed on
 * the SpeedoMeter. Reel positions are saved through Data when a round ends and before the object
 * destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReelManager : MsgReceiver {

	/// <summary>
	/// Values of gameState; in NOTHING no spin runs and Update leaves the speedometer alone.
	/// </summary>
	public const int NOTHING = 0;
	public const int SPIN_START = 1;
	public const int SPIN = 2;
	public const int SPIN_STOP = 3;
	public const int STOP_BUTTON = 4;

	/// <summary>
	/// Counts "ReelSetupReady" messages; when it equals the number of registered reels, the
	/// enter/exit stage is hidden.
	/// </summary>
	int reelSetupCounter = 0;
	SpeedoMeter speedoMeter;
	public EnterExitStage enterExitStage;
	
	private bool start = true;
	public float carRaster;
	public float carScale = 1.3f;

	private bool restart = false;
	public TextMesh debugText;
	IDictionary<string, GameObject> symbolPrefabList;
	IDictionary<string, Reel> reelList = new Dictionary<string, Reel>();
	IDictionary<string, string[]> reelDataList = new Dictionary<string, string[]>();

	public int gameState = NOTHING;
	public bool introMode = false;
	public float speed;
	public float maxSpeed = 500.0f;
	private bool stopButtonOn = false;
	private bool stopButtonMode = false;
	public bool speedUp;
	public float stateTime;
	private float audioTime;
	public float minSpeed;
	public float minSpinTime;
	private int spinCounter = 0;
	private bool allReelsSpining = false;
	/// <summary>
	/// Speed captured when the start button is released; SpinStop turns it into the stop factor
	/// handed to the reels.
	/// </summary>
	private float speedUpEndSpeed;
	private int spinStopCounter = 0;
	public TextMesh loadText;
	
	string[] symbolSets = {
		"ToonGoKarts"
	};
	
	/// <summary>
	/// Reels fetch these strips by key through GetReelDataList; each strip holds 22 symbols, and
	/// Calculate divides symbol counts by that length.
	/// </summary>
	string[] reel01 = {  "mrGambles", "banane", "erdbeere", "orange", "erdbeere", "kirsche", "erdbeere", "joker","erdbeere", "orange", "erdbeere", "kirsche", "erdbeere", "joker","erdbeere", "orange", "erdbeere", "kirsche", "erdbeere", "joker","erdbeere", "orange" };
	string[] reel02 = {  "mrGambles", "erdbeere", "banane", "kirsche", "banane", "orange", "banane", "joker", "banane", "kirsche", "banane", "orange", "banane", "joker", "banane", "kirsche", "banane", "orange", "banane", "joker", "banane", "kirsche" };
	string[] reel03 = {  "mrGambles", "erdbeere", "banane", "orange", "banane", "erdbeere", "banane", "orange", "banane", "erdbeere", "banane", "joker", "banane", "orange", "banane", "erdbeere", "banane", "orange", "banane", "erdbeere", "banane", "orange" };
	
	
	// Use this for initialization
	void Start () {	
		carRaster = 10;
		// With the default maxSpeed of 500 this gives 250, which is both the speed that offers the
		// stop button and the threshold that ends a spin.
		minSpeed = maxSpeed * 0.5f;

		GameObject debugGameObject = GameObject.Find("txtReelManager");
		if (debugGameObject) {
			debugText = debugGameObject.GetComponent<TextMesh>();		
		}
		if (debugText) {
			debugText.text = "Start";
		}
		// The keys must match the names reels pass to GetReelDataList, or the lookup throws
		// KeyNotFoundException.
		reelDataList.Add("reel01", reel01);
		reelDataList.Add("reel02", reel02);
		reelDataList.Add("reel03", reel03);
		SetSymbolPrefabList("SymbolsToonGoKarts");

		speedoMeter = FindObjectOfType<SpeedoMeter>();
		// From here on PostMan routes messages to OnMessage.
		PostMan.Register(this);
	}

	/// <summary>
	/// Fades the stage colour from transparent black to opaque black, then sets the speedometer
	/// marker and announces "ReelManagerEnter". It reads speedoMeter, so Start must have run before
	/// InitReelManager or RestartReelManager arrives.
	/// </summary>
	void Init() {
		if (enterExitStage) {
			enterExitStage.SetOwner(gameObject);
			Color startColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			enterExitStage.startColor = startColor;
			startColor.a = 1.0f;
			enterExitStage.endColor = startColor;
			enterExitStage.SetBooleanConditionsForShow(false, false, false, true);
			enterExitStage.SetBooleanConditionsForHide(false, false, false, true, false);
			enterExitStage.SetMaxBlendTime(0.0f, 2.5f, -1.0f, 2.0f);
			enterExitStage.slowIn = false;
			enterExitStage.slowOut = false;			
		}
	
		speedoMeter.SetMinSpeedMarker(minSpeed, maxSpeed);
		PostMan.SendMessage("ReelManagerEnter");
	}
	
	public IDictionary<string, GameObject> GetSymbolPrefabList() {
		return symbolPrefabList;
	}

	/// <summary>
	/// Keys every GameObject under the Resources folder by its name; two prefabs with the same name
	/// make Add throw.
	/// </summary>
	void SetSymbolPrefabList(string setName) {
		Object[] prefabs = Resources.LoadAll(setName, typeof(GameObject));
		if (Debug.isDebugBuild) {
			Debug.Log("prefabs = " + prefabs.Length);
		}
		symbolPrefabList = new Dictionary<string, GameObject>();
		int i = 0;
		foreach(GameObject obj in prefabs) {
			if (Debug.isDebugBuild) {
				Debug.Log(i++ + " obj.name " + obj.name + "/" + obj.transform.position);
			}
			symbolPrefabList.Add(obj.name, obj);
		}
	}
	
	/// <summary>
	/// A duplicate reel name makes Add throw. The return value is the reel's saved first car id (0
	/// when none is saved), read under the same key SaveReelData writes.
	/// </summary>
	public int RegisterReel(string reelName, Reel reel) {
		if (Debug.isDebugBuild) {
			Debug.Log(name + " register reel: " + reelName + " listSize " + reelList.Count);
		}
		reelList.Add(reelName, reel);
		return FindObjectOfType<Data>().LoadFromPlayerPrefs(reel.name + "_firstCarId", 0);
	}
	
	// Update is called once per frame
	void Update () {
		// Outside SPIN the speed is read back as the reels' average; in SPIN the manager drives it
		// itself.
		switch (gameState) {
		case SPIN_START:
			audioTime += Time.deltaTime;
			speed = GetSpeed();
			break;
		case SPIN:
			audioTime += Time.deltaTime;
			stateTime += Time.deltaTime;
			if (speed >= minSpeed) {
				// The stop button is offered once per spin: stopButtonMode is armed by SpinStart
				// and stopButtonOn blocks repeats. Dropping below minSpeed withdraws it and
				// disarms the mode, so it does not come back in the same spin.
				if (stopButtonMode && !stopButtonOn) {
					PostMan.SendMessage("AllReelsSpining");
					stopButtonOn = true;						
				}
			}
			else {
				if (stopButtonOn) {
					PostMan.SendMessage("AllReelsStoping");
					if (Debug.isDebugBuild) {
						Debug.Log(name + " stop button off ..................................................................................!!");
					}
					stopButtonOn = false;					
					stopButtonMode = false;
				}
			}
			
			
			// Speed changes by 100 per second either way. For example, from 500 it takes 2.5
			// seconds to fall below 250 and trigger SpinStop.
			if (speedUp) {
				speed += 100f * Time.deltaTime;
			}
			else if (stateTime > minSpinTime) {
				speed -= 100f * Time.deltaTime;
				if (speed < minSpeed) {
					SpinStop();
				}
			}			
			
			break;
		case SPIN_STOP:
			audioTime += Time.deltaTime;
			speed = GetSpeed();
			break;
		case STOP_BUTTON:
			audioTime += Time.deltaTime;
			speed = GetSpeed();
			break;
		}
		if (gameState != NOTHING) {
			// The clamp is written back to speed, so it also bounds the SPIN ramp at maxSpeed.
			speed = Mathf.Clamp(speed, 0, maxSpeed);
			speedoMeter.SetSpeed(speed, maxSpeed);
		}
	}
	
	/// <summary>
	/// Sums every registered reel's speed and divides by the number of strips (three); reels at
	/// 300, 240 and 360 give 300.
	/// </summary>
	public float GetSpeed() {
		float avgSpeed = 0;
		foreach (KeyValuePair<string, Reel> kvp in reelList) {
			avgSpeed += kvp.Value.speed;
		}	
		avgSpeed /= reelDataList.Count;
		if (debugText) {
			debugText.text = "speed = " + avgSpeed;
		}
		return avgSpeed;
	}

	public GameObject GetSymbolPrefab(string prefabName) {
		if (Debug.isDebugBuild) {
			Debug.Log(name + " get symbol prefab ... for name " + prefabName);
		}
		return symbolPrefabList[prefabName];
	}
	
	public string[] GetReelDataList(string reelName) {
		return reelDataList[reelName];
	}

	/// <summary>
	/// Stores each reel's current first car id under "&lt;reel name&gt;_firstCarId", the key
	/// RegisterReel reads back.
	/// </summary>
	void SaveReelData() {
		Data data = FindObjectOfType<Data>();
		foreach (KeyValuePair<string, Reel> kvp in reelList) {
			data.SaveToPlayerPrefs(kvp.Value.name + "_firstCarId", kvp.Value.firstCar.id);
		}
	}
	
	
	void EnterExitStageCallback(string msg) {
		if (Debug.isDebugBuild) {
			Debug.Log(name + "EnterExitStageCallback = " + msg);
		}
		// "onStage" saves the reels and destroys this object; "destoyed" announces readiness, and
		// after a RestartReelManager also announces the restart.
		switch (msg) {
		case "onStage":
			if (Debug.isDebugBuild) {
				Debug.Log(name + " EnterExitStageCallback  destroy ");
			}
			SaveReelData();
			if (Debug.isDebugBuild) {
				Debug.Log(name + " EnterExitStageCallback  destroy xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
			}
			Destroy(gameObject);
			if (Debug.isDebugBuild) {
				Debug.Log(name + " EnterExitStageCallback  is destroyed xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
			}
			break;
		case "destoyed":
			if (Debug.isDebugBuild) {
				Debug.Log(name + "EnterExitStageCallback  onStage -- ReelManagerReady");
			}
			PostMan.SendMessage("ReelManagerReady");
			if (restart) {
				PostMan.SendMessage("ReelManagerRestarted");
			}
			break;
		}
	}
	
	void SpinStart() {
		// The default of 1.0 is what reels receive when SpinStart is called outside NOTHING.
		float randomStopTime = 1.0f;
		// This is set before the switch so that intro spins can turn it off again.
		speedUp = true;
		switch(gameState)
		{
		case NOTHING:
			stateTime = 0.0f;
			spinCounter = 0;
			allReelsSpining = false;
			stopButtonOn = false;
			stopButtonMode = true;
			spinStopCounter = 0;
			gameState = SPIN_START;
			audioTime = 0.0f;
			// Intro spins take minSpinTime from the slot machine, give the reels a 0.75–1.25 s
			// stop time and never speed up. Normal spins use one random 1–2 s value for both.
			if (introMode) {
				minSpinTime = FindObjectOfType<SlotMachine>().GetMaxIntroTime();
				randomStopTime = Random.Range(0.75f, 1.25f);
				speedUp = false;
				PostMan.SendMessage("StartIntroLap");
			}
			else {
				randomStopTime = Random.Range(1.0f, 2.0f);
				minSpinTime = randomStopTime;
				PostMan.SendMessage("StartEngines");
			}
			break;
		case SPIN:
			gameState = SPIN;
			break;
		}
		// This runs in every state, so a SpinStart during a spin also restarts the reels.
		foreach (KeyValuePair<string, Reel> kvp in reelList) {
			kvp.Value.SpinStart(randomStopTime);
		}
	}
	
	/// <summary>
	/// Each reel calls this once it is up to speed. The third call switches to SPIN and seeds speed
	/// from the reel average, so the ramp starts from the real speed. It then tells every reel it
	/// is spinning.
	/// </summary>
	public void ReelIsSpining() {
		spinCounter++;
		if (Debug.isDebugBuild) {
			Debug.Log(name + " -- ReelIsSpinning " + spinCounter);
		}
		if (spinCounter >= 3) {
			if (Debug.isDebugBuild) {
				Debug.Log(name + " -- all reels spining  gameState " + gameState);
			}
			allReelsSpining = true;
			gameState = SPIN;
			speed = GetSpeed();
			if (Debug.isDebugBuild) {
				Debug.Log(name + " -- all reelsSpining  audioTime " + audioTime + " speed " + speed + "******************************************************************************");
			}
			foreach (KeyValuePair<string, Reel> kvp in reelList) {
				kvp.Value.SetSpinning();
			}
		}
	}

	void SpinStop() {
		gameState = SPIN_STOP;
		if (stopButtonOn) PostMan.SendMessage("AllReelsStoping");
		// Maps the release speed onto 0..1 between minSpeed and maxSpeed, then onto 3..6 truncated
		// to an int. For example, a release at 375 with 250..500 gives 0.5, then 4.5, then 4; only
		// a release at maxSpeed yields 6.
		float factor = (Mathf.Clamp(speedUpEndSpeed, minSpeed, maxSpeed) - minSpeed) / (maxSpeed - minSpeed);
		int speedFactor = (int) (3.0f + 3.0f * factor);
		if (Debug.isDebugBuild) {
			Debug.Log(name + " -- spin stop  audioTime " + audioTime + " speed " + speed + " speedUpEndSpeed " + speedUpEndSpeed
					+ " speedFactor " + speedFactor + "******************************************************************************");
		}
		PostMan.SendMessage("SpinStop");
		foreach (KeyValuePair<string, Reel> kvp in reelList) {
			kvp.Value.StopEngines(speedFactor);
		}		
	}
	
	void StopButton() {
		// Reached only from StopButtonDown while in SPIN.
		gameState = STOP_BUTTON;
		foreach (KeyValuePair<string, Reel> kvp in reelList) {
			kvp.Value.StopButton();
		}	
	}
	
	public void SpinFinished() {
		// Counts reel reports since the last SpinStart, which is the only place the count is
		// reset. The third report ends the round: it sends IntroSpinFinished for an intro spin
		// (clearing introMode) and AllSpinFinished otherwise.
		spinStopCounter++;
		if (Debug.isDebugBuild) {
			Debug.Log(name + " -- SpinFinished " + spinStopCounter);
		}
		if (spinStopCounter >= 3) {
			if (Debug.isDebugBuild) {
				Debug.Log(name + " -- all spins finished  gameState " + gameState);
			}
			if (introMode) {
				introMode = false;
				PostMan.SendMessage("IntroSpinFinished");
			}
			else {
				PostMan.SendMessage("AllSpinFinished");
			}
			gameState = NOTHING;
			if (Debug.isDebugBuild) {
				Debug.Log(name + " -- all spins finished  audioTime = " + audioTime + " speed " + speed + "******************************************************************************");
			}
		}
	}
	
    public override bool OnMessage(Msg msg) 
    {
        switch (msg.type)
        {
			case "StartButtonUp" : 
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				// Releasing start ends the speed-up and records the speed SpinStop will use.
				speedUp = false;
				speedUpEndSpeed = speed;
				break;
			}
			case "StopButtonDown" : 
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				if (gameState == SPIN) {
					StopButton();
				}
				else {
					if (Debug.isDebugBuild) {
						Debug.Log(name + " stopbutton but gamestate not spin ... gamestate = " + gameState);
					}
				}
				// Cleared in every state, so the button is not offered again in this spin.
				stopButtonMode = false;
				break;
			}
			case "IntroStart" :
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				introMode = true;
				SpinStart();
				break;
			}
			case "SpinStart" :
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				SpinStart();
				break;
			}
			case "SpinFinished" :
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				SpinFinished();
				break;
			}
			case "ReelSetupReady":
			{
				reelSetupCounter++;
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type + " ... " + reelSetupCounter + "/" + reelList.Count);
				}
				if (reelSetupCounter == reelList.Count) {
					if (enterExitStage) {
						enterExitStage.Hide();
					}
				}
				break;
			}
			case "BonusWheelStart":
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				if (enterExitStage) {
					enterExitStage.Show();
				}
				PostMan.SendMessage("ExitReelManager");
				break;
			}
			case "RestartReelManager":
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				// Marks the restart so the "destoyed" stage callback also sends
				// ReelManagerRestarted.
				restart = true;
				Init();
				break;
			}
			case "InitReelManager":
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				Init();
				break;
			}
			// This class itself sends IntroSpinFinished from SpinFinished, so an intro spin saves
			// the reel positions too.
			case "IntroSpinFinished":
			case "RoundFinished":
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				SaveReelData();
				break;
			}
			
		}
        return false; // don't clear this msg yet - other MsgReceivers may need it
    }
			
			
	/// <summary>
	/// For each distinct symbol, multiplies its frequency on each strip (count / length) to get the
	/// chance of that symbol showing at one position on all three reels, logged as a percent.
	/// mrGambles appears once per 22-symbol strip, giving (1/22)^3, about 0.0094%.
	/// </summary>
	void Calculate() {
		List<string> typeList = FindAllSymbolTypes();
		if (Debug.isDebugBuild) {
			Debug.Log(name + " Calculate ... symbol type count = " + typeList.Count);
		}
		
		foreach(string symbolType in typeList) {
			int[] symbolCountPerReel = GetSymbolCountPerReel(symbolType);
			if (Debug.isDebugBuild) {
				Debug.Log(name + " Calculate ... " + symbolType + "/" + symbolCountPerReel[0] + "/" + symbolCountPerReel[1] + "/" + symbolCountPerReel[2]);
			}
			float sum = 1;
			int count = 0;			
			foreach (KeyValuePair<string, string[]> kvp in reelDataList) {
				// The counts array and this loop walk the same dictionary, so index count lines up
				// with the same strip.
				sum *= ((float)symbolCountPerReel[count++] / kvp.Value.Length);
			}
			if (Debug.isDebugBuild) {
				Debug.Log(name + " Calculate ... " + symbolType + " prob = " + sum * 100.0f);
			}
		}
	}
	
	int[] GetSymbolCountPerReel(string symbol) {
		// One count per strip in dictionary order; the fixed length of three matches the three
		// strips added in Start.
		int[] symbolCountPerReel = new int[3];
		int count = 0;
		foreach (KeyValuePair<string, string[]> kvp in reelDataList) {
			int symbolCount = 0;
			foreach (string s in kvp.Value) {
				if (s.Equals(symbol)) {
					symbolCount++;
				}
			}
			symbolCountPerReel[count++] = symbolCount;
		}
		return symbolCountPerReel;	
	}
	
	/// <summary>
	/// Collects distinct symbols in the order they first appear across the strips.
	/// </summary>
	List<string> FindAllSymbolTypes() {
		List<string> l = new List<string>();
		foreach (KeyValuePair<string, string[]> kvp in reelDataList) {
			foreach (var symbol in kvp.Value) {
				if (!l.Contains(symbol)) {
					l.Add(symbol);
				}
			}
		}
		return l;
	}	
}
