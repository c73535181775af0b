/*
 * Shows frames per second, in debug builds only.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
	
	void Start() {
		if (! Debug.isDebugBuild)
			gameObject.SetActive(false);
	}
	
	void Update() {
		guiText.text = "FPS: " + (int) (1.0f / Time.deltaTime);
	}
}
