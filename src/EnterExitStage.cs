/*
 * Runs a timed enter, hold and exit cycle for one object. Show snaps position, rotation, scale and
 * color to the start values and begins ENTER, or waits first if an offset is set. Update advances
 * stateTime each frame and blends toward the end values. ShowAndWait then holds the end values for
 * maxShowTime before Hide starts EXIT, which blends back toward the start values and ends in Kill.
 * Awake captures start and end values from the live transform and renderer, and the Set methods
 * can overwrite them. An optional owner gets SendMessage callbacks on arriving and at Kill.
 */
using UnityEngine;
public class EnterExitStage : MonoBehaviour {

	/// <summary>
	/// State codes kept in gameState. In NOTHING and HIDE, Update does not advance stateTime, so
	/// the object stays idle until Show is called.
	/// </summary>
	private const int NOTHING				= 0x0000;
	private const int ENTER					= 0x0001;
	private const int SHOW_AND_WAIT			= 0x0002;
	private const int EXIT					= 0x0003;
	private const int HIDE					= 0x0004;
	private const int WAIT_BEFORE_START		= 0x0005;
	
	/// <summary>
	/// Holds either the SpriteRenderer or, failing that, the object's generic renderer. isSprite
	/// decides whether colors go to SpriteRenderer.color or to material.color.
	/// </summary>
	private Renderer thisRenderer;
	private bool isSprite;
	
	public bool initSelf;
	
	/*
	 * total time in this state
	 */
	public float stateTime;
	
	/*
	 * the current game state
	 */
	public int gameState;
	
	/// <summary>
	/// Blend weight passed to BlendProperties: 0 gives the start values and 1 gives the end values.
	/// </summary>
	private float factor;
	
	private int id;
	/// <summary>
	/// Seconds spent in WAIT_BEFORE_START before ENTER begins. A value of zero or less makes Show
	/// go straight to ENTER.
	/// </summary>
	public float maxWaitOffsetTime;
	
	/*
	 * enter state related 
	 */
	public Vector3 startPos;
	public Quaternion startRot;
	/// <summary>
	/// When true, every direct child's renderer (not deeper descendants) also gets the color and is
	/// enabled or disabled along with this object.
	/// </summary>
	public bool applyColorToChildren;
	
	
	public bool moveIn;
	public bool rotateIn;
	public bool scaleIn;
	public bool slowIn = true;
	
	
	public float maxEnterTime = 1.0f;
	
	public bool useCurrentPosAsStartPos = true;
	public bool useCurrentRotAsStartRot = true;
	public Vector3 startScl = new Vector3(1.0f,1.0f,1.0f);
	public bool useCurrentSclAsStartScl = true;
	public Color startColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public bool useCurrentColAsStartCol = true;
	public bool blendIn = true;
	
	
	/*
	 * show & wait state related 
	 */
	public float maxShowTime = 5.0f;
	public Vector3 endPos;
	public Quaternion endRot;
	
	public bool useCurrentPosAsEndPos = true;
	public bool useCurrentRotAsEndRot = true;
	public Vector3 endScl = new Vector3(1.0f, 1.0f, 1.0f);
	public bool useCurrentSclAsEndScl = true;
	public Color endColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public bool useCurrentColAsEndCol = true;
	public bool blendOut = true;
	
	
	/*
	 * exit state related 
	 */
	public float maxExitTime = 1.0f;
	public bool moveOut;
	public bool rotateOut;
	public bool scaleOut;
	public bool slowOut = true;
	/// <summary>
	/// Kill destroys the whole GameObject when this is true; otherwise it only disables the
	/// renderers.
	/// </summary>
	public bool destroyOnKill;
	
	/*
	 * object to notify
	 */
	private GameObject owner;
	
