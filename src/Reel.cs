/*
 * Builds a ring of symbol objects around this object's position and runs one reel's spin through a
 * small state machine. Start reads reference angles from scene helper objects and registers with
 * PostMan. An "InitReelManager" or "RestartReelManager" message then runs Init, which registers
 * with ReelManager, creates and places the symbols, and sets WAIT. ReelManager drives a spin
 * through SpinStart, SetSpinning, StopEngines and StopButton. Each symbol reports back through
 * CarEngineIsSpinning, CarEngineIsStoped and CarEngineIsRestarting, while Update watches averaged
 * symbol speeds to decide when the spin is over. All angles are measured from the first-slot
 * helper's z rotation using GetNewAngle.
 */
using System.Collections;
using System.Collections.Generic;

using Reign;

using UnityEngine;

using System;
using System.Linq;

/// <summary>
/// Receives PostMan messages through OnMessage once Start has registered it.
/// </summary>
public class Reel : MsgReceiver
{
    public int id;

    /// <summary>
    /// Values held in gameState. The field starts at NOTHING, so Update does nothing until Init
    /// sets WAIT.
    /// </summary>
    public const int NOTHING = 0;
    public const int WAIT = 1;
    public const int SPIN_START = 2;
    public const int SPIN = 3;
    public const int SPIN_STOP = 4;
    public const int STOP_BUTTON = 5;

    public int gameState = 0;

    /// <summary>
    /// Holds the average of all symbol speeds, computed by UpdateSpeed. It is zeroed when an engine
    /// start begins and in SpinStop.
    /// </summary>
    public float speed;
    public float minSpeed = 25;

    /// <summary>
    /// Each entry's index equals the id given to that symbol through SetId, and the entries are
    /// linked into a ring through their next and previous references.
    /// </summary>
    private Symbol[] symbolList;
    public int symbolCount;

	public	   Transform firstSlot;
	public     GameObject prefab;
	/// <summary>
	/// Absolute z rotation of the first-slot helper, used as the zero point for every angle
	/// produced by GetNewAngle.
	/// </summary>
	public     float newAngleOffset;

	public	   float firstSlotAngle;
	public	   float angleOffset;
	public     float leftBorder;
	public	   float rightBorder;
	public	   float carRaster;
    public	   float reelRadius;

    private	   ForceField[] forceFieldList;

	public float stateTime;
    public float minCrashSpeed;

    private ReelManager reelManager;

    public float calcSpeed;
    public Vector3 zeroPos;

    private TextMesh debugTxt;

	/// <summary>
	/// Number of stop reports from visible slots that lets the reel finish stopping.
	/// </summary>
	public int maxViewSlotNumber = 5;
    public float maxSpeed;
    public float maxStopTime = 1;
    public float carDragFactor;

    public bool minSpinTimeIsOver = false;

	/***************************************/
	public float firstCarSpeed;
    public float targetSpeed;
    public float acc;
	public float calcStopTime;
	public float distFactor;
	public float startDistAngle;


	private float testAngle;
	public	Symbol firstCar;
	public	int firstCarID;
	public	int lastFirstCarID;
	/***************************************/
    private int spinCounter;	// engines running
	/// <summary>
	/// Counts symbols that stopped in a visible slot. It is reset by SpinStart and compared with
	/// maxViewSlotNumber.
	/// </summary>
	private int stopCounter;
	private float minRoundTime = 2;

    private bool carRigidbody;
    private bool speedUp;

	private List<Symbol> stopList = new List<Symbol>();
    
