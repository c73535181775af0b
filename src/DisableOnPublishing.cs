using UnityEngine;

public class DisableOnPublishing : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Release builds deactivate this object; debug and editor builds keep it.
		if (!Debug.isDebugBuild) {
			this.gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
