/*
 * Pooled coin that starts hidden, is launched upward from an emitter with a random spread and
 * strength, and hides itself again once it leaves the visible area. Init must run before Spawn so
 * the side borders are set.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	private int id;
	public float leftBorder;
	public float rightBorder;
	public float bottomBorder;

	// Use this for initialization
	void Start () {
		gameObject.SetActive(false);
	}

	public void Init(Transform parent, Camera camera){
		// Half the visible width in world units plus one coin width, so a coin turns off only once
		// fully off screen; e.g. size 5 at 1920x1080 gives 1920/216 ≈ 8.9 plus the coin width.
		rightBorder = Screen.width / (Screen.height / camera.orthographicSize) + renderer.bounds.size.x;
		leftBorder = -rightBorder;
		bottomBorder = parent.transform.position.y;


		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Random.Range(0,360));
		transform.parent = parent;
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position.y < -7f || transform.position.x < leftBorder || transform.position.x > rightBorder){
			rigidbody2D.isKinematic = true;
			gameObject.SetActive(false);
		}
	}

	public void Spawn(Transform emitter, float timeFactor){
		float halfWidth = emitter.renderer.bounds.size.x * 0.5f;
		transform.position = (emitter.position + new Vector3(Random.Range(-halfWidth, halfWidth),0,0));
		rigidbody2D.isKinematic = false;
		// Direction is up tilted by up to 25 degrees either way; force is exactly 350 at
		// timeFactor 0 and 500 to 800 at timeFactor 1.
		rigidbody2D.AddForce(rotateVector2D(Vector2.up, Random.Range(-25f, 25f)) *Random.Range(350 + 150 * timeFactor, 350 + 450 * timeFactor));
	}

	private Vector2 rotateVector2D(Vector2 vec, float angle){
		float rad = angle * Mathf.Deg2Rad;

		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);

		float x = vec.x * cos - vec.y * sin;
		float y = vec.x * sin + vec.y * cos;
		vec.x = x;
		vec.y = y;

		return vec;
	}
}