    void Start()
    {
        if (Debug.isDebugBuild) Debug.Log(this.name + " start");

		// The reel index comes from the last character of the object name, so "Reel3" gives id 2.
		// The name must end in a digit or Convert throws.
		id = Convert.ToInt32(this.name.Substring(this.name.Length - 1)) - 1;
		// Each further reel sits 2 units farther out: id 0 gives 12.45 and id 2 gives 16.45.
		reelRadius = 12.45f + 2 * id; 
		angleOffset = 5;	// degree
        // Must be assigned before the GetNewAngle calls below, which subtract it. Because of this,
        // firstSlotAngle comes out as exactly 360, since the helper's angle equals the offset and
        // falls into the 360 - 0 branch.
        newAngleOffset = GameObject.Find("winkelHelper_FirstSlot").transform.eulerAngles.z;

		firstSlotAngle = GetNewAngle(GameObject.Find("winkelHelper_FirstSlot").transform.eulerAngles.z);
		leftBorder = GetNewAngle(GameObject.Find("winkelHelper_LeftBorder").transform.eulerAngles.z);
		rightBorder = GetNewAngle(GameObject.Find("winkelHelper_RightBorder").transform.eulerAngles.z );


        // pro Reel 2 ForceFields 
        GameObject[] ffList = GameObject.FindGameObjectsWithTag("forceField" + id);
        forceFieldList = new ForceField[ffList.Length];
        for (int i = 0; i < forceFieldList.Length; i++)
        {
			forceFieldList[i] = ffList[i].GetComponent<ForceField>();
		}

		// Registration is what later lets the init messages reach OnMessage and run Init.
		PostMan.Register( this );
        // Force fields stay off until StopButton turns them on.
        SetForceFields(false);
        if (Debug.isDebugBuild) Debug.Log(this.name + " start - done");
	}
	
	/// <summary>
	/// Runs on the init and restart messages. RegisterReel returns the id of the symbol last saved
	/// at the first position, or -1. Raster and speed limits are copied from the manager before
	/// symbols are built, because placement uses carRaster.
	/// </summary>
	void Init()
    {
        if (Debug.isDebugBuild) Debug.Log(this.name + " init");

        reelManager = FindObjectOfType<ReelManager>();
        int savedFirstCarId = reelManager.RegisterReel(name,this);
        if (Debug.isDebugBuild) Debug.Log(this.name + " start .......... savedFirstCarId = " + savedFirstCarId);

		carRaster = reelManager.carRaster;
		maxSpeed = reelManager.maxSpeed;
        minSpeed = reelManager.minSpeed;
        
        CreateSymbols(savedFirstCarId);

        ResetCars();

        gameState = WAIT;

        PostMan.SendMessage("ReelSetupReady");
	}

    void FreezeSymbols()
    {
        foreach (Symbol car in symbolList)
        {
			car.SetFreeze(true);
        }
    }

    void Reset()
    {
        ResetCars();
    }

    void ResetCars()
    {
        foreach (Symbol car in symbolList)
        {
			car.Reset();
        }
	}

    /// <summary>
    /// Instantiates one symbol per entry of this reel's data list, places each one on the circle,
    /// links them into a ring and attaches a skin prefab to each.
    /// </summary>
    void CreateSymbols(int savedFirstCarId)
    {
		zeroPos = this.transform.position;

        IDictionary<string, GameObject> prefabList = reelManager.GetSymbolPrefabList();
		string[] reelDataList = reelManager.GetReelDataList( this.name );
        symbolCount = reelDataList.Length;
		symbolList = new Symbol[ symbolCount ];

		Symbol lastCar = null;
        // With a saved id s, the offset is symbolCount - s, which brings symbol s back to local
        // position 0. For example, 20 symbols with s = 5 give an offset of 15, so i = 5 gets
        // localId 20, which wraps to 0. With -1 the offset is random in 0..symbolCount-1.
        int localIdOffset = (savedFirstCarId == -1 ? UnityEngine.Random.Range(0, symbolCount) : symbolCount - savedFirstCarId);

		for( int i = 0; i < symbolCount; i ++ )
		{
			GameObject symbol = (GameObject) Instantiate( prefab, this.transform.position, prefab.transform.rotation );
			symbol.name = prefab.name + i;
            symbol.transform.parent = transform;



			Symbol symbolScript = symbol.GetComponent< Symbol >();
            symbolScript.SetId(i);

            // savedFirstCarId ist die gespeicherte FirstCarId
            //     die ID des Cars der sich zulezt auf der 1. Position befand oder
            //     -1 für neues Spiel

            int localId = i + localIdOffset;

            // Wraps localId back into the range 0..symbolCount-1. An offset of symbolCount, which
            // happens when s = 0, gives localId = i.
            if (localId > symbolCount - 1)
            {
                localId = Mathf.Abs(localId - symbolCount);
            }
            symbolScript.SetLocalId(localId);


            symbolScript.SetParentReel(this);


			//** Zuerst alles zusammenschieben, dannach alles an die erste Position drehen ***/
            symbol.transform.eulerAngles = new Vector3(0, 0, newAngleOffset - angleOffset);
			symbol.transform.RotateAround( this.transform.position, Vector3.forward, localId * -carRaster);
			symbol.transform.Translate(Vector3.right * (reelRadius ));


			// Called after placement so the stored angle matches the final position.
			symbolScript.SetNewAngle();
            // Each symbol's next car is the one created before it, and that earlier symbol's
            // previous car is this one.
            if (lastCar)
            {
                symbolScript.SetNextCar(lastCar);
                lastCar.SetPrevCar(symbolScript);
            }

			symbolList[ i ] = symbolScript;
            lastCar = symbolScript;

			// The data entry is a key into the prefab dictionary. A name missing from that
			// dictionary makes the indexer throw.
			GameObject symbolPrefab = prefabList[ reelDataList[ i ] ];

			GameObject skin = (GameObject) Instantiate( symbolPrefab, Vector3.zero, Quaternion.identity );
			skin.name = symbolPrefab.name;
		    // The skin hangs under the symbol's first child with zeroed local transform and the
		    // manager's scale.
		    skin.transform.parent = symbolScript.transform.GetChild( 0 );
            skin.transform.localPosition = Vector3.zero;
            skin.transform.localEulerAngles = Vector3.zero;
			skin.transform.localScale = Vector3.one * reelManager.carScale;
			symbolScript.SetSymbolType( skin.name );
			symbolScript.SetRenderSymbol( skin.transform );
		}

		// Closes the ring: symbol 0's next car is the last symbol, and the last symbol's previous
		// car is symbol 0.
		symbolList[ 0 ].SetNextCar( symbolList[ symbolCount - 1 ] );
		symbolList[ symbolCount - 1 ].SetPrevCar( symbolList[ 0 ] );

        // SetFirstCar re-sorts every localId relative to the symbol found here, replacing the
        // offset-based ids set above.
        SetFirstCar( FindFirstLineCar( 0 ) );
	}



