/*
 * Reveals queued upgrade rewards, one slot per frame. AddUnlock queues upgrade types and
 * ShowUnlocks sets stage to 0. Update then calls CreateUpgrade each frame until every queued
 * upgrade has filled its slot, when stage moves to 1 and the work stops. The counter indexes the
 * queue and all five parallel UI lists at once, so each list needs at least as many entries as
 * there are queued upgrades.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unlocks : Singleton<Unlocks> 
{
	public bool showingIcons = false;
	/// <summary>
	/// Index of the next slot to fill; it is only ever incremented.
	/// </summary>
	private int unlockCounter = 0;
	/// <summary>
	/// -1 is idle, 0 fills slots, and 1 or more means finished; only 0 does work in Update.
	/// </summary>
	private int stage = -1;

	private List<VictoryScreen.UpgradeType> upgradesToShow = new List<VictoryScreen.UpgradeType>();

	public List<GameObject> unlockObjects = new List<GameObject>();
	public List<UILabel> unlockLabels = new List<UILabel>();
	public List<UISprite> unlockSprites = new List<UISprite>();
	public List<UISprite> unlockTypes = new List<UISprite>();
	public List<GameObject> typeObjects = new List<GameObject>();

	void Start()
	{
		// All slots start hidden and are revealed one at a time by CreateUpgrade.
		foreach (GameObject go in unlockObjects) 
		{
			go.SetActive(false);	
		}

	}

	void Update()
	{
		switch (stage) 
		{
		case 0: CreateUpgrade(); break;
		default: break;
		}
	}

	public void AddUnlock(VictoryScreen.UpgradeType upgrade)
	{
		upgradesToShow.Add(upgrade);
	}

	public void ShowUnlocks()
	{
		stage = 0;
	}

	private void CreateUpgrade()
	{
		// With nothing queued, the stage advances at once and no slot is shown.
		if(upgradesToShow.Count == 0)
		{
			stage += 1;
			return;
		}

		unlockObjects[unlockCounter].SetActive(true);
		// Class unlocks show the portrait with the new-class label and hide the type badge. Unit
		// unlocks keep the badge, set it to the plus icon and use the extra-unit label.
		// GlobalBoost shows the boost icon with the Warsong label and hides the badge.
		switch(upgradesToShow[unlockCounter])
		{
		case VictoryScreen.UpgradeType.Class_Archer: unlockSprites[unlockCounter].spriteName = "UiPortraitCharArcher"; typeObjects[unlockCounter].SetActive(false);  unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_NewClass); break;
		case VictoryScreen.UpgradeType.Class_Berserker: unlockSprites[unlockCounter].spriteName = "UiPortraitCharBerserker"; typeObjects[unlockCounter].SetActive(false); unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_NewClass);  break;
		case VictoryScreen.UpgradeType.Class_Juggernaut: unlockSprites[unlockCounter].spriteName = "UiPortraitCharJuggernaut"; typeObjects[unlockCounter].SetActive(false); unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_NewClass); break;
		case VictoryScreen.UpgradeType.Class_ShieldMaiden: unlockSprites[unlockCounter].spriteName = "UiPortraitCharShieldMaiden"; typeObjects[unlockCounter].SetActive(false);  unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_NewClass); break;
		case VictoryScreen.UpgradeType.Class_Warbringer: unlockSprites[unlockCounter].spriteName = "UiPortraitCharWarbringer"; typeObjects[unlockCounter].SetActive(false); unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_NewClass);  break;
		case VictoryScreen.UpgradeType.Unit_Archer: unlockSprites[unlockCounter].spriteName = "UiPortraitCharArcher"; unlockTypes[unlockCounter].spriteName = "UiStatIconPlus"; unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_ExtraUnit); break;
		case VictoryScreen.UpgradeType.Unit_Berserker: unlockSprites[unlockCounter].spriteName = "UiPortraitCharBerserker"; unlockTypes[unlockCounter].spriteName = "UiStatIconPlus"; unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_ExtraUnit); break;
		case VictoryScreen.UpgradeType.Unit_Juggernaut: unlockSprites[unlockCounter].spriteName = "UiPortraitCharJuggernaut"; unlockTypes[unlockCounter].spriteName = "UiStatIconPlus"; unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_ExtraUnit); break;
		case VictoryScreen.UpgradeType.Unit_ShieldMaiden: unlockSprites[unlockCounter].spriteName = "UiPortraitCharShieldMaiden"; unlockTypes[unlockCounter].spriteName = "UiStatIconPlus"; unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_ExtraUnit); break;
		case VictoryScreen.UpgradeType.Unit_Warbringer: unlockSprites[unlockCounter].spriteName = "UiPortraitCharWarbringer"; unlockTypes[unlockCounter].spriteName = "UiStatIconPlus"; unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_ExtraUnit); break;
		case VictoryScreen.UpgradeType.GlobalBoost: unlockSprites[unlockCounter].spriteName = "UiStatIconAllAroundBoost"; unlockLabels[unlockCounter].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Prep_Warsong); typeObjects[unlockCounter].SetActive(false); break;
		// Other types only activate the slot, leaving its sprite and label as they were.
		default: unlockObjects[unlockCounter].SetActive(true); break;
		}

		unlockCounter += 1;

		// Example: with two upgrades, the first frame fills slot 0 and the counter becomes 1. The
		// second frame fills slot 1 and the counter reaches 2, which ends the stage.
		if(unlockCounter >= upgradesToShow.Count)
		{
			stage += 1;
		}
	}
}
