/*
 * Deactivates its GameObject on the first Start, so it shows in the editor but is hidden once play
 * begins.
 */
using UnityEngine;

public class DisableOnRuntime : MonoBehaviour {

	void Start () {
		this.gameObject.SetActive(false);
	}
}