	/// <summary>
	/// With initSelf, the timings reset to 1s, 5s and 1s. The end pose then equals the start pose,
	/// so only alpha changes, from 1 at the start to 0 at the end. Without initSelf, each
	/// useCurrent flag replaces the serialized value with the live one, and unset flags keep what
	/// the inspector holds.
	/// </summary>
	private void Awake() {
		// GetComponent yields null when no SpriteRenderer exists, so the fallback to the generic
		// renderer covers meshes.
		thisRenderer = GetComponent<SpriteRenderer>();
		if ( thisRenderer ) {
			isSprite = true;
		}
		else {
			thisRenderer = gameObject.renderer;
		}
		
		if ( initSelf ) {
			maxEnterTime  = 1.0f;
			maxShowTime  = 5.0f;
			maxExitTime  = 1.0f;		
			
			startPos = transform.position;
			startRot = transform.rotation;
			startScl = transform.localScale;
			// Uses the sprite color, else the material color, else opaque white when there is no
			// renderer at all.
			startColor = (thisRenderer) ? (isSprite) ? GetComponent<SpriteRenderer>().color : thisRenderer.material. color : new Color(1.0f, 1.0f, 1.0f, 1.0f);
			startColor.a = 1.0f;
			blendIn = true;

			endPos = startPos;
			endRot = startRot;
			endScl = startScl;
			endColor = startColor;
			endColor.a = 0.0f;
			blendOut = true;
		}
		else {
			if ( name.Equals("dimBackground") && Debug.isDebugBuild) {
				Debug.Log(name + " enter exit stage start ... no self init... set start and end");
			}
			
			if ( useCurrentPosAsStartPos ) {
				startPos = transform.position;
			}
			if ( useCurrentRotAsStartRot ) {
				startRot = transform.rotation;
			}
			if ( useCurrentSclAsStartScl ) {
				startScl = transform.localScale;
			}
			if ( useCurrentColAsStartCol ) {
				if ( renderer ) {
					startColor = ( isSprite ) ? GetComponent<SpriteRenderer>().color : renderer.material.color;
				}
			}
			if ( useCurrentPosAsEndPos ) {
				endPos = transform.position;
			}
			if ( useCurrentRotAsEndRot ) {
				endRot = transform.rotation;
			}
			if ( useCurrentSclAsEndScl ) {
				endScl = transform.localScale;
			}
			if ( useCurrentColAsEndCol ) {
				if ( renderer ) {
					endColor = ( isSprite ) ? GetComponent<SpriteRenderer>().color : renderer.material.color;
				}	
			}
			if ( Debug.isDebugBuild) {
				Debug.Log(name + " enter exit stage start ... start " + startPos + "/" + startScl + "/ " + startColor);
			}
			if ( Debug.isDebugBuild) {
				Debug.Log(name + " enter exit stage start ... end " + endPos + "/" + endScl + "/ " + endColor);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// stateTime is the single clock for every timed state and is reset to 0 by each state
		// change.
		if ( gameState != NOTHING && gameState != HIDE ) {
			stateTime += Time.deltaTime;
		}
		
		switch (gameState ) {
		
		case WAIT_BEFORE_START:
			// The strict comparison ends a state on the first frame after its time has fully
			// passed.
			if ( stateTime > maxWaitOffsetTime ) {
				// The wait offset is taken out of the show time so the whole cycle keeps its
				// length, e.g. 5s show with 1.5s offset leaves 3.5s; never below 0. A negative
				// show time (stay until Hide) is kept.
				if ( maxShowTime >= 0.0f ) {
					maxShowTime = Mathf.Clamp(maxShowTime -= maxWaitOffsetTime, 0.0f, maxShowTime);
				}
				// Clearing the offset means the Show call below goes to ENTER instead of waiting
				// again, and the offset is not subtracted a second time on a later cycle.
				maxWaitOffsetTime = 0.0f;
				Show();
			}
			break;
		/*
		 * enter 
		 */
		case ENTER:
			if ( stateTime > maxEnterTime ) {
				// ShowAndWait sets the exact end values, so the partial blend of the last frame
				// leaves no gap.
				ShowAndWait();
			}
			else {
				// Ease-out cubic, 1-(1-t)^3. At t=0.5 the factor is 1-0.125=0.875, so most of the
				// motion happens early and it settles slowly.
				if ( slowIn ) {
					factor = (1.0f - (stateTime / maxEnterTime));					
					factor = 1.0f - (factor*factor*factor);
				}
				else {
					// Linear blend: at 0.5s of a 1s enter, the factor is 0.5.
					factor = stateTime / maxEnterTime;
				}
				BlendProperties(factor, moveIn, rotateIn, scaleIn, blendIn);
			}
			break;
		
		/*
		 * show
		 */
		case SHOW_AND_WAIT:
			// A negative show time holds the object on stage indefinitely until Hide is called
			// from outside.
			if ( maxShowTime < 0 ) {
				return;
			}
			if ( stateTime > maxShowTime ) {
				Hide();
			}
				
			break;
		
		/*
		 * exit
		 */
		case EXIT:
			if ( stateTime > maxExitTime ) {
				Kill();
			}
			else {
				// With slowOut the normalized time is cubed and then inverted: t=0.5 gives 0.125
				// and then a factor of 0.875. The blend therefore stays near the end values at
				// first and moves quickly toward the start values at the finish.
				factor = stateTime / maxExitTime;
				
				if ( slowOut ) {
					factor = factor * factor*factor;
				}
				
				factor = 1.0f - factor;
				BlendProperties(factor, moveOut, rotateOut, scaleOut, blendOut);
			}
			break;
		default:
			break;
		}
	}
	
	/*
	 * set owner who gets informed after showing/hiding
	 */
	public void SetOwner(GameObject owner) {
		this.owner = owner;
	}
	
	/// <summary>
	/// Only the enabled channels are written; disabled channels keep whatever the transform
	/// currently has. Children always get material.color, even when this object is a sprite.
	/// </summary>
	private void BlendProperties(float factor, bool move, bool rotate, bool scale, bool blend) {
		if (move) {
			transform.position = Vector3.Lerp(startPos, endPos, factor);
		}
		if (rotate) {
			transform.rotation = Quaternion.Lerp(startRot, endRot, factor);
		}
		if (scale) {
			transform.localScale = Vector3.Lerp(startScl, endScl, factor);
		}
		if (blend) {
			Color c = Color.Lerp(startColor, endColor, factor);	
			
			if ( thisRenderer ) {
				if ( isSprite ) {
					GetComponent<SpriteRenderer>().color = c;
				}
				else {
					thisRenderer.material.color = c;
				}
			}
			if ( applyColorToChildren ) {
				foreach (Transform child in transform) {
					if (child.renderer) {
						child.renderer.material.color = c;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// These setters only store values. They take effect at the next Show, Hide, ShowAndWait or
	/// blend frame.
	/// </summary>
	public void SetStartConditions(Vector3 startPos, Quaternion startRot, Vector3 startScl, Color startColor) {
		this.startPos = startPos;
		this.startRot = startRot;
		this.startScl = startScl;
		this.startColor = startColor;
	}
	public void SetEndConditions(Vector3 endPos, Quaternion endRot, Vector3 endScl, Color endColor) {
		this.endPos = endPos;
		this.endRot = endRot;
		this.endScl = endScl;
		this.endColor = endColor;
	}
	
	public void SetBooleanConditionsForShow(bool moveIn, bool rotateIn, bool scaleIn, bool blendIn) {
		this.moveIn = moveIn;
		this.rotateIn = rotateIn;
		this.scaleIn = scaleIn;
		this.blendIn = blendIn;
	}
	
	/// <summary>
	/// destroyOnKill is set here too, because it decides what Kill does at the end of the exit
	/// blend.
	/// </summary>
	public void SetBooleanConditionsForHide(bool moveOut, bool rotateOut, bool scaleOut, bool blendOut, bool destroyOnKill) {
		this.moveOut = moveOut;
		this.rotateOut = rotateOut;
		this.scaleOut = scaleOut;
		this.blendOut = blendOut;
		this.destroyOnKill = destroyOnKill;
	}
	
	public void SetID(int id) {
		this.id = id;
	}
	
	/// <summary>
	/// Restarts the cycle from the start values whatever the current state is. It re-enables the
	/// renderers, so an object that was killed without destroyOnKill becomes visible again.
	/// </summary>
	public void Show() {
		if ( Debug.isDebugBuild) {
			Debug.Log(name+GetType()+" show ..................... thisRenderer = "+(thisRenderer != null));
		}

		transform.position		= startPos;
		transform.rotation		= startRot;
		transform.localScale	= startScl;
		if (thisRenderer != null) {
			thisRenderer.enabled = true;
			if ( isSprite ) {
				GetComponent<SpriteRenderer>().color	= startColor;
			}
			else {
				thisRenderer.material.color = startColor;
			}
		}
		
		if (applyColorToChildren) {
			foreach (Transform child in transform) {
				if (child.renderer) {
					child.renderer.enabled = true;
					child.renderer.material.color = startColor;
				}
			}
		}		
		
		stateTime = 0.0f;
		// A positive offset inserts WAIT_BEFORE_START. The object is already drawn at its start
		// values during that wait.
		if (maxWaitOffsetTime > 0f) {
			gameState = WAIT_BEFORE_START;
		}
		else {
			gameState = ENTER;
		}
		
		if (thisRenderer != null) {
			thisRenderer.enabled = true;
		}
		if (applyColorToChildren) {
			foreach (Transform child in transform) {
				if (child.renderer) {
					child.renderer.enabled = true;
				}
			}
		}
	}
	/// <summary>
	/// Snaps to the end values and starts EXIT from any state, including midway through ENTER.
	/// </summary>
	public void Hide() {
		transform.position		= endPos;
		transform.rotation		= endRot;
		transform.localScale	= endScl;
		if (thisRenderer != null) {
			if ( isSprite ) {
				GetComponent<SpriteRenderer>().color	= endColor;
			}
			else {
				thisRenderer.material.color = endColor;
			}
		}
		if (applyColorToChildren) {
			foreach (Transform child in transform) {
				if (child.renderer) {
					child.renderer.material.color = endColor;
				}
			}
		}
		
		stateTime = 0.0f;
		gameState = EXIT;
	}
	
	/// <summary>
	/// Reached when ENTER finishes. It tells the owner, if one is set, that the object is on stage.
	/// </summary>
	public void ShowAndWait() {
		transform.position = endPos;
		transform.rotation = endRot;
		transform.localScale = endScl;
		if (thisRenderer != null) {
			if ( isSprite ) {
				GetComponent<SpriteRenderer>().color	= endColor;
			}
			else {
				thisRenderer.material.color = endColor;
			}
		}
		if (applyColorToChildren) {
			foreach (Transform child in transform) {
				if (child.renderer) {
					child.renderer.material.color = endColor;
				}
			}
		}
		
		
		stateTime = 0.0f;
		gameState = SHOW_AND_WAIT;
		
		if ( owner ) {
			owner.SendMessage("EnterExitStageCallback", "onStage");
		}
	}
	
	/// <summary>
	/// Sets HIDE first so that Update stops counting time. Unity performs Destroy at the end of the
	/// frame, so the following log and the owner message still run.
	/// </summary>
	private void Kill() {
		if ( Debug.isDebugBuild ) {
			Debug.Log(name + " Kill - destroy " + ((owner) ? owner.name : " self") + " stateTime/max " + stateTime + "/" + maxExitTime);
		}
		gameState = HIDE;
		if ( destroyOnKill ) {
			if ( Debug.isDebugBuild ) {
				Debug.Log(name+"Kill  destroy xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
			}
			Destroy(gameObject);		
			if ( Debug.isDebugBuild ) {
				Debug.Log(name+"Kill  is destroyed xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
			}
		}
		else {
			if ( Debug.isDebugBuild ) {
				Debug.Log(name+" Kill - disable thisRenderer");
			}
			if (thisRenderer != null) {
				thisRenderer.enabled = false;
			}
			if (applyColorToChildren) {
				foreach (Transform child in transform) {
					if (child.renderer) {
						child.renderer.enabled = false;
					}
				}
			}
		}
		if ( owner ) {
			owner.SendMessage("EnterExitStageCallback", "destoyed");
		}
	}
	
	public void EnableRenderer(bool on) {
		
		if (thisRenderer != null) {
			thisRenderer.enabled = on;
		}
		if (applyColorToChildren) {
			foreach (Transform child in transform) {
				if (child.renderer) {
					child.renderer.enabled = on;
				}
			}
		}
	}
	public void SetApplyColorToChildren(bool on) {
		applyColorToChildren = on;
	}
	
	/// <summary>
	/// Reports only this object's own renderer flag and ignores the children. It returns false when
	/// there is no renderer.
	/// </summary>
	public bool IsVisible() {
		return (thisRenderer) ? thisRenderer.enabled : false;
	}
	
	/// <summary>
	/// A negative maxShowTime makes SHOW_AND_WAIT hold until Hide is called.
	/// </summary>
	public void SetMaxBlendTime(float maxWaitOffsetTime, float maxEnterTime, float maxShowTime, float maxExitTime) {
		this.maxWaitOffsetTime = maxWaitOffsetTime;
		this.maxEnterTime = maxEnterTime;
		this.maxShowTime = maxShowTime;
		this.maxExitTime = maxExitTime;
	}
}
