/*
 * On a tap, plays the button sound, activates every object in the activate list, then deactivates
 * every object in the Disable list.
 */
using UnityEngine;
using System.Collections.Generic;
public class ActivateAndDisable : MonoBehaviour {

	[SerializeField]
	private List<GameObject> activate = new List<GameObject>();
	[SerializeField]
	private List<GameObject> Disable = new List<GameObject>();
	// Use this for initialization
	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}

	void TouchHandler(TouchGesture touchGesture)
	{
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
		    foreach(GameObject go in activate)
			{
				go.SetActive(true);
			}
			// Disabling runs last, so an object listed in both ends up inactive.
			foreach(GameObject go in Disable)
			{
				go.SetActive(false);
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
