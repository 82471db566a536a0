/*
 * Tracks the portrait frames of the battle slots. Start registers the static instance and collects
 * the UISprite on the first child of each slot. It then marks the first NumUnitsForBattle frames
 * with the empty-slot sprite, forcing six on the PremiumShop scene. HighlightFreeSlots, run as a
 * coroutine, tints those empty frames red for 0.3 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DisplayFreeSlotsForBattle : MonoBehaviour {

	public static DisplayFreeSlotsForBattle instance;
	private List<UISprite> frames = new List<UISprite>();
	private void Start () {

		instance = this;

		for (int i=0; i<transform.childCount; i++) {
			foreach (Transform child in transform) {
				frames.Add(child.GetChild(0).GetComponent<UISprite>() );
			}
		}


		if (Application.loadedLevelName=="PremiumShop") {
			Singleton<PlayerProgress>.instance.NumUnitsForBattle = 6;
		}
		for (int i=0; i<Singleton<PlayerProgress>.instance.NumUnitsForBattle; i++) {
			frames[i].spriteName = "UiPortraitFrameBasicNoPortraitSilouette";

		}

	}
	public IEnumerator HighlightFreeSlots() {
		foreach (UISprite frame in frames) {
			if (frame.spriteName == "UiPortraitFrameBasicNoPortraitSilouette") {
				frame.color = Color.red;
			}
		}
		yield return new WaitForSeconds(0.3f);

		foreach (UISprite frame in frames) {
			// Only frames that are red are reset, so other tints are left alone.
			if (frame.color == Color.red) {
				frame.color = Color.white;
			}
		}
	}
}
