/*
 * Quits the application when this object receives a tap gesture; other gestures and other objects
 * are ignored.
 */
using UnityEngine;

public class ExitGameButton : MonoBehaviour 
{
	GameObject owner;
	// Use this for initialization
	void Start () 
	{
		owner = gameObject;
		Singleton<TouchEventHandler>.instance.TouchEvent += Clicked;
	}
	
	void Clicked(TouchGesture g)
	{
		if(g.gameObject == owner)
			if(g.gestureType == GestureType.Tap)
		{
			Application.Quit();
		}
	}
}
