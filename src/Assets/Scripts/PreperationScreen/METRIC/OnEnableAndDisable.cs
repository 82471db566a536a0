/*
 * Starts a shop Metric named after this object when it is enabled and ends it when it is disabled.
 */
using UnityEngine;

public class OnEnableAndDisable : MonoBehaviour {
	private Metric shop;
	private void OnEnable () {
		shop = new Metric.Shop(gameObject.name);

	}

	void OnDisable(){
		shop.End();
	}
}
