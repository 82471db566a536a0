/*
 * Generic tap handler that enables every box collider in the activate list and then disables every
 * one in the deactivate list. A collider listed in both ends up disabled because deactivation runs
 * second.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderHandler : MonoBehaviour {
	
	[SerializeField]
	private List<BoxCollider> activate;
	[SerializeField]
	private List<BoxCollider> deactivate;

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += OnTouch;
	
	}

	private void OnTouch (TouchGesture tg) {
		if (gameObject == tg.gameObject && tg.gestureType == GestureType.Tap) {
			// A null list is skipped, and an empty list does nothing.
			if (!ReferenceEquals(activate, null)) {
				for (int i = 0; i < activate.Count; i++) {
					activate[i].enabled = true;
				}
			}
			
			if (!ReferenceEquals(deactivate, null)) {
				for (int i = 0; i < deactivate.Count; i++) {
					deactivate[i].enabled = false;
				}
			}
		}
	}

	private void OnDestroy () {
		if (Singleton<TouchEventHandler>.instance != null) {
			Singleton<TouchEventHandler>.instance.TouchEvent -= OnTouch;
		}
	}
}
