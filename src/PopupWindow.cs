/*
 * Shows a GUI window with one OK button above the screen position of the world origin; clicking OK
 * posts PopupWindowClosed and destroys the object.
 */
using UnityEngine;

public class PopupWindow : MonoBehaviour {

	private Camera camera;
	private string txt;

	private float bX;
	private float bY;

	public Rect windowRect0 = new Rect (20, 20, 120, 50);
	public float offset = 60;
	private float w = 150;
	private float h = 150;

	private bool blub = true;

	private float bH = 20;
	private float bW = 100;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI() {
		// Init must set the camera before the first OnGUI. Screen y is flipped because GUI y grows
		// downward, and offset lifts the window.
		Vector3 wtsValue = camera.WorldToScreenPoint (new Vector3 (0, 0, 0));

		GUI.Window (0, new Rect (wtsValue.x - w * 0.5f, Screen.height - (wtsValue.y + offset), w, h), DoMyWindow, txt);
	}

	public void Init(Camera camera, string txt) {
		this.camera = camera;
		this.txt = txt;
		PostMan.SendMessage ("NewPopupWindow");
	}

	void DoMyWindow(int windowID) {
		// Centered: 150*0.5 - 100*0.5 = 25 from the left, at y 150 - 40 = 110.
		if (GUI.Button(new Rect (w * 0.5f - bW * 0.5f, h - 2 * bH, 100, 20), "OK")) {
			print("Got a click in window " + windowID);
			PostMan.SendMessage("PopupWindowClosed");
			if (Debug.isDebugBuild)
				Debug.Log (name + "DoMyWindow  destroy xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
			Destroy(gameObject);
			if (Debug.isDebugBuild)
				Debug.Log (name + "DoMyWindow  is destroyed xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
		}
	}
}