	/// <summary>
	/// Searches only direct children and returns the first match by name, or null.
	/// </summary>
	public Transform FindTransformWithName(Transform t, string tName) 
	{
		foreach (Transform ct in t) 
		{
			if (ct.name.Equals(tName))
			{
				return ct;
			}
		}
		return null;
	}

	/// <summary>
	/// Same as above, but matches on the tag instead of the name.
	/// </summary>
	public Transform FindTransformWithTag(Transform t, string tTag) 
	{
		foreach (Transform ct in t) 
		{
			if (ct.tag.Equals(tTag))
			{
				return ct;
			}
		}
		return null;
	}

	/// <summary>
	/// Converts an absolute z angle into an angle measured from newAngleOffset, in the range (0,
	/// 360]. With an offset of 90: 100 gives 10, 90 gives 360 and 30 gives 300.
	/// </summary>
	public float GetNewAngle( float angle )
	{
		float newAngle = 0;
		if( angle <= newAngleOffset ) 
		{
			newAngle = 360 - ( newAngleOffset - angle );
		}
		else 
		{
			newAngle = angle - newAngleOffset;
		}

		return newAngle;
	}

	private void SetForceFields( bool on )
	{
        foreach (ForceField ff in forceFieldList)
        {
			ff.SetOn( on );
		}
    }

    /// <summary>
    /// Runs every frame. It mirrors the first car's speed, then updates the averaged speed and
    /// calcSpeed for the active state.
    /// </summary>
    void Update()
	{
		if( gameState == NOTHING )
			return;

		if( firstCar )
			firstCarSpeed = firstCar.speed;

		switch( gameState )
		{
			case SPIN_START:
			{
				UpdateSpeed();
				calcSpeed = reelManager.minSpeed * Time.deltaTime;
				break;
			}

			case SPIN: 
			{
				calcSpeed = speed * Time.deltaTime;
				UpdateSpeed();
				break;
			}

			// The local speed shadows the field and is only used for calcSpeed. The stop check is
			// repeated every frame because SpinStop can return early and must be retried.
			case SPIN_STOP:
			{
				UpdateSpeed();
                float speed = this.speed - 500 * Time.deltaTime;
                calcSpeed = speed * Time.deltaTime;

                if ( stopCounter == maxViewSlotNumber)
				{
					SpinStop();
				}
				break;
			}

            // The stop finishes only when the average speed is at most 10 and the three win
            // positions are occupied.
            case STOP_BUTTON:
                {
                    UpdateSpeed();
                    if (speed <= 10 && AllWinfieldsFilled())
                    {
                        SpinStop();
                    }
                    break;
                }
        }
	}

