/*
 * At Start, turns touch zoom on or off according to the serialized isTrue flag.
 */
using UnityEngine;

public class ZoomEnabled : MonoBehaviour {
	[SerializeField] private bool isTrue;
	private void Start () {
		if (isTrue) {
			Singleton<TouchEventHandler>.instance.EnableZoom();
		} else {
			Singleton<TouchEventHandler>.instance.DisableZoom();
		}

	}

}
