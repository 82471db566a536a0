/*
 * Button that spends premium currency to reset the selected hero's resting time. Start caches the
 * player's premium balance and the reset cost of the hero selected at that moment, and the tap
 * handler compares those cached values. OnEnable and OnDisable open and end a shop Metric for the
 * time the object is active.
 */
using UnityEngine;

public class BuyRestingTimeReset : MonoBehaviour {
	
	private int currentPremium;
	private int cost;
	private Metric reset;
	
	private void OnEnable () {
		reset = new Metric.Shop("RestingReset " + cost);
	}

	private void Start () {
		
		currentPremium = Singleton<PlayerProgress>.instance.Premium;
		cost = HeroManagerPro.instance.selectedHero.unitInfo.RestingTimeResetCost();
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
		
	}
	
	private void TouchHandler (TouchGesture touchGesture) {
		
		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			AudioManager.Play(AudioName.Effects_Button);
			// Each guard logs an error and abandons the tap when a required singleton or the
			// selected hero is missing.
			if (!Singleton<PlayerProgress>.instance) {
				Debug.LogError("No PlayerProgress instance!");
				return;
			}
			
			if (!HeroManagerPro.instance) {
				Debug.LogError("No HeroManagerPro instance!");
				return;
			}
			
			if (!HeroManagerPro.instance.selectedHero) {
				Debug.LogError("No selected hero!");
				return;
			}
			
			if (currentPremium >= cost) {
				HeroManagerPro.instance.selectedHero.RestingTimeReset();
				Singleton<PlayerProgress>.instance.Premium -= cost;	
			} else {
				AudioManager.Play(AudioName.Effects_Impossible);
				DisplayPremium.instance.startHighlight();
			}
		}
	}
	void OnDisable(){
		reset.End();
	}
}