    /// <summary>
    /// Checks that localIds 0, 1 and 2 each lie inside a half-raster window below their slot, and
    /// that the last local symbol has passed leftBorder. For example, with firstSlotAngle 360 and a
    /// raster of 20, the window for localId 1 is the range 325 to 335.
    /// </summary>
    private bool AllWinfieldsFilled()
    {
        float firstScreenSlot = firstSlotAngle - carRaster * 0.25f;
        float lastScreenSlot = firstScreenSlot - carRaster * 0.5f;

        int checkCount = 0;
        float lastWinFieldAngle = 0;

        foreach (Symbol car in symbolList)
        {
            if (car.localId < 3)
            {
                if (car.newAngle < (firstScreenSlot - this.carRaster * car.localId) && car.newAngle > (lastScreenSlot - this.carRaster * car.localId))
                {
                    checkCount++;
                }
            }
            else if (car.localId == symbolCount - 1) lastWinFieldAngle = car.newAngle;
        }

        return checkCount == 3 && lastWinFieldAngle > this.leftBorder;
    }

	/// <summary>
	/// A coroutine whose first part runs at once: from WAIT it picks the first car and measures the
	/// spread, and from SPIN or SPIN_STOP it restarts all engines immediately. After reelWaitTime,
	/// a reel that is still in WAIT launches every symbol with a staggered wait, a target distance
	/// and an acceleration.
	/// </summary>
	IEnumerator StartEngines( float reelWaitTime, float randomFactor )
	{
        if (Debug.isDebugBuild) Debug.Log(this.name + " id " + id + " startEngines in " + reelWaitTime + " sec");

		// set firstCar	
		switch (gameState)
		{
			case WAIT:
			{
                SetFirstCar(FindFirstLineCar(0));
                ResetCars();
                // The spread is the angle from the first car to the last local symbol, minus 1.25
                // rasters.
                this.startDistAngle = GetAngle(firstCar.transform, GetCarByLocalId(symbolList.Length - 1).transform) - carRaster * 1.25f;
                break;
            }

			case SPIN:
			case SPIN_STOP:
			{
				if (Debug.isDebugBuild) Debug.Log(this.name + " speedUpEngine ...!!!!!!!!!!!!!  speed = " + speed + " gameState = " + gameState );

				foreach( Symbol car in symbolList )
				{
                     car.StartEngine(0,0,0);
                }

				gameState = SPIN;
				break;
			}
		}
		yield return new WaitForSeconds( reelWaitTime  );
        if (Debug.isDebugBuild) Debug.Log(this.name +" startEngines"  );
		
        float factor = 0;
		float timeTillLastCar = -1;
		float timeTillSpeedUp = 0;

        switch (gameState)
		{
            case WAIT:
            {
                SetCarRigidbody(false);
                SetForceFields( false );
                minSpinTimeIsOver = false;
    			speed = 0;
				factor = 360;
    			gameState = SPIN_START;
    			stateTime = 0;
    			distFactor = 0;
                acc = 500;
                targetSpeed = reelManager.minSpeed;

                // jetzt kommt der 1. Car
                timeTillSpeedUp = targetSpeed / acc;
                float wayTillSpeedUp = 0.5f * acc * (timeTillSpeedUp * timeTillSpeedUp);
                // und nun der letzte Car
                timeTillLastCar = timeTillSpeedUp + (startDistAngle - wayTillSpeedUp) / targetSpeed;
                
                testAngle = 0;
                if (Debug.isDebugBuild) Debug.Log(this.name + " startEngine  **********************************************************************");
                if (Debug.isDebugBuild) Debug.Log(this.name + " startEngine  firstCar = " + firstCar.id +"/"+firstCar.localId+ " distAngle " + startDistAngle);
                if (Debug.isDebugBuild) Debug.Log(this.name + " startEngine  timeTillSpeedUp = " + timeTillSpeedUp + " wayTillSpeedUp = " + wayTillSpeedUp);
                if (Debug.isDebugBuild) Debug.Log(this.name + " targetSpeed " + targetSpeed + " maxSpeed " + maxSpeed + " minSpeed " + minSpeed);

                speed = 0;

                    // Alle bekommen den gleichen Motor, jedoch mit ebenfalls ähnlicher Wartezeit
                    int index = 0;
					float waitTime = -1;
	                float timeCounter = 0;
                    float minWaitTime = carRaster / 360;
                    float lastWaitTime = 0;


                    if (Debug.isDebugBuild) Debug.Log(this.name + " startEngines " + " timeTillLastCar = " + timeTillLastCar +
                                                                                  " avTime " + timeTillLastCar / symbolList.Length +
                                                                                  " minWaitTime = " + minWaitTime + " deltaTime " + Time.deltaTime);
					
                    float targetDistance = this.startDistAngle;
                    float lastTargetDistance = targetDistance;
				    float addCarSpace = this.startDistAngle / symbolList.Length;

                    float firstCarAcc = Mathf.Pow(targetSpeed, 2) / (2 * startDistAngle);

                    // Waits and distances scale linearly with localId. With 11 symbols, localId 5
                    // gets indexFactor 0.5, a wait of 1.3 s, a target distance of 250 - 5 × 22.73
                    // = 136.4 and startAcc = 100/0.1 = 1000. The last symbol's time factor is 0,
                    // which the 0.0001 guard replaces to avoid dividing by zero.
                    foreach (Symbol car in symbolList)
                    {
                        float indexFactor = 0;
                        if (timeTillLastCar > -1)
                        {
                            indexFactor = (float)car.localId / (symbolList.Length - 1);

                            waitTime = timeTillLastCar * indexFactor;
                        }

                        float localWaitTime = 0;
                        if (car.localId > 0)
                        {
                            localWaitTime = waitTime - lastWaitTime;
                            if (localWaitTime < minWaitTime)
                            {
                                localWaitTime = waitTime - lastWaitTime;
                            }
                        }
                        lastWaitTime = waitTime;
                        targetDistance = this.startDistAngle - (car.localId) * addCarSpace;

                        float f = targetDistance / this.startDistAngle;

                        float timeFactor = timeTillSpeedUp * (1 - indexFactor);
                        float startAcc = targetSpeed / (timeFactor <= 0 ? 0.0001f : timeFactor);
                        
                        car.StartEngine(waitTime, targetDistance, startAcc);

                        lastTargetDistance = targetDistance;
                        index++;
                    }
                    
                    break;
                }
        }
	}

