/*
 * Builds the pay table when InitGame arrives. For each combo in the data's combo list it clones a
 * win-line template, sets its win text and places up to three symbol prefabs, stacking rows
 * downward and backward. It then destroys the template and posts PayTableReady.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PayTable : MsgReceiver {

	public GameObject winLinePrefab;

	// Use this for initialization
	void Start () {
		PostMan.Register (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Create() {
		string[] comboList = FindObjectOfType<Data>().GetComboList();
		IDictionary<string, GameObject> symPref = FindObjectOfType<ReelManager> ().GetSymbolPrefabList ();

		// Symbol slots are the template's direct children named "0", "1" and "2", matched only in
		// that ascending order.
		Transform[] wPos = new Transform[3];

		int i = 0;
		foreach (Transform t in winLinePrefab.transform) {
			if (t.name.Equals(string.Empty + i)) {
				wPos[i++] = t;
			}
		}

		float dy = 0.7f;
		float dz = 2f;
		int n = 0;
		
		Vector3 pos = winLinePrefab.transform.position;

		// The combo list is read in groups of four: three symbol names, then the win text.
		for (int i1 = 0; i1 < comboList.Length; i1 += 4) {
			GameObject go = (GameObject)GameObject.Instantiate (winLinePrefab, winLinePrefab.transform.position, winLinePrefab.transform.rotation);
			go.name = winLinePrefab.name + n;
			go.transform.parent = transform;
			FindTransformWithName(go.transform, "winTxt").GetComponent<TextMesh>().text = comboList[i1 + 3];
			if (n == 11)
				FindTransformWithName(go.transform, "gradient").gameObject.SetActive(false);
			for (int i2 = 0; i2 < 3; i2++) {
				string carName = comboList [i1+i2];
				if (Debug.isDebugBuild)
					Debug.Log(name + i1 + "/" + i2 + " create ... carName = " + carName);
				// "any" leaves the slot empty; other names must be keys of the symbol prefab map.
				if (!carName.Equals("any")) {
					GameObject prefab = symPref [carName];
					GameObject pobj = (GameObject)GameObject.Instantiate(prefab, wPos[i2].position, wPos[i2].rotation);
					pobj.name = prefab.name;
					pobj.transform.parent = go.transform;
					pobj.transform.localScale = wPos[i2].localScale;
					// The payTable layer is set on the symbol and two levels of children only.
					pobj.layer = LayerMask.NameToLayer ("payTable");
					foreach (Transform ct in pobj.transform) {
						ct.gameObject.layer = LayerMask.NameToLayer ("payTable");
						foreach (Transform ct2 in ct) {
							ct2.gameObject.layer = LayerMask.NameToLayer ("payTable");
						}
						
					}
				}
			}

			// Each row sits 0.7 lower and 2 further back than the last, so row 2 is at y - 1.4, z
			// - 4.
			go.transform.position = pos;
			n++;
			pos.y -= dy;
			pos.z -= dz;
		}
		Destroy (winLinePrefab);
		PostMan.SendMessage ("PayTableReady");
	}

	/// <summary>
	/// Searches direct children only; returns null when none has that name.
	/// </summary>
	public Transform FindTransformWithName(Transform t, string tName) {
		foreach (Transform tc in t) {
			if (tc.name.Equals (tName))
				return tc;
		}
		return null;
	}

	public override bool OnMessage(Msg msg) {
		switch (msg.type) {
		case "InitGame":
			if (Debug.isDebugBuild)
				Debug.Log(name + "/" +GetType() + " OnMessage: " + msg.type);
			Create();
			break;
		}
		return false;
	}

}
