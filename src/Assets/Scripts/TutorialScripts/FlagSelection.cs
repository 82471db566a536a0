/*
 * Touching this flag sets the localization language from its enum setting and loads the tutorial
 * scene; Start locks the shared camera and subscribes to touches.
 */
using UnityEngine;

public class FlagSelection : MonoBehaviour {

    public enum Language
    {
        DK,
        UK
    }

    public Language thisLanguage;

	// Use this for initialization
	void Start () {

        Singleton<TouchEventHandler>.instance.lockCamera = true;

        Singleton<TouchEventHandler>.instance.TouchEvent += new TouchEventHandler.OnTouchEvent(Click);
	}

    void Click(TouchGesture touchGesture)
    {
        // The shared handler reports every touch, so only touches on this flag's own object act.
        if (touchGesture.gameObject == gameObject)
        {
            RCLocalization.LocalizationLanguage lang = RCLocalization.LocalizationLanguage.English;

            // Only DK changes the English default.
            if (thisLanguage == Language.DK)
            {
                lang = RCLocalization.LocalizationLanguage.Danish;
            }
            
            RCLocalization.SetCurrentLanguage(lang);
            Camera.main.cullingMask = 1024;
            Application.LoadLevel("Tutorial");
        }


    }

}