	public void SetSpinning()
	{
		this.gameState = SPIN;
        foreach( Symbol car in symbolList )
        {
            car.SetSpinning();
		}
	}

    /// <summary>
    /// Switches the symbols to physics with force fields on, and picks as first car the symbol at
    /// least three rasters before the first slot.
    /// </summary>
    public void StopButton()
    {
        if (Debug.isDebugBuild) Debug.Log(this.name + " stopButton ------------------------------------------------");

        SetCarRigidbody(true);
        SetForceFields( true );

        Symbol car = FindFirstLineCar(this.carRaster * 3);
		SetFirstCar( car );

        foreach (Symbol s in symbolList)
        {
            s.StopButton();
        }

        this.gameState = STOP_BUTTON;
    }

    /// <summary>
    /// Only the states listed here recompute speed as the plain average of the symbol speeds. Other
    /// states leave the last value in place.
    /// </summary>
    private void UpdateSpeed()
    {
        switch (gameState)
        {
            case SPIN_START: 
            case SPIN_STOP:
            case STOP_BUTTON:
			{
				speed = 0;
				foreach (Symbol car in symbolList)
				{
					speed += car.speed;
				}
				speed /= symbolList.Length;
				break;
			}
        }

        if (debugTxt) debugTxt.text = name + ": " + (int)targetSpeed + "/" + (int)speed + "/" + gameState + "/" + stopCounter;
    }

	/// <summary>
	/// The previous first id is kept in lastFirstCarID. A null argument throws when its id is read,
	/// and FindFirstLineCar can return null.
	/// </summary>
	public void SetFirstCar( Symbol firstCar )
	{
		this.firstCar = firstCar;
		lastFirstCarID = firstCarID;
		firstCarID = firstCar.id;
        SortCars();
    }

