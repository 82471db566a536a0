/*
 * On a tap, or on a drag released over this object, it plays the button sound and shows the archer
 * tab page. It also highlights the archer tab button and records Archer as the selected tab on
 * HeroManagerPro.
 */
using UnityEngine;

public class GoToArcherTab : MonoBehaviour {
	
	void Start () {	
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}
	
	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject){
			if(touchGesture.gestureType == GestureType.Tap)SwitchTab();
			// A DragRelease counts only when both the gesture object and the hover object are this
			// one.
			if(touchGesture.gestureType == GestureType.DragRelease && touchGesture.hoverGameObject == this.gameObject)SwitchTab();
		}
	}
	
	void SwitchTab(){
			AudioManager.Play(AudioName.Effects_Button);
			TabManager.SwitchToArcherTab();
			HighlightHeroTabsManager.HighlightTabArcher();
			HeroManagerPro.instance.selectedTab = UnitInfo.UnitType.Archer;
	}
}
