/*
 * On a tap of this object, plays the button sound and shows only the berserker page through
 * TabManager. The tab highlight and the selected tab are left unchanged.
 */
using UnityEngine;

public class GoToBerserkerTab : MonoBehaviour {
	
	void Start () {	
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}
	
	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap){
			AudioManager.Play(AudioName.Effects_Button);
			TabManager.SwitchToBerserkerTab();
		}
	}
}