	/// <summary>
	/// Computes localId = (id - firstCarID) modulo symbolCount. With 20 symbols and firstCarID 15,
	/// id 17 becomes 2 and id 3 becomes 20 - 15 + 3 = 8.
	/// </summary>
	private void SortCars()
	{
		foreach( Symbol car in symbolList )
		{
			if( car.id >= firstCarID )
			{
		        car.SetLocalId( car.id - firstCarID);
			}
			else
			{
		        car.SetLocalId( symbolCount - firstCarID + car.id );
			}
		}
	}

    /// <summary>
    /// Returns the symbol with the largest angle not above firstSlotAngle minus the given margin.
    /// Angles must be above 0 to count, and null is returned if none qualifies.
    /// </summary>
    public Symbol FindFirstLineCar(float minDistanceFromFirstSlot)
    {
		Symbol firstLineCar = null;
        float firstLineCarNewAngle = 0;
        foreach (Symbol car in symbolList)
        {
            if (car.newAngle <= firstSlotAngle - minDistanceFromFirstSlot && car.newAngle > firstLineCarNewAngle )
			{
				firstLineCarNewAngle = car.newAngle; 
                firstLineCar = car;
            }
        }

        if (firstLineCar != null)
		{
            return firstLineCar;
		}
		if (Debug.isDebugBuild) Debug.Log( "nullll" );
		return null;
    }

    /// <summary>
    /// Enters SPIN_STOP and gives every symbol a remaining distance so that it stops localId
    /// rasters behind the slot.
    /// </summary>
    public void StopEngines( int speedFactor )
    {
        stopList.Clear();
        
        this.gameState = SPIN_STOP;
		Symbol firstLineCar = FindFirstLineCar( carRaster * speedFactor );
        this.SetFirstCar( firstLineCar );
		
		if (Debug.isDebugBuild) Debug.Log(this.name + " stop ---  firstCarNewAngle " + firstLineCar.newAngle + " firstCarCalcAngle " + firstLineCar.calcAngle + " firstCarSpeed " + firstLineCar.speed );
        if (Debug.isDebugBuild) Debug.Log(this.name + " stop ---  reelSpeed " + speed + " calcSpeed " + calcSpeed);

        float distanceTillFirstSlot = firstSlotAngle - firstLineCar.newAngle;
        if (Debug.isDebugBuild) Debug.Log(this.name + " targetDistance " + distanceTillFirstSlot + " firstCar " + firstLineCar.id );
        foreach( Symbol car in symbolList )
        {
            float targetDistance = firstSlotAngle - car.newAngle;
            // Symbols that are closer than the first car get a full turn added. For example, with
            // the slot at 360 and the first car at 300 (distance 60), a symbol at 350 gets 370;
            // with localId 3, a raster of 20 and angleOffset 5, it ends at 305.
            if (targetDistance < distanceTillFirstSlot) 
			{
				targetDistance += 360;
			}
			targetDistance = targetDistance - carRaster * car.localId - angleOffset;

            car.StopEngine(targetDistance);
        }
        
        if (Debug.isDebugBuild)
            Debug.Log( this.name + " stop ---  newAngle " + firstLineCar.newAngle);
    }

