/*
 * Plays the button sound effect each time the RCButton on the same GameObject reports a tap,
 * subscribing to that event in Start.
 */
using UnityEngine;

public class ButtonSoundEvent : MonoBehaviour
{
    private GameObject meObj;

	void Start ()
    {
        meObj = this.gameObject;
        GetComponent<RCButton>().OnButtonTapped += new RCButton.ButtonFeedbackEvent(Button_OnButtonTapped);
    }

    private void Button_OnButtonTapped()
    {
        AudioManager.Play(AudioName.Effects_Button);
    }
}
