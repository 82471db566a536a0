/*
 * Clears every hero-slot selection when this GameObject is tapped, by filtering the global touch
 * event stream for taps aimed at itself.
 */
using UnityEngine;

public class DeselectAllSlots : MonoBehaviour
{
    private GameObject meObj;

	// Use this for initialization
	void Start ()
    {
        meObj = this.gameObject;
        Singleton<TouchEventHandler>.instance.TouchEvent += new TouchEventHandler.OnTouchEvent(instance_TouchEvent);
    }

    void instance_TouchEvent(TouchGesture touchGesture)
    {
        // Gestures on all objects arrive here, so both the target object and the gesture type are
        // checked.
        if (touchGesture.gameObject == meObj
            && touchGesture.gestureType == GestureType.Tap)
        {
            SelectedHeroesDisplay.staticRef.DeselectAll();
        }
    }
}
