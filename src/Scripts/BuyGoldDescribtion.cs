/*
 * Shows a gold offer as "+amount gold" with its premium price. When tapped, it stores amount and
 * cost on ConfirmationsManager and sends a gold-type confirmation text. The localized strings and
 * the language flag are cached in Start and reused by the tap handler. The handler is also
 * subscribed in Start, so it only runs after they are set.
 */
using UnityEngine;

public class BuyGoldDescribtion : MonoBehaviour {
	[SerializeField] private int amount;
	[SerializeField] private int cost;
	private UILabel describtionLabel;
	private UILabel costLabel;
	private string gold;
	private string premium;
	private bool english;
	
	private void Awake(){
		describtionLabel = transform.GetChild(1).GetComponent<UILabel>();
		// The cost label sits at child index 3; child 2 is not read here.
		costLabel = transform.GetChild(3).GetComponent<UILabel>();
	}
	
	private void Start(){
		gold = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Gold);
		premium = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Premium);
		english = RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English;
		
		describtionLabel.text = "+" + amount + " " + gold;
		costLabel.text = cost + " " + premium + (english && cost > 1 ? "s": string.Empty);
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}
	
	
	
	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap){
			ConfirmationsManager.instance.cost = cost;
			ConfirmationsManager.instance.amount = amount;
			// Example: amount 500 and cost 2 in English give "500 " + gold + "\n\nFor: 2 " +
			// premium + "s".
			ConfirmationsManager.instance.ChangeDescribtion(amount + " " + gold + "\n\nFor: " + cost + " " + premium + (english && cost > 1 ? "s": string.Empty), ConfirmationsManager.ConfirmationTypes.gold);
		}
	}

	private void OnDestroy(){
		if(TouchEventHandler.instance != null){
			TouchEventHandler.instance.TouchEvent -= TouchHandler;
		}
	}

}
