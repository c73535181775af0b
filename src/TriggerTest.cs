using UnityEngine;

/// <summary>
/// Logs 2D trigger contacts, in debug builds only.
/// </summary>
public class TriggerTest : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter2D(Collider2D coll) {

		if(Debug.isDebugBuild) {
			Debug.Log(name + " ... touches " + coll.name);
		}
	}

	void OnTriggerExit2D(Collider2D coll) {
		
		if(Debug.isDebugBuild) {
			Debug.Log(name + " ... exits from " + coll.name);
		}
	}	
}
