/*
 * Fills a boost offer's description and price labels from the battle count and cost set in the
 * inspector. When this object is tapped, it plays the button sound and copies both numbers into
 * the HeroXPBoostsManager singleton for a later step to read. The touch handler is subscribed in
 * Awake and removed in OnDestroy, so TouchEventHandler.instance must already exist when Awake
 * runs.
 */
using UnityEngine;

public class BuyBoostSelectedHeroesDescribtion : MonoBehaviour {

	[SerializeField] private int battles;
	[SerializeField] private int cost;
	private UILabel describtionLabel;
	private UILabel costLabel;
	
	private void Awake(){
		// Child index 1 holds the description label and child 2 holds the cost label, so
		// reordering the children swaps or breaks them.
		describtionLabel = transform.GetChild(1).GetComponent<UILabel>();
		costLabel = transform.GetChild(2).GetComponent<UILabel>();
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}
	
	private void Start(){
		string premium = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Premium);
		bool english = RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English;
		// Example: a cost of 3 in English gives "3 " + premium + "s"; a cost of 1, or any other
		// language, gets no "s".
		costLabel.text = cost + " " + premium + (english && cost > 1 ? "s": string.Empty);
		if(english)
			describtionLabel.text = "Select heroes\nto boost the next\n" + battles + " battles.";
		else
			describtionLabel.text = "Vælg helte\nat booste de næste\n" + battles + " kampe.";
	}
	
	
	
	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap){
			AudioManager.Play(AudioName.Effects_Button);
			HeroXPBoostsManager.instance.battles = battles;
			HeroXPBoostsManager.instance.cost = cost;
		}
	}

	private void OnDestroy(){
		if(TouchEventHandler.instance != null){
			TouchEventHandler.instance.TouchEvent -= TouchHandler;
		}
	}
}
