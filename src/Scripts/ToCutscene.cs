/*
 * Listens to touch events and, when its own object is tapped, asks SceneManager to load the
 * "IntroVideo" scene.
 */
using UnityEngine;

public class ToCutscene : MonoBehaviour {

	GameObject owner;

	// Use this for initialization
	void Start () {
		owner = gameObject;
		Singleton<TouchEventHandler>.instance.TouchEvent += Clicked;
	}

	void Clicked (TouchGesture g) {
		if (g.gameObject == owner && g != null)
			if (g.gestureType == GestureType.Tap)
				Singleton<SceneManager>.instance.ChangeScene("IntroVideo");
	}
}
