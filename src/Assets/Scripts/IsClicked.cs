/*
 * Logs a message naming this object whenever it is tapped, by listening to the shared touch event.
 */
using UnityEngine;

public class IsClicked : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}
	
	private void TouchHandler(TouchGesture touchGesture)
	{
		if (this.gameObject == touchGesture.gameObject && 
		    touchGesture.gestureType == GestureType.Tap)
		{
			Debug.Log(gameObject + " is clicked");
		}
	}
}
