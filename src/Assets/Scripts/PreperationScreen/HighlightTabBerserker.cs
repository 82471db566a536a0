/*
 * On a tap, plays the button sound, has HighlightHeroTabsManager highlight the Berserker tab and
 * stores Berserker as HeroManagerPro's selected tab.
 */
using UnityEngine;

public class HighlightTabBerserker : MonoBehaviour {

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;

	}
	
	private void TouchHandler (TouchGesture touchGesture) {

		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			AudioManager.Play(AudioName.Effects_Button);
			HighlightHeroTabsManager.HighlightTabBerserker();
			HeroManagerPro.instance.selectedTab = UnitInfo.UnitType.Berserker;

		}
	
	}
}
