/*
 * Drives a car around a bonus wheel from PostMan messages. Button down and BonusWheelStart call
 * SpinStart, and button up calls SpinStop; these set speed, acc, speedUp, startEngine and
 * dragRandomizer, which Update integrates. Each frame Update rotates the car around carWheelPivot
 * and raycasts to highlight the slice under the selector. When speed falls to zeroSpeed it reports
 * the last slice hit. Start registers with PostMan, so messages arrive only after it has run.
 */
using UnityEngine;


public class WheelCar : MsgReceiver {
	
	private Transform childCar;
	
	private int hitLayer;
	
	public Transform sliceSelector;
	public Transform rayPivot;
	public Transform carWheelPivot;
	public Transform carPivot;
	
	public float maxSpeed = 400;
	private float zeroSpeed = 1;
	
	private const int NOTHING = 0;
	private const int SPIN = 1;
	private const int SPIN_STOP = 2;
	
	public int	gameState;
	
	private SpeedoMeter speedoMeter;

	private bool introMode;

	public float velSpeed;
	public float angleSpeed;
	
	public float maxStartTime;
	public float startTime;

	// Use this for initialization
	void Start () {
	
		// Bit mask selecting only this layer for the raycast.
		hitLayer = 1 << LayerMask.NameToLayer("bonusWheel");
	
		childCar = transform.GetChild(0);
		
		PostMan.Register(this);
		
		dragRandomizer = Random.Range(0.9f, 1.1f);

		// minSpeed is half of maxSpeed: 400 gives 200.
		minSpeed = maxSpeed * 0.5f;
		
		speedoMeter = FindObjectOfType<SpeedoMeter>();
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if(gameState != NOTHING) {
			if(speedUp || startEngine) {
				if(speed < maxSpeed) {
					// acc itself grows 100–200 per second, so speed climbs ever faster while below
					// maxSpeed.
					acc += Random.Range(100f, 200f) * Time.deltaTime;
					speed += acc * Time.deltaTime;
				}
				
				dragFactor = 0.9f;
				
				if(startEngine) {
					
					startTime += Time.deltaTime;
					// The start phase ends only when both the time limit has passed and speed
					// exceeds minSpeed.
					if(startTime > maxStartTime && speed > minSpeed) {
						startEngine = false;
						acc = 0;
					}
				}
			}
			else  {
				// Speed is multiplied by dragFactor once per second of frames. At speed 200 of 400
				// with randomizer 1 the factor is 0.5, halving speed each second, and slower cars
				// decay harder down to 0.1.
				dragFactor = Mathf.Clamp(speed/ maxSpeed * dragRandomizer, 0.1f, 0.8f);
				
				// Changing to SPIN_STOP makes WheelStoping go out only once.
				if (speed < minSpeed && gameState == SPIN && !startEngine) {
					PostMan.SendMessage("WheelStoping");
					
					gameState = SPIN_STOP;

				}

				speed *= Mathf.Pow(dragFactor, Time.deltaTime);
			}
			
			// Speed never drops below zeroSpeed, so a stop shows up as speed equal to zeroSpeed.
			speed = Mathf.Clamp(speed, zeroSpeed, maxSpeed);
				
			if(speed > zeroSpeed) {
				transform.RotateAround(carWheelPivot.position, Vector3.up, -speed * Time.deltaTime);
				
				rayPivot.LookAt(sliceSelector.position);	
				
				// Pulls the body toward the parent when the selector drifts more than 2 units
				// away.
				Vector3 dist = transform.parent.position - sliceSelector.position;
				if(dist.magnitude > 2) {
					rigidbody.AddForce(dist.normalized * 1f, ForceMode.Acceleration);
				}
			}
			
			speedoMeter.SetSpeed(speed, maxSpeed);
			velSpeed = rigidbody.velocity.magnitude;
			angleSpeed = rigidbody.angularVelocity.magnitude;
			
			if(speed > zeroSpeed) {
				ShootRay();
			}
			else {
				// A stop is reported only if some ray already hit a slice; otherwise the state
				// stays active and this is checked again next frame.
				if(slice) {

					if(Debug.isDebugBuild) {
						Debug.Log(name + " wheelSpinStop  slice/number = " + slice.name + " / " + slice.GetNumberValue());
					}
					
					rigidbody.velocity = Vector3.zero;
					rigidbody.angularVelocity = Vector3.zero;
					
					gameState = NOTHING;
					
					if(!introMode) {
						PostMan.SendMessage("WheelSpinStop", slice.GetNumberValue());
						slice.ShowWin();
						
					} else {
						introMode = false;
						PostMan.SendMessage("BonusWheelReady");
					}

				}
				else {
					
					if(Debug.isDebugBuild) {
						Debug.Log(name + " wheelSpinStop  slice NULL .........................!!!!!!!!!!!!!!!!!!!!!!!");
					}
					
				}
				
			}
		}
	}

