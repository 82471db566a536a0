/*
 * Generic tap handler that activates every GameObject in the activate list and then deactivates
 * every one in the deactivate list, so an object listed in both ends up inactive. A null list is
 * skipped.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameObjectHandler : MonoBehaviour {

	[SerializeField]
	private List<GameObject> activate;
	[SerializeField]
	private List<GameObject> deactivate;

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += OnTouch;
	}
	
	private void OnTouch (TouchGesture tg) {
		if (gameObject == tg.gameObject && tg.gestureType == GestureType.Tap) {
			if (!ReferenceEquals(activate, null)) {
				for (int i = 0; i < activate.Count; i++) {
					activate[i].SetActive(true);
				}
			}

			if (!ReferenceEquals(deactivate, null)) {
				for (int i = 0; i < deactivate.Count; i++) {
					deactivate[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes on destroy, checking the handler singleton first.
	/// </summary>
	private void OnDestroy () {
		if (Singleton<TouchEventHandler>.instance != null) {
			Singleton<TouchEventHandler>.instance.TouchEvent -= OnTouch;
		}
	}
}
