/*
 * Tapping this object asks the scene manager to change to the FennotraMP scene; other gestures do
 * nothing.
 */
using UnityEngine;

public class MultiplayerButton : MonoBehaviour 
{
	GameObject owner;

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
				Singleton<SceneManager>.instance.ChangeScene("FennotraMP");
			}
	}
}