	private GameObject numberPlate;
	private WheelSlice slice;
	
	public Vector3 dir;
	public float dragFactor = 0;
	public float dragRandomizer;
	
	/// <summary>
	/// Casts 50 units from the selector away from carPivot. The last two characters of the hit name
	/// pick the plate and slice: a name ending "07" selects numberPlate07 and wheelSlice07.
	/// </summary>
	private void ShootRay() {
		
		dir = sliceSelector.position - carPivot.position;
		
		RaycastHit hit;
		if(Physics.Raycast(sliceSelector.position, dir.normalized, out hit, 50f, hitLayer)){
			
			numberPlate = ShowPlate("numberPlate" + hit.transform.name.Substring(hit.transform.name.Length - 2), numberPlate);
			slice = ShowSlice("wheelSlice" + hit.transform.name.Substring(hit.transform.name.Length - 2), slice);
		}
	}

	/// <summary>
	/// The first call shows the found slice; when the name changes, the old one is hidden before
	/// the new one is shown.
	/// </summary>
	private WheelSlice ShowSlice(string objName, WheelSlice plate) {
		if(plate == null) {
			plate = GameObject.Find(objName).GetComponent<WheelSlice>();	
			plate.Show();
		}
		if(!objName.Equals(plate.name)) {
			plate.Hide();
				
			plate = GameObject.Find(objName).GetComponent<WheelSlice>();
			plate.Show();
		
		}

		return plate;
	}

	/// <summary>
	/// The previous plate is hidden only when it differs; the named plate is looked up again and
	/// shown on every call.
	/// </summary>
	private GameObject ShowPlate(string objName, GameObject plate) {
		if(plate && !plate.name.Equals(objName)) {
			plate.renderer.enabled = false;
		}
		plate = GameObject.Find(objName);
		plate.renderer.enabled = true;
		
		return plate;
	}
	
	public float speed;
	public bool speedUp;
	
	public float acc;
	public bool startEngine;
	
	/// <summary>
	/// Only from rest does this start the engine, with an integer acc from 50 to 199, and send the
	/// start message. A boost then applies when starting or above minSpeed. Intro mode replaces all
	/// of that with a random coasting speed of 0.75–1.25 × maxSpeed, which Update then clamps.
	/// </summary>
	private void	SpinStart() {
		
		if(Debug.isDebugBuild) {
			Debug.Log(name + " spinstart");
		}
		if(speed <= zeroSpeed) {
			acc = Random.Range(50, 200);
			
			startTime = 0;
			maxStartTime = Random.Range(1.5f, 2f);
			startEngine = true;
		
			if(introMode) {
				PostMan.SendMessage("WheelIntroStart");
			} else {
				PostMan.SendMessage("WheelSpinStart");
			}
			
			gameState = SPIN;
		}
		
		if(startEngine || speed > minSpeed) {

			speedUp = true;
			
			Vector3 targetVector = childCar.transform.forward;
			rigidbody.AddForce(targetVector * 50, ForceMode.Acceleration);
			rigidbody.AddTorque(Vector3.up * -25, ForceMode.Force);
			
			PostMan.SendMessage("WheelSpeedUp");
			
		}
		
		if(introMode) {
			speed = Random.Range(maxSpeed * 0.75f, maxSpeed * 1.25f);
			speedUp = false;
			startEngine = false;
		}
		
	}
	
	/// <summary>
	/// acc survives while startEngine is set so the start phase finishes. A randomizer of 1.25–5
	/// raises dragFactor toward its 0.8 cap, so speed decays more slowly.
	/// </summary>
	private void	SpinStop() {
		
		if(!startEngine) {
			acc = 0;
		}
		
		speedUp = false;
		
		dragRandomizer = Random.Range(1.25f, 5); 

		PostMan.SendMessage("WheelSpeedDown");
		
		
	}
	
	private float minSpeed;
	
	/// <summary>
	/// Returns false for every message type. BonusWheelStart sets the speedometer marker and intro
	/// mode before spinning.
	/// </summary>
	public override bool OnMessage(Msg msg) {
		switch(msg.type) {
		case "StartButtonDown":
			if(Debug.isDebugBuild) {
				Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
			}
			SpinStart();
			break;
			
		case "StartButtonUp":
			if(Debug.isDebugBuild) {
				Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
			}
			SpinStop();
			break;
			
		case "BonusWheelStart":
			if(Debug.isDebugBuild) {
				Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
			}
			
			speedoMeter.SetMinSpeedMarker(minSpeed, maxSpeed);
			
			introMode = true;
			
			SpinStart();
			
			break;
		}
		
		return false;
	}
}
