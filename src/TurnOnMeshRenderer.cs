using UnityEngine;

public class TurnOnMeshRenderer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Shows the renderer once at start, whatever its scene setting.
		renderer.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
