/*
 * Writes a one-line prompt for resetting the selected hero's resting time. It joins a localized
 * prefix, the cost from that hero's unit info and the premium currency name.
 */
using UnityEngine;

public class BuyRestingTimeResetDescribtion : MonoBehaviour {

	private UILabel label;
	
	private void Awake(){
		label = GetComponent<UILabel>();
	}
	
	private void Start(){
		// Read once in Start, so the label does not follow later changes of the selected hero or
		// its cost.
		int cost = HeroManagerPro.instance.selectedHero.unitInfo.RestingTimeResetCost();
		string premium = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Premium);
		bool english = RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English;
		string resetText = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Resting_Reset);
		// English with a cost above 1 ends in "s."; every other case ends in ".".
		label.text = resetText + cost + " " + premium + (english && cost > 1 ? "s.": ".");
	}

}
