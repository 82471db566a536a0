/*
 * On a tap it plays the button sound, disables one box collider and shows one object. Either
 * serialized reference may be left unset, and that step is then skipped.
 */
using UnityEngine;

public class ActivateAndDisableCollider : MonoBehaviour {
	[SerializeField]
	private GameObject activate;
	[SerializeField]
	private BoxCollider deactivate;
	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;


	}
	
	private void TouchHandler (TouchGesture touchGesture) {
		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			AudioManager.Play(AudioName.Effects_Button);
			if (deactivate) {
				deactivate.enabled = false;
			}
            if (activate) {
				activate.SetActive(true);

			}
        }
    }
}
