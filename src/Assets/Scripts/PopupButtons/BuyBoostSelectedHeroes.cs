/*
 * Confirm button that spends premium to give each hero chosen for battle an XP boost, then clears
 * that hero's chosen flag and saves it. The selected-heroes display is redrawn on purchase and
 * again on disable. A shop metric spans the time between enable and disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyBoostSelectedHeroes : MonoBehaviour 
{
	private Metric boost;
	
	void OnEnable()
	{
		boost = new Metric.Shop("BoostSelectedHeroes" + Singleton<HeroXPBoostsManager>.instance.battles);
	}

	// Use this for initialization
	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}
	
	void TouchHandler(TouchGesture touchGesture)
	{
		List<UnitInfo> units = UnitManager.GetAllUnitsChosenForBattle();
		int battles = Singleton<HeroXPBoostsManager>.instance.battles;
		int cost = Singleton<HeroXPBoostsManager>.instance.cost;
		
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
			
			// The price is cost times the number of chosen units: cost 3 with 2 heroes charges 6.
			// With no heroes chosen the charge is 0 and no unit is boosted.
			if(Singleton<PlayerProgress>.instance.Premium >= cost * units.Count)
			{
				AudioManager.Play(AudioName.Buy_Buff);
				Singleton<PlayerProgress>.instance.Premium -= cost * units.Count;
				
				foreach(UnitInfo unit in units)
				{
					unit.passiveAbilities.Add(new XPBoostAbility(battles));
					unit.chosenForBattle = false;
					unit.SaveData();
					SelectedHeroesDisplay.staticRef.DisplayUnits(units);
				}
				
				boost.BuyItem("BoostSelectedHeroes" + battles, cost * units.Count, "Premium");
			}
			else
			{
				DisplayPremium.instance.startHighlight();
			}
		}

	}

	void OnDisable()
	{
		SelectedHeroesDisplay.staticRef.DisplayUnits(UnitManager.GetAllUnitsChosenForBattle());
		boost.End();
	}

	void OnDestroy()
	{
		if(Singleton<TouchEventHandler>.instance != null)
		{
			Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
		}
	}
}
