/*
 * On a tap, plays the button sound and makes the HeroPro on this object HeroManagerPro's selected
 * hero, which actions such as BuyRestingTimeReset then act on.
 */
using UnityEngine;

public class GetUnitInfoFromClickedHero : MonoBehaviour {

	private Metric preparationScreen;

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;

	}
	
	private void TouchHandler (TouchGesture touchGesture) {

		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			AudioManager.Play(AudioName.Effects_Button);
			HeroManagerPro.instance.selectedHero = transform.GetComponent<HeroPro>();
		}
	}
}
