/*
 * When tapped, builds a confirmation text for boosting the heroes chosen for battle and hands it
 * to ConfirmationsManager as a selected-heroes confirmation.
 */
using UnityEngine;

public class BuyBoostSelectedHeroesConfirmationDescribtion : MonoBehaviour 
{
	private bool english;
	
	// Use this for initialization
	void Awake () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}
	
	void Start()
	{
		// The language is read once at start, so a later language change does not alter the text.
		english = RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English;
	}
	
	private void TouchHandler(TouchGesture touchGesture)
	{
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
		{
			AudioManager.Play(AudioName.Effects_Button);
			
			// Battles and cost come from HeroXPBoostsManager as last set. The total is cost times
			// the chosen units, so cost 4 with 3 heroes shows 12.
			int battles = Singleton<HeroXPBoostsManager>.instance.battles;
			int cost = Singleton<HeroXPBoostsManager>.instance.cost;
			int unitCount = UnitManager.GetAllUnitsChosenForBattle().Count;
			
			ConfirmationsManager.instance.ChangeDescribtion(english ? "Boost " + unitCount + " heroes\nthe next " + battles + " battles\n\nFor: " + cost * unitCount : "Boost " + unitCount + " helte\nde næste " + battles + " kampe\n\nFor: " + cost * unitCount, ConfirmationsManager.ConfirmationTypes.selectedHeroes);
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
