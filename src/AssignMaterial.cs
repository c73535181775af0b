/*
 * On Awake, every direct child whose name contains objectName gets newMaterial as its material,
 * and debug builds log the assignment.
 */
using UnityEngine;

public class AssignMaterial : MonoBehaviour {
	public Material newMaterial;
	public string objectName;
	public bool searchChildren;
	
	void Awake() {
		// Enumerating a Transform visits only its direct children, not deeper descendants.
		foreach (Transform child in this.transform) {
			if (child.name.Contains(objectName)) {
				child.renderer.material=newMaterial;	
			}
		}
		
		if (Debug.isDebugBuild) {
			Debug.Log (this.name+"/"+this.GetType()+" ... material "+newMaterial.name+" assigned to all childs containing name "+objectName+" ........................................................."); 
		}

	}
	void Update() {
	}
}
