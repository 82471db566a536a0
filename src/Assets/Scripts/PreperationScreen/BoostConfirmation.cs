/*
 * Singleton confirmation dialog for buying a boost. SetDescriptionLabel stores whether the pending
 * purchase uses premium currency, which BuyBoost reads, and shows the matching localized header.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class BoostConfirmation : Singleton<BoostConfirmation> {
	private UILabel headerLabel;
	[HideInInspector] public bool isPremium;

	private void Awake () {
		// The header label must stay the third child in the hierarchy.
		headerLabel = transform.GetChild(2).GetComponent<UILabel>();
	}
	public void SetDescriptionLabel (bool isPremium) {
		this.isPremium = isPremium;
		if (isPremium) {
			headerLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Prep_GlobalConfirmationPremium);
		} else {
			headerLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Prep_GlobalConfirmationGold);		
		}
	}

	
}
