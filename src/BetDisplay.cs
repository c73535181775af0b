using UnityEngine;

public class BetDisplay : MonoBehaviour {
	public TextMesh txt;

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Shows the value as plain decimal text.
	/// </summary>
	public void SetDisplay(int value) {
		txt.text = "" + value;
	}
}
