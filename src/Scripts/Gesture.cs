/*
 * Turns raw touch or mouse input into a gesture state that lasts across frames in one TouchGesture
 * object. The caller passes back the previous frame's object, and null starts a new gesture that
 * records its start time and initial position. Each call advances the state: two fingers give
 * ZoomStart and then Zoom, while one finger or the mouse gives Hold, Drag, DragRelease or Tap, and
 * anything else gives None. The drag threshold and zoom speed are read from the TouchEventHandler
 * singleton.
 */
using UnityEngine;

public static class Gesture {

	public static TouchGesture GetGestureType (Touch[] touches, TouchGesture touchGesture = null)
	{
		if (touchGesture == null) {
			touchGesture = new TouchGesture ();
			touchGesture.startTime = Time.time;
			touchGesture.initial = touches;
		}
		touchGesture.lastPosition = touchGesture.position;
		touchGesture.position = touches [0].position;
		if (touches.Length == 2) {
			// A zoom starts from None when both fingers begin together, or whenever AllowedChange
			// or ForcedRestart allow it. initial is then reset, so the zoom ratio is measured from
			// this pair of fingers.
			if ((
				touchGesture.gestureType == GestureType.None &&
				(touches [0].phase == TouchPhase.Began &&
				touches [1].phase == TouchPhase.Began
			    || touchGesture.AllowedChange ())) || touchGesture.ForcedRestart (touches)) {
				touchGesture.initial = touches;
				touchGesture.gestureType = GestureType.ZoomStart;
			} else if ((touchGesture.gestureType == GestureType.ZoomStart ||
				touchGesture.gestureType == GestureType.Zoom)) {
				touchGesture.gestureType = GestureType.Zoom;
				// The ratio of starting to current finger distance, scaled by zoomSpeed so that an
				// unchanged spread gives 1. Example: with zoomSpeed 2 and fingers 200 apart at the
				// start and 100 now, 2/2 + 1 - 0.5 = 1.5, plus zoomDifference.
				touchGesture.zoomValue = (Vector2.Distance (touchGesture.initial [0].position, touchGesture.initial [1].position) /
					Vector2.Distance (touches [0].position, touches [1].position)) /
					Singleton<TouchEventHandler>.instance.zoomSpeed + 1f - (1f / Singleton<TouchEventHandler>.instance.zoomSpeed) + touchGesture.zoomDifference;
			} else {
				touchGesture.gestureType = GestureType.None;
			}
		} else if (touches.Length == 1 && touchGesture.gestureType != GestureType.Zoom && touchGesture.gestureType != GestureType.ZoomStart) {
			if (touches [0].phase == TouchPhase.Ended &&
			   (touchGesture.gestureType == GestureType.None ||
			   touchGesture.gestureType == GestureType.Hold)) {
				touchGesture.gestureType = GestureType.Tap;
			} else if (touchGesture.gestureType == GestureType.Drag ||
			          Vector2.Distance (touches [0].position, touchGesture.initial [0].position) >
			          Singleton<TouchEventHandler>.instance.dragDistance &&
					  (touchGesture.gestureType == GestureType.None ||
					   touchGesture.gestureType == GestureType.Hold)) {
				// This branch is reached when already dragging, or when the finger has moved more
				// than dragDistance pixels from its start while in None or Hold. Because && binds
				// tighter than ||, a Drag continues at any distance until release.
				if (touches [0].phase == TouchPhase.Ended) {
					touchGesture.gestureType = GestureType.DragRelease;
				} else {
					touchGesture.gestureType = GestureType.Drag;
				}
			} else if (touchGesture.gestureType == GestureType.Hold || 
				(Vector2.Distance (touches [0].position, touchGesture.initial [0].position) < 
				 Singleton<TouchEventHandler>.instance.dragDistance && 
				 touchGesture.gestureType == GestureType.None)) {
				// Hold stays once entered. From None it needs the finger to be still within
				// dragDistance of its starting point.
				touchGesture.gestureType = GestureType.Hold;
			} else {
				touchGesture.gestureType = GestureType.None;
			}
		} else if (touches.Length > 0) {
			Debug.Log ("Over 2 fingers");
			touchGesture.gestureType = GestureType.None;
		} else {
			Debug.Log ("No touch");
			touchGesture.gestureType = GestureType.None;
		}
		return touchGesture;
	}

	public static TouchGesture GetGestureTypeMouse (TouchGesture touchGesture = null)
	{
		if (touchGesture == null) {
			touchGesture = new TouchGesture ();
			touchGesture.startTime = Time.time;
			touchGesture.initialMouse = Input.mousePosition;
		}
		touchGesture.lastPosition = touchGesture.position;
		touchGesture.position = Input.mousePosition;
		if (Input.GetKey (KeyCode.Plus)
			|| Input.GetKey (KeyCode.KeypadPlus)
			|| Input.GetAxis ("Mouse ScrollWheel") > 0.0f) {
			// Keys zoom at one unit per second and the wheel six times faster, e.g. 0.12 in a 0.02
			// s frame. Only wheel input clamps zoomValue to 0.8..1.2, so held keys can go past
			// that range.
			float zoomAmount = 1.0f * Time.deltaTime;
			
			if (Input.GetAxis ("Mouse ScrollWheel") > 0.0f) {
				zoomAmount *= 6.0f;
			}
			
			touchGesture.zoomValue -= zoomAmount;

			if(Input.GetAxis("Mouse ScrollWheel") != 0.0f) {
				touchGesture.zoomValue = Mathf.Clamp(touchGesture.zoomValue, 0.8f, 1.2f);
			}

			touchGesture.gestureType = GestureType.Zoom;
		} else if (Input.GetKey (KeyCode.Minus)
				   || Input.GetKey (KeyCode.KeypadMinus)
				   || Input.GetAxis ("Mouse ScrollWheel") < 0.0f){
			float zoomAmount = 1.0f * Time.deltaTime;

			if (Input.GetAxis ("Mouse ScrollWheel") < 0.0f) {
				zoomAmount *= 6.0f;
			}

			touchGesture.zoomValue += zoomAmount;

			if(Input.GetAxis("Mouse ScrollWheel") != 0.0f) {
				touchGesture.zoomValue = Mathf.Clamp(touchGesture.zoomValue, 0.8f, 1.2f);
			}

			touchGesture.gestureType = GestureType.Zoom;
		} else {
			if(Input.GetMouseButtonUp(0) &&
			   (touchGesture.gestureType == GestureType.None ||
			    touchGesture.gestureType == GestureType.Hold)) {
				touchGesture.gestureType = GestureType.Tap;
			} else if (touchGesture.gestureType == GestureType.Drag ||
			         Vector2.Distance (Input.mousePosition, touchGesture.initialMouse) > 
			         Singleton<TouchEventHandler>.instance.dragDistance &&
			         (touchGesture.gestureType == GestureType.None ||
			         touchGesture.gestureType == GestureType.Hold)) {
				if(Input.GetMouseButtonUp(0)) {
					touchGesture.gestureType = GestureType.DragRelease;
				} else {
					touchGesture.gestureType = GestureType.Drag;
				}
			} else if (touchGesture.gestureType == GestureType.Hold || 
			           Vector2.Distance (Input.mousePosition, touchGesture.initialMouse) < 
			           Singleton<TouchEventHandler>.instance.dragDistance && 
			           touchGesture.gestureType == GestureType.None) {
				touchGesture.gestureType = GestureType.Hold;
			} else {
				touchGesture.gestureType = GestureType.None;
			}
		}
		return touchGesture;
	}
}
