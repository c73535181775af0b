using System;
using UnityEngine;

public class FieldHelper : MonoBehaviour {
	public float winkel;
	public Vector2 pos;
	public int reelIndex;
	public int rowIndex;
	// Use this for initialization
	void Start () {
		// Angles are measured on the x/z plane around the object named "winkelHelper", which must
		// be in the scene.
		GameObject oWHelper = GameObject.Find("winkelHelper");
		
		pos = new Vector2(transform.position.x, transform.position.z);
		Vector2 posWHelper = new Vector2(oWHelper.transform.position.x, oWHelper.transform.position.z);
		winkel = GetAngle(posWHelper, pos);
		
		GetIndex();
	}
	
	// gives angle for vector vector 
	public float GetAngle(Vector2 v1, Vector2 v2) {
		Vector2 diff = v1 - v2;
		// Negative results are moved into 0..360.
		float angle = Mathf.Atan2(diff.y, diff.x)*Mathf.Rad2Deg;
		if (angle < 0)
			angle += 360;
		return angle;
	}
	
	void GetIndex() {
		// last 4 chars contain the index : 0001 for example stands for row 0, reel 1 -> row & reel start at index 0
		string indexRow = name.Substring(name.Length-4, 2);
		string indexReel = name.Substring(name.Length-2, 2);
		
		try {
			rowIndex = Convert.ToInt32(indexRow);
			reelIndex = Convert.ToInt32(indexReel);	
		}
		catch (FormatException ) {
			if (Debug.isDebugBuild) {
				Debug.Log(name+"/"+GetType()+" getIndex... not an integer  a  = "+indexRow+" b = "+indexReel);
			}
		}
	}
}
