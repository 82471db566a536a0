/*
 * Colours its object by the gesture reported for it (red for tap, green for hold, blue for drag,
 * yellow for release, grey otherwise) and follows the pointer while dragged.
 */
using UnityEngine;

public class InteractionTestScript : MonoBehaviour
{
	private Vector3 startPositionDifference = Vector3.zero;

	void Start(){
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchEvent;
	}

	private void TouchEvent (TouchGesture touchGesture){
		if(gameObject == touchGesture.gameObject){
				if(touchGesture.gestureType == GestureType.Tap){
					Tap();
				}else if(touchGesture.gestureType == GestureType.Hold){
					Hold(touchGesture);
				}else if(touchGesture.gestureType == GestureType.Drag){
					Drag(touchGesture);
				}else if(touchGesture.gestureType == GestureType.DragRelease){
					DragRelease(touchGesture);
				}else{
					renderer.material.color = Color.gray;
				}
		}
	}

	private void Tap(){
		renderer.material.color = Color.red;
	}
	
	private void Hold(TouchGesture touchGesture){
		renderer.material.color = Color.green;
	}
	
	private void Drag(TouchGesture touchGesture){
		// Zero means no offset has been captured yet. The offset is taken on the first drag frame
		// and cleared on release. Example: a start of (2,0,0) with the object at (1,0,0) gives an
		// offset of (1,0,0), so a pointer at (5,0,0) puts the object at (4,0,0).
		if(startPositionDifference == Vector3.zero){
			startPositionDifference = touchGesture.GetStartPosition() - gameObject.transform.position;
		}
		
		renderer.material.color = Color.blue;
		transform.position = touchGesture.GetPosition() - startPositionDifference;
	}
	
	private void DragRelease(TouchGesture touchGesture){
		renderer.material.color = Color.yellow;
		startPositionDifference = Vector3.zero;
	}
}
