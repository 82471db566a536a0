/*
 * On a tap, plays the button sound, enables each box collider in the activate list, then disables
 * each one in the Disable list.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActivateAndDisableColliders: MonoBehaviour {

	[SerializeField]
	private List<BoxCollider> activate = new List<BoxCollider>();
	[SerializeField]
	private List<BoxCollider> Disable = new List<BoxCollider>();

	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}
	
	void TouchHandler(TouchGesture touchGesture)
	{
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
			foreach(BoxCollider go in activate)
			{
				go.enabled = true;
			}
			// Because this loop runs second, a collider listed in both ends up disabled.
			foreach(BoxCollider go in Disable)
			{
				go.enabled = false;
			}
		}
	}

	void OnDestroy()
	{
		if (Singleton<TouchEventHandler>.instance != null)
		{
			Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
		}
	}
}
