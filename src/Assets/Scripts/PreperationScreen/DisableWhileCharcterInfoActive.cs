/*
 * On Awake, gathers the BoxCollider of each direct child, plus those of the back and next buttons,
 * into a private list. A child without a collider adds a null entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisableWhileCharcterInfoActive : MonoBehaviour {

	private List<BoxCollider> boxColiders = new List<BoxCollider>();
	[SerializeField] private GameObject backButton;
	[SerializeField] private GameObject nextButton;

	private void Awake () {
		foreach (Transform child in transform.gameObject.transform) {
			boxColiders.Add (child.GetComponent<BoxCollider>());
		}
		boxColiders.Add(backButton.GetComponent<BoxCollider>());
		boxColiders.Add(nextButton.GetComponent<BoxCollider>());

	}
}
