/*
 * Each frame writes this object's Y angle relative to reel01's newAngleOffset into angleText,
 * wrapped into 0 to 360: an offset of 30 and a Y of 10 give 340.
 */
using UnityEngine;

public class NewAngle : MonoBehaviour {
	public TextMesh		angleText;
	
	private	Reel		reel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( angleText) {
			float angle = 0.0f;
			if( ! reel) {
				reel = GameObject.Find("reel01").GetComponent<Reel>();
			}
			
			if( transform.eulerAngles.y < reel.newAngleOffset) {
				angle = 360.0f - (reel.newAngleOffset - transform.eulerAngles.y);
			}
			else {
				angle = transform.eulerAngles.y - reel.newAngleOffset;
			}
			angleText.text = "" + angle;
		}
	}
}
