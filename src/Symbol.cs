/*
 * Moves one car around its reel's center, driven by a state machine in Update that switches on
 * gameState. StartEngine (from WAIT) saves the current pose and enters SPIN_START, which waits,
 * accelerates and tells the reel once the target speed is reached. SPIN then follows the reel's
 * per-frame step, and StopEngine enters SPIN_STOP, which decelerates until maxSpinAngle and
 * reports back through CarEngineIsStoped. StopButton hands motion to the Rigidbody2D and
 * HingeJoint2D motor instead. SetParentReel must run before anything that reads parentReel, and
 * Update needs nextCar and prevCar set once gameState leaves NOTHING.
 */
using UnityEngine;

public class Symbol : MonoBehaviour
{

	private Color tColor = Color.green;

	/// <summary>
	/// Values of gameState; only NOTHING and WAIT make Update skip recomputing newAngle.
	/// </summary>
	public const int NOTHING = 0;
	public const int WAIT = 1;
	public const int SPIN_START = 2;
	public const int SPIN = 3;
	public const int SPIN_STOP = 4;
	public const int STOP_BUTTON = 5;

	public int id;
	public int localId;

	public string type;
	
	public int reelID;
	
	public int gameState;
	
	/// <summary>
	/// Reel-relative angle in degrees, read from the z rotation through the reel; slotNumber and
	/// the STOP_BUTTON border checks depend on it.
	/// </summary>
	public float newAngle;
	public int slotNumber;

	public Transform center;
	private HingeJoint2D hJ;

	public float speed;
	public float highestPush;
	public float pushDistance;

	private float minDistance = 0.5f;

	public float cubeSize;

	public float spinStartTime;

	public bool isActive;
	public float winkel;

	public Vector2 pos;
	private Color defaultColor;

	private float stopDrag = 0.25f;
	private float stopAngularDrag = 0.25f;
	public float stopNewAngle;
	public int stopLocalId;

	public bool first;
	
	public int nextCarID;
	public int prevCarID;
	
	/// <summary>
	/// Degrees rotated since the pose last saved in lastPos and lastEuler; RotateCar applies it as
	/// one total, not per frame.
	/// </summary>
	public float calcAngle;
	public float maxSpinAngle;
	
	public float dot;

	public int collisionCounter;

	private float stopSpeed;
	
	private bool stopButton;

	private float maxStopTime;

	private float maxAcc = 1000f;
	
	/// <summary>
	/// Pose snapshot taken by StartEngine and StopEngine that RotateCar rotates from.
	/// </summary>
	private Vector3 lastPos;
	private Vector3 lastEuler;
	
	public bool 	hitNextCar;
	public bool 	hitPrevCar;
	public float distNextCar;
	public float distPrevCar;
	private bool speedUp;
	public Reel parentReel;
	
	public float stateTime;
	private TextMesh idText;
	private TextMesh localIdText;
	private TextMesh gameStateText;
	private TextMesh speedText;
		
	private Symbol nextCar;
	private Symbol prevCar;
	public int nextCarId;
	public int prevCarId;
	
	public Vector2 vel;
	
	public float diff;
	public float targetAngle;
	
	public float motorSpeed;
	public float motorFactor;
	
	private bool isSpinning;
	private bool isKinematic;
	
	public float sbAcc;
	public float acc;
	
	
	private RenderSymbol[] renderSymbolList;
	
	
	public float rbSpeedFactor;
	
	// Use this for initialization
	void Start () {

	}
	
	/// <summary>
	/// Places the hinge anchor reelRadius away along local x and hides the car's own renderer after
	/// reading its width. Each reel's outer collider grows by 0.15 per reel id, and the inner
	/// trigger keeps its ratio: outer 1 and inner 0.8 on reel 2 become 1.3 and 1.04. Per-reel
	/// layers keep each reel's colliders apart.
	/// </summary>
	public void 		SetParentReel(Reel parentReel) 		{
		this.parentReel = parentReel;
		reelID = parentReel.id;
		hJ = GetComponent<HingeJoint2D>();
		hJ.anchor = new Vector2(-parentReel.reelRadius, 0.0f);

		cubeSize = renderer.bounds.size.x;
		renderer.enabled = false;
		
		float innerScale = transform.GetChild(0).GetComponent<CircleCollider2D>().radius / GetComponent<CircleCollider2D>().radius;
		GetComponent<CircleCollider2D>().radius += 0.15f * reelID;
		transform.GetChild(0).GetComponent<CircleCollider2D>().radius = GetComponent<CircleCollider2D>().radius * innerScale;
		gameObject.layer = LayerMask.NameToLayer("car"+reelID);
		transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("forceTrigger"+reelID);
	}
	
