using UnityEngine;

public class DisableCameraZoom : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Locks the camera as soon as this object starts. Nothing here unlocks it.
		Singleton<TouchEventHandler>.instance.lockCamera = true;
	}
}
