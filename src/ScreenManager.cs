/*
 * Adapts a layout built for 768x1024 to the current screen aspect. On the camera's object, Awake
 * works out how much to grow the orthographic size for narrower screens and applies it; for a
 * perspective camera it moves the camera back instead. Other objects copy those values in Start
 * from the ScreenManager on their assigned camera and move to keep their original gap to the
 * chosen screen edges. Unity runs Awake on scene objects before any Start, so the camera values
 * are ready when the copies are made.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour {

	public Camera camera;
	public bool alignTop;
	public bool alignBottom;
	public bool alignLeft;
	public bool alignRight;
	public float maxOffset = 5.0f;
	public float minAspect = 0.56f;
	public float maxAspect = 0.75f;
	public float originalWidth = 768.0f;
	public float originalHeight = 1024.0f;
	public float originalAspect;
	public float originalVerticalDistance;
	public float startOrthoSize;
	public Vector3 startPos;
	public Vector3 startScale;
	public float camAspect;
	public float scaleFactor;
	public float factor;
	public float offset;
	public float newOrthoSize;
	public float newVerticalDistance;
	public float verticalDistanceFactor;
	public float originalHorizontalDistance;
	public float startHorizontalOrthoSize;
	public float horizontalDistanceFactor;
	public float newHorizontalOrthoSize;
	public float newHorizontalDistance;
	public bool hasParent;

	void Awake() {
		CameraSetup();
	}

	// Use this for initialization
	void Start () {
		hasParent = transform.parent != null;
		// Non-camera objects only; the camera field must point at the camera.
		if (!GetComponent<Camera>()) {
			ScreenManager cameraScreenManager = camera.GetComponent<ScreenManager>();

			if (cameraScreenManager) {
				maxAspect = cameraScreenManager.maxAspect;
				minAspect = cameraScreenManager.minAspect;
				maxOffset = cameraScreenManager.maxOffset;
				originalWidth = cameraScreenManager.originalWidth;
				originalHeight = cameraScreenManager.originalHeight;
				originalAspect = cameraScreenManager.originalAspect;
				startOrthoSize = cameraScreenManager.startOrthoSize;
				startHorizontalOrthoSize = cameraScreenManager.startHorizontalOrthoSize;
				startPos = transform.position;
				startScale = transform.localScale;
				camAspect = cameraScreenManager.camAspect;
				scaleFactor = cameraScreenManager.scaleFactor;
				factor = cameraScreenManager.factor;
				offset = cameraScreenManager.offset;
				newOrthoSize = cameraScreenManager.newOrthoSize;
				newHorizontalOrthoSize = cameraScreenManager.newHorizontalOrthoSize;
			}
			// Positions never use a size smaller than the original vertical one, nor wider than
			// the original half-width.
			if (newOrthoSize < startOrthoSize) {
				newOrthoSize = startOrthoSize;
			}
			originalVerticalDistance = transform.localPosition.y;
			// The gap between the object and the top or bottom edge of the original view. For
			// example, with size 5 and y = 4 the gap is 1; with a new size of 7 the object moves
			// to ±6.
			verticalDistanceFactor = startOrthoSize - Mathf.Abs(originalVerticalDistance);
			newVerticalDistance = newOrthoSize - verticalDistanceFactor;

			originalHorizontalDistance = transform.localPosition.x;
			horizontalDistanceFactor = startHorizontalOrthoSize - Mathf.Abs(originalHorizontalDistance);
			if (newHorizontalOrthoSize > startHorizontalOrthoSize) {
				newHorizontalOrthoSize = startHorizontalOrthoSize;
			}
			newHorizontalDistance = newHorizontalOrthoSize - horizontalDistanceFactor;
			
				// The distances are built from absolute positions, so the align flags alone choose
				// the sign; with none set the axis is left unchanged.
				if (alignBottom) {
					transform.localPosition = new Vector3(transform.localPosition.x, -newVerticalDistance, transform.localPosition.z);
				}
				else if (alignTop) {
					transform.localPosition = new Vector3(transform.localPosition.x, newVerticalDistance, transform.localPosition.z);
				}
				if (alignLeft) {
					transform.localPosition = new Vector3(-newHorizontalDistance, transform.localPosition.y, transform.localPosition.z);
				}
				else if (alignRight) {
					transform.localPosition = new Vector3(newHorizontalDistance, transform.localPosition.y, transform.localPosition.z);
				}
		}
	}

	void CameraSetup() {
		if (GetComponent<Camera>()) {
			camera = GetComponent<Camera>();
			originalAspect = originalWidth / originalHeight;
			startOrthoSize = camera.orthographicSize;	
			// The original half-width in world units: width times size over height, for example
			// 768 * 5 / 1024 = 3.75.
			startHorizontalOrthoSize = originalWidth / (originalHeight /startOrthoSize);
			startPos = transform.position;
			startScale = transform.localScale;
			camAspect = Mathf.Clamp(camera.aspect, 0.56f, 0.75f);
			// Normalises the clamped aspect to 0..1, then scales it by maxAspect; the next line
			// divides that back out, so factor is 1 minus the normalised aspect. Aspect 0.56 gives
			// factor 1 and an offset of 5, while 0.75 gives 0.
			scaleFactor = ((camAspect - minAspect) / (maxAspect - minAspect)) * maxAspect;
			factor = 1.0f - (scaleFactor / maxAspect);
			offset = factor * maxOffset;
			newOrthoSize = startOrthoSize + offset;
			// Equivalent to newOrthoSize times the screen aspect, which is the new half-width.
			newHorizontalOrthoSize = Screen.width / (Screen.height / newOrthoSize);
			if (Debug.isDebugBuild) {
				Debug.Log(name + " ScreenManager ... aspect = " + camera.aspect + " calc camAspect = " + camAspect + " offset = " + offset + " factor = " + factor);
			}			
		}
		if (GetComponent<Camera>()) {
			if (!camera.isOrthoGraphic) {
				camera.transform.Translate(Vector3.forward *-offset);
			}
			else {
				camera.orthographicSize = newOrthoSize;
			}
		}
	}
}
