using UnityEngine;

public class TurnOffMeshRenderer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hides the renderer once at start. The object stays active.
		renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