	public void		SetSymbolType(string type)			{

		this.type = type;
	}
	
	public string GetSymbolType() 		{

		return this.type;
	}
	
	/// <summary>
	/// Reads newAngle from the current pose, then derives slotNumber from it, so the two stay in
	/// step.
	/// </summary>
	public void		SetNewAngle()								{

		newAngle = parentReel.GetNewAngle(transform.eulerAngles.z);
		
		SetSlotNumber();
	}
	
	/// <summary>
	/// With more than one child the labels are searched among this object's children, otherwise
	/// among the single child's children; with no children all label fields stay null.
	/// </summary>
	private void SetTextMesh()			{
		if(transform.childCount == 0) {
			return;
		}
		
		Transform parent = (transform.childCount > 1) ?  transform : transform.GetChild(0);
		foreach(Transform child in parent) {
			
			if(child.name.Equals("idText")) {
				idText = child.GetComponent<TextMesh>();
			}
			
			if(child.name.Equals("localIdText")) {
				localIdText = child.GetComponent<TextMesh>();
			}
			
			if(child.name.Equals("gameStateText")) {
				gameStateText = child.GetComponent<TextMesh>();
			}
			
			if(child.name.Equals("speedText")) {
				speedText = child.GetComponent<TextMesh>();
			}
		}
	}
	
	/// <summary>
	/// The label lookup happens here lazily, so SetLocalId only shows text after SetId has run
	/// once.
	/// </summary>
	public void		SetId(int id)							{
		this.id = id;

		if(!idText) {
			SetTextMesh();
		}
		
		if(idText) {
			idText.text = ""+id ;
		}
	}
	
	public void		SetLocalId(int localId) {
		this.localId = localId;

		if(localIdText) {
			localIdText.text = ""+localId;
		}
	}
	
	public void		SetNextCar(Symbol nextCar) {
		this.nextCar = nextCar;
		nextCarId = nextCar.id;
	}
	
