/*
 * Links a checkbox to one audio channel chosen by the GameObject's name: "Sound" for effects and
 * "Music" for music. Objects with any other name get no behaviour.
 */
using UnityEngine;

public class ToggleSoundCheckBox : MonoBehaviour 
{
    private UICheckbox cbox;
    private GameObject owner;
	// Use this for initialization
	void Start () 
	{
        owner = gameObject;
        cbox = owner.GetComponent<UICheckbox>();
        Singleton<TouchEventHandler>.instance.TouchEvent += Clicked;
        // The box starts unchecked when the channel reports itself present; otherwise it keeps its
        // inspector state.
        if((owner.name == "Music" && AudioManager.HasMusic) || (owner.name == "Sound" && AudioManager.HasEffect))
        {
            cbox.isChecked = false;
        }
	}

    void Clicked(TouchGesture g)
    {
        if((g.gameObject == owner) && (g.gestureType == GestureType.Tap))
        {
            // The checked state read at tap time decides the action: checked mutes the channel,
            // unchecked unmutes it.
            if(owner.name == "Sound")
            {
                if(cbox.isChecked)
                {
                    AudioManager.Mute(AudioTag.Effect);
                }
                else
                {
                    AudioManager.Unmute(AudioTag.Effect);
                }
            }
            else if(owner.name == "Music")
            {
                if(cbox.isChecked)
                {
                    AudioManager.Mute(AudioTag.Music);
                }
                else
                {
                    AudioManager.Unmute(AudioTag.Music);
                }
            }
        }
    }
}
