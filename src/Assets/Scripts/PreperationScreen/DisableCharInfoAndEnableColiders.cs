/*
 * Close control for the character info panel. On a tap it plays the map sound, hides its own
 * object, passes false for the selected tab to HeroManagerPro.SetTabCollidersInactive and turns
 * the chosen-hero display collider back on.
 */
using UnityEngine;

public class DisableCharInfoAndEnableColiders : MonoBehaviour {

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;

	}
	
	private void TouchHandler (TouchGesture touchGesture) {

		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			AudioManager.Play (AudioName.Effects_Map);
			gameObject.SetActive(false);
			HeroManagerPro.instance.SetTabCollidersInactive (HeroManagerPro.instance.selectedTab, false);
			HeroManagerPro.instance.SetChosenHeroDisplayColliderActiveness (true);
		}
	}
}
