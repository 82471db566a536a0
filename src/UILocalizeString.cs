/*
 * Shows a localized string on the sibling UILabel, with the key given as an RCLocalizationInput
 * member name in text, and refreshes it whenever the language changes.
 */
using UnityEngine;

public class UILocalizeString : MonoBehaviour 
{
    [SerializeField]
    private string text;

    private UILabel label;

    private RCLocalization.RCLocalizationInput realText;

    void Start()
    {
        // A null label means UpdateText has not already set a key, so the serialized text is used.
        // Enum.Parse throws if that text is not a member name.
        if(label == null)
        {
            label = GetComponent<UILabel>();
            realText = (RCLocalization.RCLocalizationInput)System.Enum.Parse(typeof(RCLocalization.RCLocalizationInput), text);
            label.text = RCLocalization.GetString(realText);
        }

        RCLocalization.OnChangedLanguage += RCLocalization_OnChangedLanguage;
    }

    void OnDestroy()
    {
        RCLocalization.OnChangedLanguage -= RCLocalization_OnChangedLanguage;
    }

    void RCLocalization_OnChangedLanguage ()
    {
        label.text = RCLocalization.GetString(realText);
    }

    public void UpdateText(string text)
    {
        label = GetComponent<UILabel>();
        realText = (RCLocalization.RCLocalizationInput)System.Enum.Parse(typeof(RCLocalization.RCLocalizationInput), text);
        label.text = RCLocalization.GetString(realText);
        Debug.Log("test");
    }
}
