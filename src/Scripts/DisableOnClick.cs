/*
 * Hides its own GameObject when that object is tapped. The handler subscribes in Start and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;

public class DisableOnClick : MonoBehaviour {

	// Use this for initialization
	void Start () {
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}


	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap){
			// Deactivating does not remove the subscription; only OnDestroy does.
			this.gameObject.SetActive(false);
		}
	}

	private void OnDestroy(){
		if(TouchEventHandler.instance != null){
			TouchEventHandler.instance.TouchEvent -= TouchHandler;
		}
	}
}
