/*
 * On a tap of this object, plays the button sound and makes the hero selection page the only
 * active HeroXPBoostsManager page.
 */
using UnityEngine;

public class GoToHeroSelection : MonoBehaviour {
	
	void Start () {	
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}
	
	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap){
			AudioManager.Play(AudioName.Effects_Button);
			HeroXPBoostsManager.SwitchToHeroSelectionPage();
		}
	}
}
