/*
 * Shows a premium-currency offer, priced in dollars for English and in kroner for any other
 * language. On a tap it hands amount and cost to ConfirmationsManager, with a localized store text
 * as the premium confirmation. The ConfirmationsManager reference is cached in Start, but the tap
 * handler is subscribed in Awake. A tap can therefore only be handled once Start has run.
 */
using UnityEngine;

public class BuyPremiumDescribtion : MonoBehaviour {

	[SerializeField] private int amount;
	[SerializeField] private int cost;
	private UILabel describtionLabel;
	private UILabel costLabel;
	private ConfirmationsManager cm;
	private string premium;
	private string dkCost;
	private string usCost;
	private bool english;
	
	private void Awake(){
		describtionLabel = transform.GetChild(1).GetComponent<UILabel>();
		costLabel = transform.GetChild(3).GetComponent<UILabel>();
		TouchEventHandler.instance.TouchEvent += TouchHandler;
	}
	
	private void Start(){
		
		cm = ConfirmationsManager.instance;
		usCost = "$" + cost;
		// Example: cost 5 gives floor(30.16) = 30, which passes the check, so the label is
		// floor(5*6) = "30kr". Cost 0 gives 0, which fails the check, so the label is "6kr".
		dkCost = Mathf.FloorToInt(cost*6.0320544f) >= 6 ? Mathf.FloorToInt(cost*6f).ToString() + "kr" : "6kr";
		english = RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English;
		premium = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Premium);
		// Here the plural "s" depends on amount, not on cost.
		describtionLabel.text = "+" + amount + " " + premium + (english && amount > 1 ? "s": string.Empty);
		costLabel.text = english ? usCost : dkCost;
	}
	
	
	
	private void TouchHandler(TouchGesture touchGesture){
		if(this.gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap){
			cm.amount = amount;
			cm.cost = cost;
			cm.ChangeDescribtion(RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Fake_Store), ConfirmationsManager.ConfirmationTypes.premium);

		}
	}

	private void OnDestroy(){
		if(TouchEventHandler.instance != null){
			TouchEventHandler.instance.TouchEvent -= TouchHandler;
		}
	}
}
