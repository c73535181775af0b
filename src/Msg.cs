/*
 * Carries one PostMan message: a type string plus optional bool, int, float and GameObject
 * payloads; Deactivate resets them all.
 */
using UnityEngine;

public class Msg
{

	public int id;
	public string type;
	public bool active; // message active
	public bool info_bool;
	public int info_int;
	public float info_float;
	public GameObject info_gameObject;
	
	public Msg(int id) {
		this.id = id;
		active = false;
	}
	
	public void Deactivate() {
		active = false;
		info_bool = false;
		info_int = 0;
		info_float = 0.0f;
		info_gameObject = null;
	}
}
