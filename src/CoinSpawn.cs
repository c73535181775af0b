/*
 * Keeps a fixed pool of coins and, on win messages, releases them one at a time for a span that
 * grows with the win amount, launching later coins harder.
 */
using UnityEngine;


public class CoinSpawn : MsgReceiver {
	
	public int coinCount = 50;
	public GameObject coinPrefab;
	public Camera camera;

	private Coin[] coinList;

	private float stateTime = 0;
	private float maxWaitTime = 0.03f;

	private float spawnTime = 0;
	private float calcSpawnTime = 0.1f;
	private float maxSpawnTime = 5;
	private bool spawn = false;

	
	void Start () {
		coinList = new Coin[coinCount];
		for(int i = 0; i < coinCount; i++){
			coinList[i] = ((GameObject) Instantiate(coinPrefab, transform.position, coinPrefab.transform.rotation)).GetComponent<Coin>();
			coinList[i].Init(transform, camera);
		}

        PostMan.Register(this);

	}
	
	// Update is called once per frame
	void Update () {
		if(spawn){
			spawnTime+=Time.deltaTime;
			// The coin check below still runs this frame, so timeFactor can pass 1 slightly.
			if(spawnTime > calcSpawnTime){
				spawn = false;
				if(Debug.isDebugBuild) Debug.Log(this.name +" spawn stop at "+spawnTime + " max " + calcSpawnTime);
			}
			stateTime+=Time.deltaTime;
			// Releases at most one coin per frame once more than maxWaitTime has built up; a null
			// coin means the whole pool is in use.
			if(stateTime>maxWaitTime){
				Coin c = GetNewCoin();
				if(c){
					// spawnTime/calcSpawnTime rises from 0 toward 1 over the burst, so Coin.Spawn
					// pushes later coins harder.
					c.Spawn(transform, spawnTime/calcSpawnTime);
				}
				stateTime = 0;
			}
		}
	}
	
	private Coin GetNewCoin(){
		foreach(Coin c in coinList){
			if(!c.gameObject.activeSelf){
				c.gameObject.SetActive(true);
				return c;
			}
		}
		if(Debug.isDebugBuild) Debug.Log(this.name + " getNewCoin.... no coins available..................................................................." );
		return null;
	}


	public override bool OnMessage(Msg msg){
		switch(msg.type){
		case "BetLineManagerFinished":
		case "FirstWinCycleFinished":
			if(Debug.isDebugBuild) Debug.Log(this.name+"/"+this.GetType() + " OnMessage: "+msg.type);
			int amount = FindObjectOfType<Data>().GetWin();
			if(amount <= 0)
				return false;
			if(amount > 600)
				PostMan.SendMessage("MegaWin");
			else
				PostMan.SendMessage("Win");

			spawn = true;
			stateTime = 0;
			spawnTime = 0;
			// Span is 0.03 s per unit of win, capped at maxSpawnTime: 100 gives 3 s, while 200
			// would give 6 s and is cut to 5.
			calcSpawnTime = amount*maxWaitTime;
			calcSpawnTime = calcSpawnTime > maxSpawnTime ? maxSpawnTime : calcSpawnTime;
			
			FindObjectOfType<AudioManager>().PlaySound( "69683__lukaso__coinso2", calcSpawnTime);
			break;
		case "CoinButtonUp":	
			if(Debug.isDebugBuild) Debug.Log(this.name+"/"+this.GetType() + " OnMessage: "+msg.type);
			// Toggles a short burst of one maxWaitTime; pressing again while it runs stops it.
			spawn = !spawn;
			stateTime = 0;
			spawnTime = 0;
			calcSpawnTime = 1 * maxWaitTime;
			break;
		}
		return false;
	}

}
