/*
 * Acts on 2D bodies while one of their child colliders is inside this trigger. Bodies are tracked
 * by their parent's name from enter to exit. In stop mode each tracked body is pulled toward the
 * field centre, with drag that grows as it nears the centre. Leaving the field or calling SetOn
 * resets the drag and the Symbol push values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ForceField : MonoBehaviour {
	public Vector2 dir;
	public float distance;
	public float forceFactor;
	public IDictionary<string, Rigidbody2D> rbList = new Dictionary<string, Rigidbody2D>();
	public int rbCount;
	
	public bool stopField = true;
	
	public float stopForce = 25f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		rbCount = rbList.Count;
		
		foreach (KeyValuePair<string, Rigidbody2D> pair in rbList) {	
			// Points from the body to the field centre, so the added force pulls inward.
			dir = transform.position - pair.Value.transform.position;
			
			distance = dir.magnitude;
			
			distance *= 0.5f;
			
			// The distance is halved and then divided by 0.6. Example: bodies 0.6 apart give
			// distance 0.3, factor 0.5, drag 2.5 and angular drag 5. The factor turns negative
			// beyond 1.2 apart.
			forceFactor = 1f - distance/0.6f;
			
			if (stopField) {	
				Vector2 force = dir * stopForce;
				rbList[pair.Key].GetComponent<Symbol>().highestPush = stopForce;
				rbList[pair.Key].GetComponent<Symbol>().pushDistance = distance;
				rbList[pair.Key].AddForce(force);
				rbList[pair.Key].drag = forceFactor*5;
				rbList[pair.Key].angularDrag = forceFactor*10;
			} 	
			else {			
				float angularSpeed = 50000;
				rbList[pair.Key].angularVelocity += angularSpeed * Time.deltaTime;
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll) {
		// Keyed by the parent's name, one entry per parent. Dictionary.Add throws if that key is
		// already present.
		rbList.Add(coll.transform.parent.name, coll.transform.parent.rigidbody2D);
	}
	void OnTriggerExit2D(Collider2D coll) {
		if (rbList.ContainsKey(coll.transform.parent.name)) {
			if (stopField) {
				rbList[coll.transform.parent.name].drag = 0.5f;
				rbList[coll.transform.parent.name].angularDrag = 0.5f;
				
				rbList[coll.transform.parent.name].GetComponent<Symbol>().highestPush = 0f;
				rbList[coll.transform.parent.name].GetComponent<Symbol>().pushDistance = 0f;
			}
			
			
			rbList.Remove(coll.transform.parent.name);
		}
	}
	
	public void SetOn(bool on) {
		collider2D.enabled = on;
		// Bodies still inside get the exit reset before the list is cleared.
		foreach (KeyValuePair<string, Rigidbody2D> pair in rbList) {
			if (stopField) {
				pair.Value.drag = 0.5f;
				pair.Value.angularDrag = 0.5f;
				pair.Value.GetComponent<Symbol>().highestPush = 0f;
				pair.Value.GetComponent<Symbol>().pushDistance = 0f;
			}
		}
		rbList.Clear();
	}
}
