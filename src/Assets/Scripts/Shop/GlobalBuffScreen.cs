/*
 * Singleton screen for the level-based global boost. When UnitManager reports that units are
 * loaded, it picks the attack, health and armor bonuses for the player's level and writes them,
 * with the premium and gold prices, to labels. It then shows either the buy buttons or the bought
 * marker, depending on whether any friendly unit already carries a PrepBuff passive. BuyBoost
 * calls AddBoost after payment to give the level's PrepBuff ability to every friendly unit and
 * save. UpdateButtons greys out and disables the buy buttons the player cannot afford.
 */
using UnityEngine;

public class GlobalBuffScreen : Singleton<GlobalBuffScreen> {
	/// <summary>
	/// These bonus values are set when units finish loading and are shown on the labels.
	/// </summary>
	[HideInInspector] public int minAttackBoost;
	[HideInInspector] public int maxAttackBoost;
	[HideInInspector] public int healthBoost;
	[HideInInspector] public int armorBoost;

	private UILabel attackLabel;
	private UILabel healthLabel;
	private UILabel armorLabel;

	[SerializeField] private GameObject buyGoldButton;
	[SerializeField] private GameObject buyPremiumButton;
	[SerializeField] private GameObject boughtObject;
	[SerializeField] private UILabel goldLabel;
	[SerializeField] private UILabel premiumLabel;

	[SerializeField] private GameObject info;

	private void Awake (){
		// The labels are found by fixed child indices, so the hierarchy order must not change.
		attackLabel = transform.GetChild(2).GetChild(2).GetChild(1).GetComponent<UILabel>();
		healthLabel = transform.GetChild(2).GetChild(2).GetChild(3).GetComponent<UILabel>();
		armorLabel = transform.GetChild(2).GetChild(2).GetChild(5).GetComponent<UILabel>();

		// The labels and buy buttons are filled when this event fires, not in Awake.
		Singleton<UnitManager>.instance.UnitsLoadedEvent += instance_UnitsLoadedEvent;
	}


	private void instance_UnitsLoadedEvent () {

		int playerLevel = Singleton<PlayerProgress>.instance.Level;

		// For example, level 8 gives attack +1-2, health +3 (level 4 or more) and armor +1 (level
		// 7 or more), while level 15 gives +2-5, +4 and +1.
		if (playerLevel < 10) {
			minAttackBoost = 1;
			maxAttackBoost = 2;
			armorBoost = 0;
			if (Singleton<PlayerProgress>.instance.Level < 4 ) {
				healthBoost = 2;
			} else {
				healthBoost = 3;
				
			}
			if (Singleton<PlayerProgress>.instance.Level >= 7) {
				armorBoost = 1;
			}
		} else {
			minAttackBoost = 2;
			armorBoost = 1;
			if (playerLevel < 14) {
				maxAttackBoost = 3;
				healthBoost = 3;
			} else {
				maxAttackBoost = 5;
				healthBoost = 4;
			}
		}

		attackLabel.text = "+" + minAttackBoost + "-" + maxAttackBoost;
		healthLabel.text = "+" + healthBoost.ToString();
		armorLabel.text = "+" + armorBoost.ToString();

		// This is the same price formula as in BuyBoost: level 12 gives 4*2+2 = 10 premium and
		// 1100 gold.
		int cost = Mathf.FloorToInt(playerLevel/3f)*2+2;
		premiumLabel.text = cost.ToString();
		goldLabel.text = (cost * 110).ToString();

		// A boost bought earlier hides both buy buttons and the info object and shows the bought
		// marker instead.
		if (IsPrepBuffExisting() == true) {
			buyGoldButton.SetActive (false);
			buyPremiumButton.SetActive (false);
			info.SetActive(false);
			boughtObject.SetActive(true);
		} else {
			buyGoldButton.SetActive (true);
			buyPremiumButton.SetActive (true);
			info.SetActive(true);
			boughtObject.SetActive(false);
		}
	}

	public void AddBoost () {
		
		int playerLevel = Singleton<PlayerProgress>.instance.Level;
		
		// The tiers use the same level thresholds (4, 7, 10, 14) as the bonus values, so level 9
		// adds PrepBuff3Ability.
		foreach (UnitInfo unit in UnitManager.GetAllFriendlyUnits()) {
			
			if (playerLevel < 4) {
				unit.passiveAbilities.Add(new PrepBuff1Ability(unit));
				
			} else if (playerLevel < 7) {
				unit.passiveAbilities.Add(new PrepBuff2Ability(unit));
				
			} else if (playerLevel < 10) {
				unit.passiveAbilities.Add(new PrepBuff3Ability(unit));
				
			} else if (playerLevel < 14) {
				unit.passiveAbilities.Add(new PrepBuff4Ability(unit));
			} else {
				unit.passiveAbilities.Add(new PrepBuff5Ability(unit));
			}
			
			// Each unit is saved after its ability is added, and player progress is saved once
			// after the loop.
			unit.SaveData();
		}
		PlayerProgress.SaveData();
	}
	/// <summary>
	/// Returns true as soon as any friendly unit has one of the five PrepBuff passives, matched by
	/// ability name, and returns false when there are no friendly units.
	/// </summary>
	private bool IsPrepBuffExisting() {
		Debug.Log (UnitManager.GetAllFriendlyUnits().Count);
		foreach (UnitInfo unit in UnitManager.GetAllFriendlyUnits()) {
			foreach (PassiveAbility unitAblity in unit.passiveAbilities) {
				if (unitAblity.abilityName == RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff1 || unitAblity.abilityName == RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff2 || unitAblity.abilityName == RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff3 || unitAblity.abilityName == RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff4 || unitAblity.abilityName == RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff5){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Greys out and disables each buy button whose price exceeds the current balance. Buttons the
	/// player can afford are left as they are.
	/// </summary>
	public void UpdateButtons() {
		int playerLevel = Singleton<PlayerProgress>.instance.Level;
		int cost = Mathf.FloorToInt(playerLevel/3f)*2+2;
		// This grey (100/255 per channel) is used for both the disabled button sprite and its
		// price label.
		Color newUISpriteColor = new Color(100.0f / 255f, 100.0f / 255f, 100.0f / 255f);

		if (Singleton<PlayerProgress>.instance.Gold < cost * 110){
			buyGoldButton.GetComponent<BoxCollider>().enabled = false;
			buyGoldButton.transform.GetChild(0).GetComponent<UISprite>().color = newUISpriteColor;
			goldLabel.color = newUISpriteColor;
		}
		if (Singleton<PlayerProgress>.instance.Premium < cost){
			buyPremiumButton.GetComponent<BoxCollider>().enabled = false;
			buyPremiumButton.transform.GetChild(0).GetComponent<UISprite>().color = newUISpriteColor;
			premiumLabel.color = newUISpriteColor;
		}

	}

}