    /// <summary>
    /// Once every symbol has reported, it resets the counter, averages the speed and tells the
    /// manager.
    /// </summary>
    public void CarEngineIsSpinning()
	{
		spinCounter ++;

		if( spinCounter >= symbolCount )
		{
			spinCounter = 0;
			UpdateSpeed();
            if (Debug.isDebugBuild) Debug.Log(name +" spin ... all engines started  stateTime " + stateTime + " symbolCount " + symbolCount );
			reelManager.ReelIsSpining();
            if (speed > minSpeed && Debug.isDebugBuild) Debug.Log(this.name + " WARNING ... speed > minspeed " + speed + " ...!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		}
	}

    /// <summary>
    /// Counts only stops in slots 0 through maxViewSlotNumber.
    /// </summary>
    public void CarEngineIsStoped( Symbol car )
	{
        if (car.slotNumber >= 0 && car.slotNumber <= maxViewSlotNumber)
        {
            stopCounter++;
        }

		if( stopCounter == maxViewSlotNumber )
		{
			SpinStop();
		}
	}

	public void CarEngineIsRestarting( Symbol car )
	{
        if (stopList.Contains(car))
        {
            stopList.Remove(car);
        }
        else if (Debug.isDebugBuild) Debug.Log(this.name + " CarEngineIsRestarting ................................. WARNING.... " + car.name + " not in List ... listCount = " + stopList.Count);
	}

	/// <summary>
	/// Starts a spin only while the speed is below maxSpeed. From WAIT, each reel is delayed by id:
	/// in intro mode 0.1 + 0.2 × id (id 2 gives 0.5), otherwise 2^id/10 (id 2 gives 0.4). While
	/// spinning, the restart has no delay.
	/// </summary>
	public void SpinStart( float randomFactor )
	{
        if (Debug.isDebugBuild) Debug.Log(this.name + "/" + this.GetType() + " spinStart  gameState = " + gameState + " speed " + speed + " maxSpeed " + maxSpeed + " randomFactor " + randomFactor);
        this.stopCounter = 0;
        if ( speed < maxSpeed)
        {
            switch (gameState)
            {
                case WAIT:
                {
					float waitFactor = reelManager.introMode ? id * 0.2f + 0.1f : Mathf.Pow(2f, id) / 10;
					StartCoroutine(StartEngines(waitFactor, randomFactor));
                    break;
                }
                
                case SPIN:
                {
                    StartCoroutine(StartEngines(0, 1));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Aborts while the last local symbol sits in slot 34 or higher. Otherwise it returns to WAIT,
    /// sends "SpinFinished", stops every symbol and turns physics and force fields off.
    /// </summary>
    private void SpinStop()
	{
        foreach (Symbol car in symbolList)
        {
            if (car.localId == symbolCount - 1 && car.slotNumber >= 34)
			{
                return;
			}
		}
		if (Debug.isDebugBuild) Debug.Log(this.name + " spin stop ... all engines stoped");

        speed = 0;
		gameState = WAIT;

        PostMan.SendMessage( "SpinFinished" ); // 4 delayedDisplay

        foreach ( Symbol car in symbolList )
        {
            car.SpinStop();
		}

        SetCarRigidbody(false);
        SetForceFields(false);
		UpdateSpeed();
    }

	/// <summary>
	/// Returns the unsigned angle between the two local position vectors, negated when the
	/// direction toward otherPos points against myPos's forward axis in the xy plane.
	/// </summary>
	float GetAngle(Transform myPos, Transform otherPos)
	{
		float angle = Vector2.Angle(new Vector2(myPos.localPosition.x, myPos.localPosition.y), 
									new Vector2(otherPos.localPosition.x, otherPos.localPosition.y));
		
		Vector3 fwd = myPos.transform.forward;
		Vector3 dir = (otherPos.localPosition - myPos.localPosition).normalized;
		
		Vector2 lFwd = new Vector2(fwd.x, fwd.y);
		Vector2 lDir = new Vector2(dir.x, dir.y);
		
		float dot = Vector2.Dot(lFwd, lDir);
		
		if (dot < 0) {          
			return -angle;          
		}
		return angle;
	}


    /// <summary>
    /// Returns the first symbol with the given localId, or null.
    /// </summary>
    Symbol GetCarByLocalId(int searchLocalId)
    {
		foreach( Symbol car in symbolList )
        {
			if( car.localId == searchLocalId )
            {
				return car;
            }
        }
        if (Debug.isDebugBuild) Debug.Log(this.name + "GetCarByLocalId ... not found... searched localId = " + searchLocalId );
		return null;
    }

    private void SetCarRigidbody(bool on)
    {
        carRigidbody = on;

        foreach (Symbol car in symbolList)
        {
            car.SetRigidbody(on);
        }
    }

    #region PostMan
    /// <summary>
    /// Both init and restart messages run Init. The method always returns false.
    /// </summary>
    public override bool OnMessage( Msg msg )
	{
		switch ( msg.type )
		{
            case "FreezeCars":
                {
                    if (Debug.isDebugBuild) Debug.Log(this.name + "/" + this.GetType() + " OnMessage: " +msg.type );
                    FreezeSymbols();
                    break;
                }

            case "RestartReelManager":
            
			case "InitReelManager":
			{
                if (Debug.isDebugBuild) Debug.Log(this.name + "/" + this.GetType() + " OnMessage: " +msg.type );
                Init();
                break;
			}
		}
		
		return false;
	}
	#endregion
}
