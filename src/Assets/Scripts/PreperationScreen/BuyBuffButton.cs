/*
 * Buy button for the boost, set up for gold or premium. On a tap it plays the button sound, shows
 * the assigned confirmation box and passes its isPremium flag to BoostConfirmation, which BuyBoost
 * reads when the purchase is confirmed.
 */
using UnityEngine;

public class BuyBuffButton : MonoBehaviour {
	public bool isPremium;
	public GameObject confirmationBox;
	
	private void Start () {
		Debug.Log (gameObject.name + isPremium);
		Singleton<TouchEventHandler>.instance.TouchEvent += BuyBoostPress;

	}
	
	private void BuyBoostPress (TouchGesture tg) {
		if (gameObject == tg.gameObject && tg.gestureType == GestureType.Tap) {
			AudioManager.Play(AudioName.Effects_Button);
			int playerLevel = Singleton<PlayerProgress>.instance.Level;
			int cost = Mathf.FloorToInt(playerLevel/3f)*2+2;
		
			confirmationBox.SetActive(true);
			Singleton<BoostConfirmation>.instance.SetDescriptionLabel(isPremium);

		
		}
	}

	private void OnDestroy () {
		if (Singleton<TouchEventHandler>.instance != null) {
			Singleton<TouchEventHandler>.instance.TouchEvent -= BuyBoostPress;
		}
	}
}
