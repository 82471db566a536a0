/*
 * Describes the boost-all offer on a popup item. When tapped, it stores its battles and cost in
 * HeroXPBoostsManager and sends a confirmation text to ConfirmationsManager. Its labels are filled
 * when the unit manager reports that units have loaded, using the friendly unit count at that
 * moment.
 */
using UnityEngine;

public class BuyBoostAllDescribtion : MonoBehaviour 
{
	[SerializeField] private int battles;
	[SerializeField] private int cost;
	private UILabel describtionLabel;
	private UILabel costLabel;
	private int units;
	
	private bool english;
	
	// Use this for initialization
	void Awake () 
	{
		// Expects the description label on child 1 and the cost label on child 2.
		describtionLabel = transform.GetChild(1).GetComponent<UILabel>();
		costLabel = transform.GetChild(2).GetComponent<UILabel>();
		english = RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English;
		Singleton<UnitManager>.instance.UnitsLoadedEvent += instance_UnitsLoadedEvent;
	}
	
	void Start()
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}

	void instance_UnitsLoadedEvent ()
	{
		units = UnitManager.GetAllFriendlyUnits().Count;
		// The cost label shows cost times unit count, so cost 2 with 3 units gives 6. The English
		// plural s depends on the per-unit cost, not on the total.
		costLabel.text = (cost * UnitManager.GetAllFriendlyUnits().Count) + " " + RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Premium) + (RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English ? cost > 1 ? "s" : string.Empty : string.Empty);
		describtionLabel.text =  (english ? "Boost ALL\nheroes the next\n" + battles + " battles." : "Boost ALLE\nhelte de næste\n" + battles + " kampe.");
	}
	
	private void TouchHandler(TouchGesture touchGesture)
	{
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
			
			Singleton<HeroXPBoostsManager>.instance.battles = battles;
			Singleton<HeroXPBoostsManager>.instance.cost = cost;
			
			// The confirmation total reuses the unit count stored at the last units-loaded event,
			// not a fresh count.
			ConfirmationsManager.instance.ChangeDescribtion(english ? "Boost ALL Heroes\nThe next " + battles + " battles\n\nFor: " + cost * units : "Boost ALLE Helte\nDe Næste " + battles + " Kampe\n\nFor: " + cost * units, ConfirmationsManager.ConfirmationTypes.all);
		}
	}

	void OnDestroy()
	{
		if (Singleton<TouchEventHandler>.instance != null)
		{
			Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
		}
	}
}
