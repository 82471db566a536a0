/*
 * Fills a character detail panel for one unit: portrait and level frame, name and type line,
 * passive and active ability panels, a stats table and an experience bar, and then hands the unit
 * to UnitUnlocks. Awake resolves every widget by fixed child index, so the prefab's child order
 * from 0 to 6 is a hard contract. Start writes the stat names and hides the panel. ShowInfo is the
 * entry point, can be called repeatedly, and builds its localized text through SetAbility,
 * UnitTypeString and DescriptionLineBreaker.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterInfoScreen : MonoBehaviour 
{
	[HideInInspector]
	public bool isShowing;

	// top background ... child 0
	// name, spec and level in top background ... child 2

	// icon in image frame  ... child 1
	UISprite icon;
	UISprite frame;

	// ability panels - active and passive ... child 3 and 4
	GameObject activeObject;
	UILabel activeName;
	UISprite activeIcon;
	UILabel activeDescription;
	GameObject passiveObject;
	UILabel passiveName;
	UISprite passiveIcon;
	UILabel passiveDescription;

	// stats panel ... child 5
	// health, attack damage, armor, action points
	List<UILabel> statsLabels = new List<UILabel>();
	// levelling panel ... child 6
	UILabel levelLabel;
	UILabel progressLabel;
	UISlider levelSlider;

	[HideInInspector]
	public GameObject myGameObject;

	static CharacterInfoScreen staticRef;
	public static CharacterInfoScreen instance()
	{
		return staticRef;
	}

	void Awake()
	{
		staticRef = this;
		myGameObject = gameObject;
		icon = transform.GetChild(1).GetChild(0).GetComponent<UISprite>();
		frame = transform.GetChild(1).GetChild(1).GetComponent<UISprite>();
		// get name, level and spec labels
		foreach(Transform t in transform.GetChild(2))
			nameAndLevelLabels.Add(t.GetComponent<UILabel>());

		// get ability panel objects
		activeObject = transform.GetChild(3).gameObject;
		activeName = transform.GetChild(3).GetChild(1).GetComponent<UILabel>();
		activeIcon = transform.GetChild(3).GetChild(0).GetComponent<UISprite>();
		activeDescription = transform.GetChild(3).GetChild(2).GetComponent<UILabel>();

		passiveObject = transform.GetChild(4).gameObject;
		passiveName = transform.GetChild(4).GetChild(1).GetComponent<UILabel>();
		passiveIcon = transform.GetChild(4).GetChild(0).GetComponent<UISprite>();
		passiveDescription = transform.GetChild(4).GetChild(2).GetComponent<UILabel>();

		// get stat panel labels
		foreach(Transform t in transform.GetChild(5))
		{
			// Each stat row contributes two labels, child 1 and then child 2, so with four rows
			// the list holds name/value pairs. Even indexes get the stat name in Start and odd
			// indexes get the value in ShowInfo.
			statsLabels.Add (t.GetChild (1).GetComponent<UILabel> ());
			statsLabels.Add (t.GetChild (2).GetComponent<UILabel> ());
		}

		// get leveling panel objects
		levelLabel = transform.GetChild(6).GetChild(0).GetComponent<UILabel>();
		progressLabel = transform.GetChild(6).GetChild(1).GetComponent<UILabel>();
		levelSlider = transform.GetChild(6).GetChild(2).GetComponent<UISlider>();
	}

	/// <summary>
	/// This field initializer runs before Awake even though it is declared later, so the Add calls
	/// in Awake find the list ready. It holds the name label, a second label that ShowInfo blanks,
	/// and the level-and-type line.
	/// </summary>
	List<UILabel> nameAndLevelLabels = new List<UILabel>();

	// Use this for initialization
	void Start () 
	{
		// The stat names are written only when exactly four stat rows, or eight labels, were
		// found.
		if(statsLabels.Count==8)
		{
			statsLabels[0].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Attribute_Health);
			statsLabels[2].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Attribute_AttackDamage);
			statsLabels[4].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Attribute_Armor);
			statsLabels[6].text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Attribute_ActionPoints);
		}

		// The panel is hidden only after Awake and Start have cached its widgets and written the
		// stat names.
		gameObject.SetActive(false);
	}

	public void ShowInfo(UnitInfo unit)
	{
		// Unit types not listed fall back to an empty silhouette portrait.
		switch(unit.type)
		{
		case UnitInfo.UnitType.Archer:
			icon.spriteName = "UiPortraitCharArcher";
			break;
		case UnitInfo.UnitType.Berserker:
			icon.spriteName = "UiPortraitCharBerserker";
			break;
		case UnitInfo.UnitType.Juggernaut:
			icon.spriteName = "UiPortraitCharJuggernaut";
			break;
		case UnitInfo.UnitType.ShieldMaiden:
			icon.spriteName = "UiPortraitCharShieldMaiden";
			break;
		case UnitInfo.UnitType.WarBringer:
			icon.spriteName = "UiPortraitCharWarbringer";
			break;
		default:
			icon.spriteName = "UiPortraitFrameBasicNoPortraitSilouette";
			break;
		}
		// Levels 1 to 3 use the basic frame, 4 to 6 silver and 7 to 9 gold, with three steps per
		// tier. For example, level 5 gives the second silver step. Level 10 and any other value,
		// including 0 or negative, gets the diamond frame.
		switch(unit.Level)
		{
		case 1:
			frame.spriteName = "UiPortraitFrameBasicNiveau1";
			break;
		case 2:
			frame.spriteName = "UiPortraitFrameBasicNiveau2";
			break;
		case 3:
			frame.spriteName = "UiPortraitFrameBasicNiveau3";
			break;
		case 4:
			frame.spriteName = "UiPortraitFrameSilverNiveau1";
			break;
		case 5:
			frame.spriteName = "UiPortraitFrameSilverNiveau2";
			break;
		case 6:
			frame.spriteName = "UiPortraitFrameSilverNiveau3";
			break;
		case 7:
			frame.spriteName = "UiPortraitFrameGoldNiveau1";
			break;
		case 8:
			frame.spriteName = "UiPortraitFrameGoldNiveau2";
			break;
		case 9:
			frame.spriteName = "UiPortraitFrameGoldNiveau3";
			break;
		case 10:
			frame.spriteName = "UiPortraitFrameDiamond";
			break;
		default:
			frame.spriteName = "UiPortraitFrameDiamond";
			break;
		}

		nameAndLevelLabels[0].text = unit.unitName.ToString();
		nameAndLevelLabels[1].text = string.Empty ;
		// Produces text such as "Level 3 Archer". Only the type part is localized; the word "Level
		// " is literal.
		nameAndLevelLabels[2].text = "Level " + unit.Level + " " + UnitTypeString(unit);

		// The passive panel is always shown. The active panel shows only when the unit has at
		// least one active ability and its level meets the first ability's requirement. For
		// example, a level 2 unit whose first ability requires level 3 has the active panel
		// hidden.
		passiveObject.SetActive(true);
		SetAbility(unit, false);
		if(unit.activeAbilities.Count>0)
		{
			if(unit.Level>=unit.activeAbilities[0].GetLevelRequirement())
			{
				activeObject.SetActive(true);
				SetAbility(unit);
            }
			else
            {
                activeObject.SetActive(false);
            }
        }
		else
			activeObject.SetActive(false);
		// fill in stats panel
		if(unit.normalAttack == null)
			unit.normalAttack = new StandardAttack(unit);
		// Stats go to the odd label indexes as current/base, for example 7/10 health. The damage
		// row reads normalAttack, which the preceding check creates on the unit if it was null.
		statsLabels[1].text = unit.Health.GetValue() + "/" + unit.Health.GetBaseValue();
		statsLabels[3].text = unit.normalAttack.GetMinDamage() + " - " + unit.normalAttack.GetMaxDamage();
		statsLabels[5].text = unit.Armor.GetValue() + "/" + unit.Armor.GetBaseValue();
		statsLabels[7].text = unit.ActionPoints.GetValue() + "/" + unit.ActionPoints.GetBaseValue();
		// fill in leveling panel info
		levelLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UnitLevelString)+" "+unit.Level;
		// The fill is experience toward the next level. For example, 150 XP with 300 required for
		// Level+1 gives 0.5. A level of 0 or below shows an empty bar.
		levelSlider.sliderValue = unit.Level>0? 
			(float)unit.ExperiencePoints/(float)unit.GetXPRequiredTolevel(unit.Level+1) : 0;
		progressLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Attributes_ExperiencePoints) +": "+ unit.ExperiencePoints +"/"+ unit.GetXPRequiredTolevel(unit.Level+1);

		// get and set unlocks 

		Singleton<UnitUnlocks>.instance.ShowUnlocks(unit);
	}

	/// <summary>
	/// Fills either the active or the passive ability panel, one per call, with the localized name,
	/// sprite and wrapped description for the unit's type. Unknown types get a generic icon and
	/// placeholder description, and their name label is left as it was.
	/// </summary>
	void SetAbility(UnitInfo unit, bool isActiveAbility = true)
	{
		switch(unit.type)
		{
		case UnitInfo.UnitType.Archer:
			if(isActiveAbility==true)
			{
				activeName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_BurningArrow);
				activeIcon.spriteName = "UiAbilityIconArcherBurningArrow";
				activeDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_FireArrow));
			}
			else
			{
				passiveName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_AmorPiercingArrow);
				passiveIcon.spriteName = "UiAbilityIconArcherArmorPiercingArrow";
				passiveDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_ArmorPiercingArrow));
			}
			break;
		case UnitInfo.UnitType.Berserker:
			if(isActiveAbility==true)
			{
				activeName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_Whirlwind);
				activeIcon.spriteName = "UiAbilityIconBerserkerWhirlwind";
				activeDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_Whirlwind));
			}
			else
			{
				passiveName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_UnendingRage);
				passiveIcon.spriteName = "UiAbilityIconBerserkerUnendingRage";
				passiveDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_UnendingRage));
			}
			break;
		case UnitInfo.UnitType.Juggernaut:
			if(isActiveAbility==true)
			{
                activeName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_Charge);
                activeIcon.spriteName = "UiAbilityIconJuggernautCharge";
                activeDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_Charge));
            }
			else
			{
                passiveName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_DecimateArmor);
                passiveIcon.spriteName = "UiAbilityIconJuggernautDecimateArmor";
                passiveDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_DecimateArmor));
            }
			break;
		case UnitInfo.UnitType.ShieldMaiden:
			if(isActiveAbility==true)
			{
                activeName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_Disorientation);
                activeIcon.spriteName = "UiAbilityIconShieldMaidenKnockback";
                activeDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_Disorientation));
            }
			else
			{
                passiveName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_Knockback);
                passiveIcon.spriteName = "UiAbilityIconShieldMaidenIntercept";
                passiveDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_Shieldblock));
            }
			break;
		case UnitInfo.UnitType.WarBringer:
			if(isActiveAbility==true)
			{
                activeName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_Encourage);
                activeIcon.spriteName = "UiAbilityIconWarbringerEncourage";
                activeDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_Inspire));
            }
			else
			{
                passiveName.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Ability_Fear);
                passiveIcon.spriteName = "UiAbilityIconWarbringerFear";
                passiveDescription.text = DescriptionLineBreaker(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_Fear));
            }
			break;
		default:
			if(isActiveAbility==true)
			{
				activeIcon.spriteName = "UiAbilityIconNormalAttack";
				activeDescription.text = "NO DESCRIPTION!";
			}
			else
			{
                passiveIcon.spriteName = "UiAbilityIconNormalAttack";
                passiveDescription.text = "NO DESCRIPTION!";
            }
			break;
		}
	}

	/// <summary>
	/// Returns the localized name of the unit type for the level line. Unknown types read as a
	/// standard unit.
	/// </summary>
	string UnitTypeString(UnitInfo unit)
	{
		switch (unit.type)
		{
		case UnitInfo.UnitType.Archer:
			return RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unit_Archer);
		case UnitInfo.UnitType.Berserker:
			return RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unit_Berserker);
		case UnitInfo.UnitType.Juggernaut:
            return RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unit_Juggernaut);
		case UnitInfo.UnitType.ShieldMaiden:
            return RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unit_ShieldMaiden);
		case UnitInfo.UnitType.WarBringer:
            return RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unit_Warbringer);
		default :
            return RCLocalization.GetString(RCLocalization.RCLocalizationInput.Unit_StandardUnit);
		}
	}

	/// <summary>
	/// Wraps text greedily at spaces. Each word is appended with a trailing space, and its length
	/// plus one is added to a running count. When the count reaches 26, the trailing space is
	/// swapped for a newline and the count restarts. For example, "Deals fire damage to all nearby
	/// enemies" reaches 25 after "all" and 32 after "nearby". That gives "Deals fire damage to all
	/// nearby", a newline, then "enemies " with a trailing space. So a line can run past 26
	/// characters by most of a word, and consecutive spaces count 1 each.
	/// </summary>
	string DescriptionLineBreaker(string initial)
	{
		Debug.Log (initial);

		string wrapped = "";
		int charCount = 0;
		string[] words = initial.Split(' ');
		foreach(string s in words)
		{
			wrapped += (s + " ");

			charCount += s.Length + 1;

			if(charCount>=26)
			{
				wrapped = wrapped.Substring(0, wrapped.Length-1);
				wrapped += "\n";
				charCount = 0;
			}
		}
		Debug.Log (wrapped);
		return wrapped;
	}
}
