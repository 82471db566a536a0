/*
 * When this object is tapped, it finds the scene's credits screens and shows the first one found.
 * If there are none, it logs an error.
 */
using UnityEngine;

public class CreditsButton : MonoBehaviour 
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
			CreditsScreen[] csArray = FindObjectsOfType(typeof(CreditsScreen)) as CreditsScreen[];
			if(csArray.Length == 0)
			{
				Debug.LogError("No credits plane in scene!");
				return;
			}
			CreditsScreen cs = csArray[0];
			cs.OnVisible();
		}
	}
}
