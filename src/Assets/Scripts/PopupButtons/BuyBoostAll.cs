/*
 * Confirm button that spends premium currency to give every friendly unit an XP boost, using the
 * battles and cost set earlier on HeroXPBoostsManager. A shop metric is opened on enable and ended
 * on disable, and a purchase records its total cost on that metric.
 */
using UnityEngine;

public class BuyBoostAll : MonoBehaviour 
{
	private Metric boost;
	
	void OnEnable()
	{
		boost = new Metric.Shop("BuyBoostAll" + Singleton<HeroXPBoostsManager>.instance.battles);
	}

	// Use this for initialization
	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}
	
	void TouchHandler(TouchGesture touchGesture)
	{
		int battles = Singleton<HeroXPBoostsManager>.instance.battles;
		int cost = Singleton<HeroXPBoostsManager>.instance.cost;
		
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
			
			// The total is cost times the friendly unit count: cost 5 with 4 units needs 20
			// premium. If the player is short, the premium display is highlighted instead.
			if(Singleton<PlayerProgress>.instance.Premium >= cost * UnitManager.GetAllFriendlyUnits().Count)
			{
				AudioManager.Play(AudioName.Buy_Buff);
				Singleton<PlayerProgress>.instance.Premium -= cost * UnitManager.GetAllFriendlyUnits().Count;
				
				foreach(UnitInfo unit in UnitManager.GetAllFriendlyUnits())
				{
					unit.passiveAbilities.Add(new XPBoostAbility(battles));
					unit.SaveData();
				}
				
				boost.BuyItem("BuyBoostAll" + battles, cost * UnitManager.GetAllFriendlyUnits().Count, "Premium");
			}
			else
			{
				DisplayPremium.instance.startHighlight();
			}
		}
	}

	void OnDisable()
	{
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
