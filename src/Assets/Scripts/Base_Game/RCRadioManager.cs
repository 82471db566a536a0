/*
 * Records which registered radio button was tapped last. Buttons register themselves once,
 * duplicates are ignored, and currentButton holds the most recent press.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class RCRadioManager : MonoBehaviour
{
    public RCRadioButton currentButton;

    private List<RCRadioButton> rButtons = new List<RCRadioButton>();

	public void RegisterButton(RCRadioButton b)
    {
        if (!rButtons.Contains(b))
        {
            rButtons.Add(b);
        }
    }

    public void ButtonPressed(RCRadioButton b)
    {
        currentButton = b;
    }
}
