/*
 * One member of a radio group: on Start it registers with the RCRadioManager found on rManObj, and
 * each tap on this object makes it that manager's current button. It unsubscribes from the global
 * touch event when destroyed.
 */
using UnityEngine;

public class RCRadioButton : MonoBehaviour
{
    public GameObject rManObj;
    private RCRadioManager rManager;
    private GameObject meObj;


	private void Start ()
    {
        rManager = rManObj.GetComponent<RCRadioManager>();
        if (!rManager)
        {
            Debug.LogError("No radio button manager for me, " + this.name);
        }
        meObj = this.gameObject;
        rManager.RegisterButton(this);
        Singleton<TouchEventHandler>.instance.TouchEvent += instance_TouchEvent;
	}
	
    private void OnDestroy()
    {
        // The touch singleton can already be null while objects are being destroyed, so it is
        // checked before unsubscribing.
        if (Singleton<TouchEventHandler>.instance != null)
        {
            Singleton<TouchEventHandler>.instance.TouchEvent -= instance_TouchEvent;
        }
    }

    private void instance_TouchEvent(TouchGesture touchGesture)
    {
        if (touchGesture.gameObject == meObj
            && touchGesture.gestureType == GestureType.Tap)
        {
            rManager.ButtonPressed(this);
        }
    }
}
