/*
 * Replaces the text with the stored price for the parent button, if one exists, and shrinks it
 * horizontally to fit the x distance to priceSizeMarker.
 */
using UnityEngine;

public class PriceInfo : MonoBehaviour {
	public float factor;
	public float txtSize;
	public float maxSize;

	// Use this for initialization
	void Start () {
		PatteIAP iap = FindObjectOfType<PatteIAP> ();

		string price = iap.GetPriceByButtonName (transform.parent.name);
		if (price != null)
			GetComponent<TextMesh> ().text = price;

		Transform marker = GameObject.Find ("priceSizeMarker").transform;
		maxSize = transform.position.x - marker.position.x;

		txtSize = renderer.bounds.size.x;
		// For example, a room of 2 and a width of 2.5 scale x by 0.8.
		if (txtSize > maxSize) {
			Vector3 scale = transform.localScale;
			scale.x *= maxSize / txtSize;
			factor = maxSize / txtSize;
			transform.localScale = scale;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
