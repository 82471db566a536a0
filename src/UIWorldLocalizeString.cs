/*
 * Writes the localized text for a chosen key into the sibling UILabel every frame, so language
 * switches show without any event subscription.
 */
using UnityEngine;

public class UIWorldLocalizeString : MonoBehaviour 
{
	private enum LocalLocalizer
		{
		 UI_MenuButton,
					UI_OptionsButton,
					UI_MultiplayerButton,
					UI_CreditsButton,
					UI_ExitGameButton,
					UI_DanishButton,
					UI_EnglishButton,
					UI_LanguageLabel,
					UI_ResetDataString,
					UI_AreYouSureString,
					UI_YesIAmString,
					UI_AudioString,
					UI_SoundString,
					UI_MusicString,
					UI_StoreString
		}

    [SerializeField]
    private LocalLocalizer text;

	private RCLocalization.RCLocalizationInput realText;

	private UILabel label;
	void Start () 
	{
		label = GetComponent<UILabel>();
		// The conversion goes by member name, so each LocalLocalizer name must also exist in
		// RCLocalizationInput or Enum.Parse throws.
		realText = (RCLocalization.RCLocalizationInput)System.Enum.Parse(typeof(RCLocalization.RCLocalizationInput), text.ToString());
	}
	
	void Update () 
	{
		label.text = RCLocalization.GetString(realText);
	}
}
