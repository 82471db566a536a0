/*
 * Confirm button that trades premium currency for gold, using the amount and cost
 * ConfirmationsManager holds at tap time. A shop metric named after the amount is opened on enable
 * and ended on disable.
 */
using UnityEngine;

public class BuyGold : MonoBehaviour 
{
	private Metric resource;
	
	void OnEnable()
	{
		resource = new Metric.Shop("Gold" + ConfirmationsManager.instance.amount);
	}

	// Use this for initialization
	void Start () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}
	
	void TouchHandler(TouchGesture touchGesture)
	{
		int amount = ConfirmationsManager.instance.amount;
		int cost = ConfirmationsManager.instance.cost;
		
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
			
			// With enough premium, the cost is subtracted and the amount of gold added. Otherwise
			// nothing changes and the premium display is highlighted.
			if(Singleton<PlayerProgress>.instance.Premium >= cost)
			{
				AudioManager.Play(AudioName.Buy_Gold);
				Singleton<PlayerProgress>.instance.Premium -= cost;
				Singleton<PlayerProgress>.instance.Gold += amount;
				resource.BuyItem("Premium",cost,"Gold");
			}
			else
			{
				DisplayPremium.instance.startHighlight();
			}
		}
	}

	void OnDisable()
	{
		resource.End();
	}

	void OnDestroy()
	{
		if(Singleton<TouchEventHandler>.instance != null)
		{
			Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
		}
	}
}