	public void 	SetPrevCar(Symbol prevCar) {
		this.prevCar = prevCar;
		prevCarId = prevCar.id;
	}
	
	
	// Update is called once per frame
	void Update () {
		if(gameStateText) {
			gameStateText.text = "" + gameState;
		}
		
		// Signed angular gaps to the neighbours; this dereferences nextCar and prevCar.
		if(gameState != NOTHING) {
			distNextCar = GetAngle(transform, nextCar.transform);
			distPrevCar = GetAngle(prevCar.transform, transform);
			
			if(speedText) {
				speedText.text = ""+(int)speed;
			}
		}

		switch(gameState) {
		case SPIN_START:
			stateTime += Time.deltaTime;
			// Nothing moves until spinStartTime seconds have passed in this state.
			if(stateTime >= spinStartTime) {
				if(!isSpinning) {
					// The isSpinning flag makes the reel hear about reaching speed only once per
					// spin.
					if(speed >= parentReel.targetSpeed) {
						parentReel.CarEngineIsSpinning();
						isSpinning = true;
						speed = parentReel.targetSpeed;
					}
					else 
					{
						// While still at the start point, speed is computed from elapsed time: acc
						// 200 and 0.1 s past the delay give 20.
						if(calcAngle == 0) {
							speed = acc * (stateTime-spinStartTime);
							
							if(speed >= parentReel.targetSpeed) {
								speed = parentReel.targetSpeed;
							}

						}
						else {

							speed = Mathf.Min(speed + acc * Time.deltaTime, parentReel.targetSpeed);

						}

					}

				}
				
				// The angle keeps accumulating after the target speed is reached.
				calcAngle += speed * Time.deltaTime;
				RotateCar(calcAngle);
			}			
			
			break;
			
		case SPIN:
			
			// calcSpeed is added without deltaTime, so the reel supplies a per-frame angle step.
			speed = parentReel.speed;
			
			calcAngle += parentReel.calcSpeed;
			
			RotateCar(calcAngle);
			
			break;
		
		case SPIN_STOP:

			// Only cars with localId up to 5 decelerate; the rest keep their speed until the clamp
			// below. Speed is reduced only when it covers the whole step.
			if(localId <= 5) {
				calcAngle += speed * Time.deltaTime;
				
				float speedChange = acc * Time.deltaTime;
				if(speed >= speedChange) {
					speed -= speedChange;
				} 

				if(speed < 0) {
					speed = 0;
				}

			}
			else {
				calcAngle += speed * Time.deltaTime;
			}
			
			CheckForFirstCar();

			
			// Clamping lands exactly on maxSpinAngle; RotateCar runs before SetNewAngle so the
			// reel is told the final angle.
			if(calcAngle >= maxSpinAngle) {

				calcAngle = maxSpinAngle;
				gameState = WAIT;
				speed = 0;
			}
			
			RotateCar(calcAngle);
			
			if(gameState == WAIT) {
				SetNewAngle();
				parentReel.CarEngineIsStoped(this);
			}
			
			break;
					
		// Here physics moves the car; speed mirrors the body's angular velocity, capped at the
		// reel's maxSpeed on both.
		case STOP_BUTTON:
			speed = rigidbody2D.angularVelocity;
			vel = rigidbody2D.velocity;
			if(speed > parentReel.maxSpeed) {

				speed = rigidbody2D.angularVelocity = parentReel.maxSpeed;

			}
			
			CheckForFirstCar();
			// Only the last car, inside the border window, is steered by the hinge motor. The
			// isKinematic field marks that the motor is engaged, separate from the body's flag.
			if((localId == parentReel.symbolCount - 1) && (newAngle > parentReel.leftBorder && newAngle < parentReel.rightBorder)) {
				
				
				if(!isKinematic) {
					
					if(Debug.isDebugBuild) {
						Debug.Log(reelID + "/" + name + " speed = " + speed + " angVel " + rigidbody2D.angularVelocity);
					}
					
					// Releases the next car's motor when this car takes over.
					nextCar.isKinematic = false;
					nextCar.GetComponent<HingeJoint2D>().useMotor = false;
					
					isKinematic = true;
					targetAngle = parentReel.firstSlotAngle - parentReel.angleOffset - localId * parentReel.carRaster;
					motorSpeed = 50;
					GetComponent<HingeJoint2D>().useMotor = true;

				}

				// At or past targetAngle the car is frozen in place. Below it the motor speed is
				// -50 times the remaining ratio clamped to 0.5–1: target 200 with newAngle 150
				// gives -25, newAngle 50 gives -37.5.
				if(newAngle >= targetAngle) {
					GetComponent<HingeJoint2D>().useMotor = false;
					rigidbody2D.isKinematic = true;
					
				} else {
					motorFactor = 1f - (newAngle / targetAngle);

					JointMotor2D motor = GetComponent<HingeJoint2D>().motor;
					motor.motorSpeed = -motorSpeed * Mathf.Clamp(1f - (newAngle / targetAngle), 0.5f, 1f);
					
					GetComponent<HingeJoint2D>().motor = motor;
				}

			} else {
				// Outside the window any motor hold from an earlier frame is undone.
				if(isKinematic) {

					isKinematic = false;
					GetComponent<HingeJoint2D>().useMotor = false;
				}
				if(rigidbody2D.isKinematic) {
					rigidbody2D.isKinematic = false;
				}

				// Between 310 and 350 degrees the forward gap to the next car wraps past 360: next
				// at 10 and this at 340 give 30. A gap over 1.5 rasters pushes the car along its
				// up axis with a force growing 10 per second.
				if(newAngle < 350f && newAngle > 310f ) {
					
					diff = nextCar.newAngle < newAngle ? (nextCar.newAngle + 360f) - newAngle : nextCar.newAngle - newAngle;
					
					if(Mathf.Abs(diff) > (parentReel.carRaster * 1.5f)) {
						sbAcc += 10f * Time.deltaTime;
						rigidbody2D.AddForce((Vector2)transform.up * sbAcc);
						rigidbody2D.angularDrag = 0.5f;
						rigidbody2D.drag = 0.5f;
					} else {
						sbAcc = 0;
					}
				}

			}
		
			break;	
		}
		
		if(gameState != NOTHING && gameState != WAIT) {
			SetNewAngle();
		}
	}
	
