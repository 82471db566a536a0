/*
 * Fills a grid of unlock rows for one unit, where each child of this object supplies an icon and a
 * label collected in order on Awake. ShowUnlocks gives each row an active-ability, health,
 * passive-upgrade or movement-point entry according to its index. It then greys out every row
 * whose unlock level the unit has not yet reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitUnlocks : Singleton<UnitUnlocks>
{
	/// <summary>
	/// These are parallel lists: index i in both refers to the same row, the i-th child of this
	/// transform.
	/// </summary>
	List<UISprite> unlockIcons = new List<UISprite>();
	List<UILabel> unlockDescriptions = new List<UILabel>();

	void Awake()
	{
		Debug.Log(Singleton<UnitUnlocks>.instance);
		foreach(Transform t in transform) 
		{
			// Each child must have at least three children, with the UISprite at index 1 and the
			// UILabel at index 2.
			unlockIcons.Add(t.GetChild(1).GetComponent<UISprite>());
			unlockDescriptions.Add(t.GetChild(2).GetComponent<UILabel>());
		}
	}

	public void ShowUnlocks(UnitInfo unit)
	{
		// Rows map by index: 0, 3 and 7 are the active ability and its two upgrades, 1, 4 and 6
		// are health, 2 and 5 the passive upgrade, and 8 movement points. Rows past 8 keep their
		// previous icon and text, and only their tint changes.
		for (int i = 0; i < unlockIcons.Count; i++) 
		{
			switch(i) 
			{
				case 0: case 3: case 7:
					ShowActive(unit.type, unit.Level, i);
				break;
				case 1: case 4: case 6:
					unlockIcons[i].spriteName = "UiStatIconHealth";
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_Health);
				break;
				case 2: case 5:
					ShowPassiveUpgrade(unit.type, unit.Level, i);
				break;
				case 8:
					unlockIcons[i].spriteName = "UiStatIconActionPoints";
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_MovementPoints);
				break;
			}
			// Row i unlocks at level i+2, so a level 4 unit has rows 0 to 2 white and row 3 onward
			// grey.
			if(unit.Level < i+2)
				unlockIcons[i].color = new Color(90f/255f, 90f/255f, 90f/255f);
			else 
				unlockIcons[i].color = Color.white;
		}
	}

	void ShowActiveUnlock(UnitInfo.UnitType type, int level, int i)
	{
		ChooseIconForActive(type,i);
	}

	/// <summary>
	/// The icon depends on unit type, while the text is the same passive-upgrade string for every
	/// type. A type outside the five listed keeps its previous sprite.
	/// </summary>
	void ShowPassiveUpgrade(UnitInfo.UnitType type, int level, int i)
	{
		switch (type) 
		{
			case UnitInfo.UnitType.Archer:
				unlockIcons[i].spriteName = "UiAbilityIconArcherArmorPiercingArrow";
			break;
			case UnitInfo.UnitType.Berserker:
				unlockIcons[i].spriteName = "UiAbilityIconBerserkerUnendingRage";
			break;
			case UnitInfo.UnitType.Juggernaut:
				unlockIcons[i].spriteName = "UiAbilityIconJuggernautDecimateArmor";
			break;
			case UnitInfo.UnitType.ShieldMaiden:
				unlockIcons[i].spriteName = "UiAbilityIconShieldMaidenIntercept";
			break;
			case UnitInfo.UnitType.WarBringer:
				unlockIcons[i].spriteName = "UiAbilityIconWarbringerFear";
			break;
		}
		unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_PassiveUpgrade);
	}

	/// <summary>
	/// Delegates to ChooseIconForActive with the row index, which sets both the icon and the text.
	/// </summary>
	void ShowActive(UnitInfo.UnitType type, int level, int i)
	{
		ChooseIconForActive(type,i);
	}

	/// <summary>
	/// The sprite depends only on unit type, and the row index picks the text: 0 gives the base
	/// ability, 3 the first upgrade, and any other index (7 from ShowUnlocks) the second upgrade.
	/// An unlisted type leaves both unchanged.
	/// </summary>
	void ChooseIconForActive(UnitInfo.UnitType type, int i)
	{
		switch (type) 
		{
			case UnitInfo.UnitType.Archer:
				unlockIcons[i].spriteName = "UiAbilityIconArcherBurningArrow";
				if(i == 0)
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_FireArrow);
				else if(i == 3)
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_FireArrowUpgrade1);
				else 
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_FireArrowUpgrade2);
			break;
			case UnitInfo.UnitType.Berserker:
				unlockIcons[i].spriteName = "UiAbilityIconBerserkerWhirlwind";
				if(i == 0)
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_Whirlwind);
				else
					if(i == 3)
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_WhirlwindUpgrade1);
					else 
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_WhirlwindUpgrade2);
			break;
			case UnitInfo.UnitType.Juggernaut:
				unlockIcons[i].spriteName = "UiAbilityIconJuggernautCharge";
				if(i == 0)
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_Charge);
				else
					if(i == 3)
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_ChargeUpgrade1);
					else 
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_ChargeUpgrade2);
			break;
			case UnitInfo.UnitType.ShieldMaiden:
				unlockIcons[i].spriteName = "UiAbilityIconShieldMaidenKnockback";
				if(i == 0)
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_Disorientation);
				else
					if(i == 3)
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_DisorientationUpgrade1);
					else 
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_DisorientationUpgrade2);
			break;
			case UnitInfo.UnitType.WarBringer:
				unlockIcons[i].spriteName = "UiAbilityIconWarbringerEncourage";
				if(i == 0)
					unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_Inspire);
				else
					if(i == 3)
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_InspireUpgrade1);
					else 
						unlockDescriptions[i].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unlocks_InspireUpgrade2);
			break;
		}
	}


}
