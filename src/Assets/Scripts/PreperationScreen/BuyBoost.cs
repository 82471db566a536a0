/*
 * Confirm button of the boost dialog. On a tap it computes a level-based price and charges premium
 * or gold according to the flag set in BoostConfirmation. If the charge succeeds it adds the boost
 * through GlobalBuffScreen; if it fails it highlights the lacking currency. It then hides the
 * dialog whether or not the purchase went through.
 */
using UnityEngine;

public class BuyBoost : MonoBehaviour {

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += ConfirmPress;

	}
	private void ConfirmPress (TouchGesture tg) {
		if (gameObject == tg.gameObject && tg.gestureType == GestureType.Tap) {
			AudioManager.Play(AudioName.Effects_Button);
			int playerLevel = Singleton<PlayerProgress>.instance.Level;
			// The premium price rises by 2 every three levels. At level 7, FloorToInt(2.33) = 2,
			// so the cost is 2*2+2 = 6 premium; the gold price is cost*110, here 660.
			int cost = Mathf.FloorToInt(playerLevel/3f)*2+2;
			Debug.Log ("Hef: " + Singleton<PlayerProgress>.instance.Premium);
			Debug.Log ("Hef: " + Singleton<PlayerProgress>.instance.Gold);
			if (Singleton<BoostConfirmation>.instance.isPremium) {
				if (Singleton<PlayerProgress>.instance.Premium >= cost) {
					AudioManager.Play(AudioName.Buy_Buff);
					Singleton<PlayerProgress>.instance.Premium -= cost;
					Singleton<GlobalBuffScreen>.instance.AddBoost();
				}else { 
					AudioManager.Play(AudioName.Effects_Impossible);
					DisplayPremium.instance.startHighlight();
				}
				
			} else {
				if (Singleton<PlayerProgress>.instance.Gold >= cost * 110) {
					AudioManager.Play(AudioName.Buy_Buff);
					Singleton<PlayerProgress>.instance.Gold -= cost * 110;
					Singleton<GlobalBuffScreen>.instance.AddBoost();
				} else {
					AudioManager.Play(AudioName.Effects_Impossible);
					DisplayGold.instance.startHighlight();
				}
			}

			transform.parent.parent.gameObject.SetActive(false);

		}
	}

	private void OnDestroy () {
		if (Singleton<TouchEventHandler>.instance != null) {
			Singleton<TouchEventHandler>.instance.TouchEvent -= ConfirmPress;
		}
	}
}
