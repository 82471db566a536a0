/*
 * Drives the row of portrait slots for friendly units in battle. Each child of the first child is
 * one slot with a portrait, frame, health bar and action-point bar, and Awake stores these in
 * parallel index-aligned lists. ShowIcons fills slot i from the list it is given. The bar updates
 * and the selection marker index into UnitManager's friendly-in-battle list, so slot i shows
 * matching values only if both lists share one order. Start hides every slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharactersInBattle : MonoBehaviour 
{
	List<UISprite> icons = new List<UISprite>();
	List<UISprite> frames = new List<UISprite>();
	List<IconButton> iconScripts = new List<IconButton>();
	List<GameObject> iconObjects = new List<GameObject>();
	List<UISlider> healthBars = new List<UISlider>();
	List<UISlider> actionBars = new List<UISlider>();
	List<UISprite> actionBarSprites = new List<UISprite>();

	UISprite selectionPaper;

	static CharactersInBattle staticRef;
	BattlefieldInteractions battlefield;
	
	public GameObject myGameObject;

	void Awake()
	{
		staticRef = this;
		myGameObject = gameObject;

		// find the 4 sprites
		foreach(Transform t in gameObject.transform.GetChild(0))
		{
			icons.Add(t.GetChild (0).GetChild (1).GetComponent<UISprite>());
			frames.Add(t.GetChild (0).GetChild (0).GetComponent<UISprite>());
			iconScripts.Add(t.GetComponent<IconButton>());
			iconObjects.Add(t.gameObject);
			healthBars.Add(t.GetChild (1).GetComponent<UISlider>());
			actionBars.Add(t.GetChild(2).GetComponent<UISlider>());
			actionBarSprites.Add(t.GetChild(2).GetChild(1).GetComponent<UISprite>());
		}

		selectionPaper = transform.GetChild(1).GetComponent<UISprite>();
	}

	public void SetHidden(bool hidden)
	{
		for(int i=0;i<iconObjects.Count;++i)
		{
			iconObjects[i].SetActive(!hidden);
		}
	}

	// Use this for initialization
	void Start () 
	{
		battlefield = (BattlefieldInteractions)BattlefieldInstance.GetBattlefieldInstance();
		SetHidden(true);
	}

	public void SetSelectedHero(UnitInfo selectedUnit)
	{
		// Null hides the marker. Otherwise the marker moves 0.2 units below the slot at the unit's
		// index in the friendly-in-battle list.
		if(selectedUnit == null)
		{
			selectionPaper.gameObject.SetActive(false);
		}
		else
		{
			selectionPaper.gameObject.SetActive(true);

			int selectedUnitIndex = UnitManager.GetAllFriendlyUnitsInBattle().IndexOf(selectedUnit);
			selectionPaper.transform.position = iconObjects[selectedUnitIndex].transform.position + new Vector3(0f, -0.2f, 0f);
		}

	}

	public static CharactersInBattle Instance()
	{
		return staticRef;
	}

	public void UpdateBars()
	{
		UpdateHealthBars();
		UpdateActionPoints();
	}
	
	public void UpdateHealthBars()
	{
		for(int i=0;i<UnitManager.GetAllFriendlyUnitsInBattle().Count;++i)
		{
			// Slots beyond the pool, or destroyed ones that fail Unity's null check, are skipped.
			// The fill is current over base health, for example 45/60 gives 0.75. A base of zero
			// or less logs an error and shows a full bar instead of dividing.
			if(i < healthBars.Count && healthBars[i])
			{
				if(UnitManager.GetAllFriendlyUnitsInBattle()[i].Health.GetBaseValue()>0)
				{
					healthBars[i].sliderValue = UnitManager.GetAllFriendlyUnitsInBattle()[i].Health.GetValue() / (float)UnitManager.GetAllFriendlyUnitsInBattle()[i].Health.GetBaseValue();
				}
				else
				{
					Debug.Log("ERROR: unit "+i+" has no base value for health!");
					healthBars[i].sliderValue = 1;
				}
			}
		}
	}

	public void UpdateActionPoints()
	{
		for(int i=0;i<UnitManager.GetAllFriendlyUnitsInBattle().Count;++i)
		{
			if(i < actionBars.Count && actionBars[i])
			{
				UnitInfo unitInfo = UnitManager.GetAllFriendlyUnitsInBattle()[i];

				// Both values stay zero for a missing unit or unit object. Base is then raised to
				// at least 1 and ap is capped at base, so the fill stays within 0 to 1. For
				// example, ap 7 over base 5 shows 1.0, and ap 2 over base 4 shows 0.5.
				int ap = 0;
				int baseAp = 0;
				
				// Get AP values
				if(unitInfo != null && unitInfo.myUnit != null)
				{
					ap = unitInfo.ActionPoints.GetValue();
					
					// A unit that has ended its turn shows no remaining points, whatever its
					// stored value.
					if(unitInfo.myUnit.HasEndedTurn())
						ap = 0;
					
					baseAp = unitInfo.ActionPoints.GetBaseValue();
				}
				
				// Max number of bars? Just to be safe
				if (baseAp < 1)
					baseAp = 1;
				
				// Current AP is greather than max? Just set it back
				if (ap > baseAp)
					ap = baseAp;
				
				// AP bar
				actionBars[i].sliderValue = (float)ap / (float)baseAp;
			}
		}
	}
	
	public void ShowIcons(List<UnitInfo> placedUnits)
	{
		// In a tutorial battle, no slot is revealed or filled.
		if(battlefield.Tutorial)
			return;

		for(int i=0;i<placedUnits.Count;++i)
		{
			// Units beyond the number of slots are ignored. unitID ties the slot's button to its
			// unit.
			if(i < iconObjects.Count && iconObjects[i])
			{
				iconObjects[i].SetActive(true);
				iconScripts[i].unitID = placedUnits[i]._id;
				
				// Set icon
				switch(placedUnits[i].type)
				{
				case UnitInfo.UnitType.Archer:
                    icons[i].spriteName = "UiPortraitCharArcher";
					break;
				case UnitInfo.UnitType.Berserker:
                    icons[i].spriteName = "UiPortraitCharBerserker";
					break;
				case UnitInfo.UnitType.Juggernaut:
                    icons[i].spriteName = "UiPortraitCharJuggernaut";
					break;
				case UnitInfo.UnitType.ShieldMaiden:
                    icons[i].spriteName = "UiPortraitCharShieldMaiden";
					break;
				case UnitInfo.UnitType.WarBringer:
                    icons[i].spriteName = "UiPortraitCharWarbringer";
					break;
				default:
                    icons[i].spriteName = "UiPortraitFrameBasicNoPortraitSilouette";
					break;
				}
				
				// Set frame
				switch(placedUnits[i].Level)
				{
				// Levels 1 to 9 use the same tiers as the info screen, but any other level falls
				// back to the basic level-1 frame instead of diamond.
				case 1:
                    frames[i].spriteName = "UiPortraitFrameBasicNiveau1";
					break;
				case 2:
                    frames[i].spriteName = "UiPortraitFrameBasicNiveau2";
					break;
				case 3:
                    frames[i].spriteName = "UiPortraitFrameBasicNiveau3";
					break;
				case 4:
                    frames[i].spriteName = "UiPortraitFrameSilverNiveau1";
					break;
				case 5:
                    frames[i].spriteName = "UiPortraitFrameSilverNiveau2";
					break;
				case 6:
                    frames[i].spriteName = "UiPortraitFrameSilverNiveau3";
					break;
				case 7:
                    frames[i].spriteName = "UiPortraitFrameGoldNiveau1";
					break;
				case 8:
                    frames[i].spriteName = "UiPortraitFrameGoldNiveau2";
					break;
				case 9:
                    frames[i].spriteName = "UiPortraitFrameGoldNiveau3";
					break;
				default:
                    frames[i].spriteName = "UiPortraitFrameBasicNiveau1";
					break;
				}

				// Picks bar art with 3 to 6 segments from the current action points. Any other
				// value, above or below, uses the 6-segment art.
				switch(placedUnits[i].ActionPoints.GetValue())
				{
				case 3:
					actionBarSprites[i].spriteName = "APBar3";
					break;
				case 4:
					actionBarSprites[i].spriteName = "APBar4";
					break;
				case 5:
					actionBarSprites[i].spriteName = "APBar5";
					break;
				case 6:
					actionBarSprites[i].spriteName = "APBar6";
					break;
				default:
					actionBarSprites[i].spriteName = "APBar6";
					break;
				}

				healthBars[i].sliderValue = (float)placedUnits[i].Health.GetValue()/(float)placedUnits[i].Health.GetBaseValue();
			}
		}
	}
}
