/*
 * Handles taps on this object through the shared touch event: if any friendly units exist it plays
 * the button sound and opens the hero boosts store page, otherwise it shows the warning object.
 */
using UnityEngine;

public class GoToHeroXPBoostsMain : MonoBehaviour {

	[SerializeField]
	private GameObject warning;

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;

	}
	
	private void TouchHandler (TouchGesture touchGesture) {

		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			if (UnitManager.GetAllFriendlyUnits ().Count > 0) {
				AudioManager.Play(AudioName.Effects_Button);
				StoreManager.SwitchToHeroBoostsPage();
			} else {
				warning.SetActive(true);
			}
		}
	}
}
