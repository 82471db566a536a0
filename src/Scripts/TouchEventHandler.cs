/*
 * Polls input every frame and feeds touches, which take priority, or mouse and zoom keys through
 * Gesture into one TouchGesture. The gesture is dropped on frames without input, so the next press
 * starts fresh. Pointer gestures bind to the first object the ray hits and are broadcast through
 * TouchEvent. Drags that miss, drags on a "Drag"-tagged object, and zooms go to the camera
 * controller instead.
 */
using UnityEngine;

public class TouchEventHandler : Singleton<TouchEventHandler>
{
	public delegate void OnTouchEvent (TouchGesture touchGesture);

	public event OnTouchEvent TouchEvent;

	public bool interactionLocked = false;
	public bool lockCamera = false;

	private Ray ray;
	private RaycastHit hit;
	private TouchGesture touchGesture;
	public float zoomSpeed = 1;
	public float maxZoomOut = 1.2f;
	public float maxZoomIn = 0.5f;
	public float zoomOutOverShoot = 1.5f;
	public float zoomInOverShoot = 0.5f;
	public float dragDistance = 5;
	public float cameraMoveSpeed = 0.01f;
	private bool zoomEnabled = true;

	/// <summary>
	/// Makes sure the main camera has a CameraController before any moving or zooming relies on it.
	/// </summary>
	void Awake()
	{
		if (Camera.main.gameObject.GetComponent<CameraController>() == null) {
			Camera.main.gameObject.AddComponent<CameraController>();
		}
	}

	public void EnableZoom () {
		zoomEnabled = true;
	}

	public void DisableZoom () {
		zoomEnabled = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.touchCount > 0) {
			touchGesture = Gesture.GetGestureType (Input.touches, touchGesture);
			ray = Camera.main.ScreenPointToRay (Input.touches[0].position);
		} else if (Input.GetMouseButtonUp (0) || Input.GetMouseButton (0) || Input.GetMouseButtonDown (0) ||
			Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.Minus) ||
			Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.KeypadPlus) || Input.GetAxis ("Mouse ScrollWheel") != 0) {
			touchGesture = Gesture.GetGestureTypeMouse (touchGesture);
			ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		} else {
			touchGesture = null;
		}
		// interactionLocked only stops dispatch; the gesture is still tracked above.
		if (touchGesture != null && !interactionLocked) {
			if (touchGesture.gestureType == GestureType.Tap ||
				touchGesture.gestureType == GestureType.Drag ||
				touchGesture.gestureType == GestureType.DragRelease ||
				touchGesture.gestureType == GestureType.Hold) {
				hit = new RaycastHit ();
				// The object is picked once per gesture, and only if the camera has not already
				// taken the gesture over. The ray is tested against the fixed layer mask 288.
				if (touchGesture.gameObject == null && !touchGesture.lockedToScreen &&
					Physics.Raycast (ray, out hit, 1000f, 288)) {
					if (touchGesture.gameObject == null) {
						touchGesture.gameObject = hit.transform.gameObject;
					}
					if (TouchEvent != null) {
						TouchEvent (touchGesture);
					}
				} else if (touchGesture.gestureType == GestureType.Drag && touchGesture.gameObject == null ||
					(touchGesture.gameObject != null &&
					touchGesture.gestureType == GestureType.Drag && 
					touchGesture.gameObject.tag == "Drag")) {
					if (!lockCamera) {
						CameraController.instance.MoveCamera (touchGesture);
					}
					// Locking to the screen stops later frames of this gesture from picking an
					// object or firing events.
					touchGesture.lockedToScreen = true;
				} else if (touchGesture.gameObject != null && !touchGesture.lockedToScreen && TouchEvent != null) {
					// Casts the ray again each frame so listeners can see what the pointer is over
					// while the bound object stays the same.
					if(Physics.Raycast(ray, out hit, 1000f, 288)){
						touchGesture.hoverGameObject = hit.transform.gameObject;
					}else{
						touchGesture.hoverGameObject = null;
					}
					TouchEvent (touchGesture);
				}
			} else if (zoomEnabled && touchGesture.gestureType == GestureType.Zoom) {
				if (!lockCamera) {
					CameraController.instance.ZoomCamera (touchGesture);
				}
				touchGesture.lockedToScreen = true;
			}
		}
	}
}
