/*
 * Loads the "PremiumShop" scene when the RCButton on this GameObject is tapped, subscribing to its
 * tap event in Start.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour 
{
    private GameObject meObj;

	// Use this for initialization
	void Start ()
    {
        meObj = gameObject;
        GetComponent<RCButton>().OnButtonTapped += new RCButton.ButtonFeedbackEvent(StoreButton_OnButtonTapped);
	}

    private void StoreButton_OnButtonTapped()
    {
        Singleton<SceneManager>.instance.ChangeScene("PremiumShop");
    }
}
