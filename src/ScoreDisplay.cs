/*
 * Shows a score as text and, on PostMan messages, scales the display up when the bonus wheel
 * starts and back to its starting scale when it finishes. ScaleIt loads start and end scales into
 * the EnterExitStage on the same object, then runs Show for IN or Hide for OUT.
 */
using UnityEngine;

public class ScoreDisplay : MsgReceiver {
	
	private const int NOTHING = 0;
	private const int WIN = 1;
	
	private const int IN = 1;
	private const int OUT = 2;
	
	public Camera camera;
	private EnterExitStage enterExitStage;
	private int gameState = NOTHING;
	private float stateTime = 0.0f;
	public TextMesh scoreTxt;
	private float defaultScale;
		
	// Use this for initialization
	void Start () {
		// Only the x scale is kept; OUT restores a uniform scale built from it.
		defaultScale = transform.localScale.x;
		enterExitStage = GetComponent<EnterExitStage>();
		PostMan.Register(this);
	}
	
	public void SetScore(int score) {
		scoreTxt.text = "" + score;
	} 

	void ScaleIt(float newScaleFactor, int mode) {
		Vector3 scale = transform.localScale;
		Vector3 newScale = Vector3.one * newScaleFactor;
		// IN hands the stage the current scale as start and the target as end; OUT swaps them, so
		// the target is passed as the start before Hide.
		enterExitStage.SetStartConditions(transform.position, transform.rotation, mode == IN ? scale : newScale, Color.white);
		enterExitStage.SetEndConditions(transform.position, transform.rotation, mode == IN ? newScale : scale, Color.white);
		enterExitStage.SetBooleanConditionsForShow(false, false, true, false);
		enterExitStage.SetBooleanConditionsForHide(false, false, true, false, false);
		enterExitStage.SetMaxBlendTime(0.0f, 3.0f, -1.0f, 1.5f);
		switch(mode) {
		case IN:
			enterExitStage.Show();
			break;
		case OUT:
			enterExitStage.Hide();
			break;
		}
	}

	/// <summary>
	/// Maps the camera aspect, clamped to 0.56..0.75, linearly onto min..max, so 0.75 gives max and
	/// 0.56 gives min. Aspect 0.655 is halfway and turns 0.621..0.85 into 0.7355.
	/// </summary>
	float GetScaleFactor(float min, float max) {
		//Resolutions: iphone3::::480x320(0.67), iphone4={960x640(0.67/1.0)(0.56), 1136x640 (0.56/1.0), ipad=1024x768(0.75)
		float max_aspect = 0.75f;
		float min_aspect = 0.56f;
		float clampedAspect = Mathf.Clamp(camera.aspect, min_aspect, max_aspect);
		float factor = 1 - ((max_aspect - clampedAspect) / (max_aspect - min_aspect));
		return ((max - min) * factor) + min;
	}

    public override bool OnMessage(Msg msg) {
        switch (msg.type)
        {
			case "BonusWheelStart":
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				ScaleIt(GetScaleFactor(0.621f, 0.85f), IN);
				break;
			}
			case "BonusWheelFinished":
			{
				if (Debug.isDebugBuild) {
					Debug.Log(name + "/" + GetType() + " OnMessage: " + msg.type);
				}
				ScaleIt(defaultScale, OUT);
				break;
			}
		}
		return false;
	}
}
