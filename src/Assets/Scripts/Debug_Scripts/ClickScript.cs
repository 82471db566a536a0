/*
 * Logs a message when this object receives a tap, hold or drag-release gesture from the shared
 * touch handler, to check that touch input reaches it.
 */
using UnityEngine;

public class ClickScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TestTouch;
	
	}

	void TestTouch(TouchGesture tg)
	{
		if(gameObject == tg.gameObject)
		{
			if(tg.gestureType==GestureType.Tap)
			{
				Debug.Log ("tapping works");
			}
			else if(tg.gestureType==GestureType.Hold)
			{
				Debug.Log ("Holding Works");
			}
			else if(tg.gestureType==GestureType.DragRelease)
			{
				Debug.Log ("DragRelease Works");
			}
		}
	}
}