	/// <summary>
	/// Only the reel's current first car checks this; once its angle is above 0 but below one
	/// raster short of firstSlotAngle, the reel picks a replacement if it finds one.
	/// </summary>
	private void	CheckForFirstCar() {
		if(id == parentReel.firstCar.id) {
			if((newAngle > 0) && (newAngle < parentReel.firstSlotAngle - parentReel.carRaster)) {
				Symbol tempCar = parentReel.FindFirstLineCar(0);
				if(tempCar) {
					parentReel.SetFirstCar(tempCar);
				}
			}
		}		
	}
	
	/// <summary>
	/// Rotates from the saved pose by the field calcAngle, not the parameter; every caller passes
	/// calcAngle, so they agree.
	/// </summary>
	private void 	RotateCar(float angle) {
		
		transform.localPosition = lastPos;
		transform.eulerAngles = lastEuler;

		transform.RotateAround(parentReel.transform.position, Vector3.forward, calcAngle);
	}
	
	/// <summary>
	/// Only WAIT starts a fresh spin with a new pose snapshot and zeroed counters. SPIN_STOP drops
	/// back to SPIN without resetting, and the other states ignore the call.
	/// </summary>
	public void		StartEngine(float waitTime, float targetDistance, float startAcc) {

		switch (gameState) {
		default:
			break;

		case WAIT:
			spinStartTime = waitTime;
			maxSpinAngle = targetDistance;
			acc = startAcc;
			
			lastPos = transform.localPosition;
			lastEuler = transform.eulerAngles;

			hitNextCar = false;
			hitPrevCar = false;
			
			calcAngle = 0;
			stateTime = 0;
			speed = 0;

			stateTime = 0;
			gameState = SPIN_START;
			
			isSpinning = false;
			break;

		case STOP_BUTTON:
			break;
			
		case SPIN:
			
			break;
			
		case SPIN_START:
			
			break;
			
		case SPIN_STOP:
			gameState = SPIN;
			
			break;
		
		}
	}	

	public void		SetSpinning() {
		gameState = SPIN;
	}
	
	/// <summary>
	/// Forces WAIT without telling the reel or updating newAngle.
	/// </summary>
	public void 	SpinStop() {
		gameState = WAIT;
		speed = 0;
	}
	
	/// <summary>
	/// The car with localId 0 loses 95% of its current physics velocity; every car then enters
	/// STOP_BUTTON with scripted acceleration off and drag 0.5.
	/// </summary>
	public void 	StopButton() {

		stopButton = true;
		
		if(localId == 0) {
			rigidbody2D.velocity *= 0.05f;
			rigidbody2D.angularVelocity *= 0.05f;
		}
		
		sbAcc = 2.0f;
		
		gameState = STOP_BUTTON;
		acc = 0f;
		rigidbody2D.drag = 0.5f;
		rigidbody2D.angularDrag = 0.5f;		
	}
	
	/// <summary>
	/// Drag runs from twice the base at slot 0 to the base at slot 36: slot 18 gives 0.375.
	/// </summary>
	private void SetStopDrag() {
		
		float factor = 1f-slotNumber/36f;
		
		rigidbody2D.drag = stopDrag * factor + stopDrag;
		
		rigidbody2D.angularDrag = stopAngularDrag * factor + stopAngularDrag;
	}
	
	/// <summary>
	/// Deceleration is v²/(2d), so a uniform slowdown ends at targetDistance: speed 300 over 90
	/// degrees gives acc 500, stopping in 0.6 s after 90 degrees. Other cars divide by up to 10%
	/// more distance, so they decelerate slightly less.
	/// </summary>
	public void StopEngine(float targetDistance) {
		maxSpinAngle = targetDistance;
		speed = parentReel.speed;
		
		if(localId == 0) {
			acc = (speed * speed) / (targetDistance * 1.0f) * 0.5f;
		}
		else {
			acc = (speed * speed) / (targetDistance * UnityEngine.Random.Range(1f, 1.1f)) * 0.5f;
		}
		
		if(parentReel.id == 1 && localId == 5 && Debug.isDebugBuild) {
			Debug.Log(name + " spinstop ... speed = " + speed + " targetDistance = " + targetDistance + " acc = " + acc + " --------------------------------------------xxxxxxxx");
		}
		
		stopNewAngle = newAngle;
		stopLocalId = localId;
		stopSpeed = speed;
		
		lastPos = transform.localPosition;
		lastEuler = transform.eulerAngles;
		
		// Resetting with a new snapshot makes maxSpinAngle count from the current pose.
		calcAngle = 0f;
		
		stateTime = 0;
		gameState = SPIN_STOP;
		

	}
		
