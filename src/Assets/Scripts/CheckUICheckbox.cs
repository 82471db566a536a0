/*
 * Ties a checkbox to the game language through the object's name. On start it is checked only when
 * the name matches the active language. A tap checks it and switches the language.
 */
using UnityEngine;

public class CheckUICheckbox : MonoBehaviour 
{
	UICheckbox cbox;
	GameObject owner;
	
	// Use this for initialization
	void Start () 
	{
		owner = gameObject;
		cbox = owner.GetComponent<UICheckbox>();
		Singleton<TouchEventHandler>.instance.TouchEvent += Clicked;
		
		if(RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.Danish && owner.name == "Dansk"
			|| RCLocalization.GetCurrentLanguage() == RCLocalization.LocalizationLanguage.English && owner.name == "English")
		{
			cbox.isChecked = true;
		}else{
			cbox.isChecked = false;
		}
	}
	
	void Clicked(TouchGesture g)
	{
		if(g.gameObject == owner)
			if(g.gestureType == GestureType.Tap)
		{
			// The box is only ever checked here. A name other than English or Dansk gets checked
			// but leaves the language unchanged.
			cbox.isChecked = true;
			if(owner.name == "English")
			{
				RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.English);
			}else
			if(owner.name == "Dansk")
			{
				RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.Danish);
			}
		}
	}
}