	/// <summary>
	/// Adds a RenderSymbol to the "Chassis" object, or to parentObj when none is found, and to each
	/// of its direct children. Index 0 is that object and 1..n its children, and all defaults are
	/// read from index 0's material.
	/// </summary>
	public void SetRenderSymbol(Transform parentObj) {
		Transform childObj = parentReel.FindTransformWithName(parentObj, "Chassis");
		if(!childObj) {
			childObj = parentObj;
		}
		
		if(!childObj) {
			if(Debug.isDebugBuild) {
				Debug.Log(name + " setRenderSymbol ... no rendersymbol !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
			}
			return;
		}
		
		childObj.gameObject.AddComponent("RenderSymbol");

		renderSymbolList = new RenderSymbol[childObj.childCount+1];

		renderSymbolList[0] = childObj.GetComponent<RenderSymbol>();
		
		for(int i = 1; i < renderSymbolList.Length; i++) {

			Transform child = childObj.GetChild(i-1);
			
			child.gameObject.AddComponent("RenderSymbol");
			renderSymbolList[i] = child.GetComponent<RenderSymbol>();
		}
		
		for(int i = 0; i < renderSymbolList.Length; i++) {
			renderSymbolList[i].id = i;
			
			renderSymbolList[i].defaultColor = childObj.renderer.material.GetColor("_Color");
			renderSymbolList[i].defaultSpecular = childObj.renderer.material.GetFloat("_Shininess");
			renderSymbolList[i].defaultGlossiness = childObj.renderer.material.GetFloat("_Glossiness");
			renderSymbolList[i].defaultAlpha = childObj.renderer.material.GetFloat("_Alpha");
		}
	}
	
	/// <summary>
	/// Valid only after SetRenderSymbol has filled the list.
	/// </summary>
	public Transform GetRenderSymbolParentObj() {
		
		return renderSymbolList[0].transform;
	}
	
	public void EnableRenderSymbol(bool on) {
		foreach(RenderSymbol rs in renderSymbolList) {
			rs.renderer.enabled = on;
		}
	}
	
	public void SetActive(bool active) {
		isActive = active;
	}

	/// <summary>
	/// Freezing greys and shrinks the car to 85%; passing white through SetColor restores the
	/// defaults.
	/// </summary>
	public void SetFreeze(bool freeze){
		SetColor(freeze ? new Color(0.45f, 0.45f, 0.45f, 1f) : Color.white);
		
		float scale = freeze ? 0.85f : 1f;
		
		transform.localScale = new Vector3(scale, scale, scale);
	}
	
	/// <summary>
	/// Acts on the 3D collider and rigidbody of the render holder's parent; enabling makes that
	/// body non-kinematic.
	/// </summary>
	private void Enable3dPhy(bool on) {
		
		GetRenderSymbolParentObj().transform.parent.collider.enabled = on;
		GetRenderSymbolParentObj().transform.parent.rigidbody.isKinematic = !on;

	}
	
	/// <summary>
	/// Knocks the 3D body with an impulse of 3 along -z at the holder's x,y and the car's z.
	/// </summary>
	public void ShowWin(bool isWild) {
		
		Enable3dPhy(true);
		
		GetRenderSymbolParentObj().transform.parent.rigidbody.AddForceAtPosition(Vector3.forward * -3f, new Vector3(GetRenderSymbolParentObj().transform.position.x, GetRenderSymbolParentObj().transform.position.y, transform.position.z), ForceMode.Impulse);

	}

	/// <summary>
	/// Any colour but white scales gloss by its brightness against the default colour, times 0.25:
	/// grey 0.45 against white gives 0.45, so a gloss of 1 becomes 0.1125.
	/// </summary>
	public void SetColor(Color col){
		foreach(RenderSymbol rs in renderSymbolList) {
			if(col.Equals(Color.white)) {
				rs.renderer.material.color = rs.defaultColor;
				rs.renderer.material.SetFloat("_Glossiness", rs.defaultGlossiness);
			} else {
				rs.renderer.material.color = col;
				
				float factor = (col.r + col.g + col.b) / (rs.defaultColor.r + rs.defaultColor.g + rs.defaultColor.b);
				
				float newGloss = rs.defaultGlossiness * factor * 0.25f;
				
				rs.renderer.material.SetFloat("_Glossiness", newGloss);
			}
		}
	}
	
	/// <summary>
	/// Cars beyond the visible slots are rebuilt from zeroPos: set to the base angle, turned by
	/// localId rasters, then moved reelRadius along their own right axis.
	/// </summary>
	public void Reset() {

		if(localId > parentReel.maxViewSlotNumber-1)  {
			transform.position = parentReel.zeroPos;
			transform.eulerAngles = new Vector3(0,0, parentReel.newAngleOffset - parentReel.angleOffset);
			transform.RotateAround(transform.position, Vector3.forward, localId * - parentReel.carRaster);
			transform.Translate(Vector3.right * parentReel.reelRadius);
		}
		
		gameState = WAIT;
		
		SetFreeze(false);
		
		Enable3dPhy(false);
		
		// The 3D body is moved back under its parent after its physics is switched off.
		GetRenderSymbolParentObj().transform.parent.transform.localPosition = new Vector3(0,0,0);
		GetRenderSymbolParentObj().transform.parent.transform.localEulerAngles = new Vector3(0,0,0);
	}
	
	/// <summary>
	/// Turning physics on seeds the body from the scripted speed. anchor.x / 57.2958 converts deg/s
	/// to linear speed at the anchor radius: radius 5 and speed 100 give magnitude about 8.73.
	/// </summary>
	public void SetRigidbody(bool on) {
		rigidbody2D.isKinematic = !on;
		GetComponent<HingeJoint2D>().enabled = on;
		collider2D.enabled = on;
		transform.GetChild(0).collider2D.enabled = on;

		if(on) {
			rbSpeedFactor = GetComponent<HingeJoint2D>().anchor.x / 57.2958f;
			rigidbody2D.velocity = rotateVector2D(-Vector2.up, transform.eulerAngles.z).normalized * (speed * rbSpeedFactor);
			rigidbody2D.angularVelocity = speed;
		}
	}
	
	/// <summary>
	/// Unsigned angle between the two local positions, taken negative when the other car lies
	/// behind this one's forward direction in xy.
	/// </summary>
	private float GetAngle(Transform myPos, Transform otherPos) {
		float angle = Vector2.Angle(new Vector2(myPos.localPosition.x, myPos.localPosition.y), 
         new Vector2(otherPos.localPosition.x, otherPos.localPosition.y));
		
		Vector3 myForward = myPos.transform.forward;
		Vector3 toOther = (otherPos.localPosition - myPos.localPosition).normalized;
		
		Vector2 vec1 = new Vector2(myForward.x, myForward.y);
		Vector2 vec2 = new Vector2(toOther.x, toOther.y);
		
		dot = Vector2.Dot(vec1, vec2);
		return (dot < 0 ? -angle : angle);
	}
	
	/// <summary>
	/// Counterclockwise rotation by degrees: (0,-1) turned 90 becomes (1,0).
	/// </summary>
	private Vector2 rotateVector2D(Vector2 vec, float angle) {
		float a = angle * Mathf.Deg2Rad;
		
		float cs = Mathf.Cos(a);
		float sn = Mathf.Sin(a);
		
		float px = (vec.x * cs) - (vec.y * sn);
		float py = (vec.x * sn) + (vec.y * cs);
	
		vec.x = px;
		vec.y = py;
		
		return vec;
	}
	
	/// <summary>
	/// Slots counted back from 360 in rasters, rounded up: carRaster 20 gives slot 3 at newAngle
	/// 300 or 301, and 4 at 299.
	/// </summary>
	private void 	SetSlotNumber() {
		slotNumber = (int)Mathf.Ceil((360f - newAngle) / parentReel.carRaster);
	}
}
