/*
 * Grants the confirmed premium amount when this object is tapped and records each purchase on a
 * shop metric that is opened on enable and ended on disable; the tap subscription lasts from Start
 * until destroy.
 */
using UnityEngine;

public class BuyPremium : MonoBehaviour
{
    private Metric resource;

    void OnEnable()
    {
        // The metric name uses the amount read at enable time, while taps read amount and cost
        // again.
        resource = new Metric.Shop("Premium" + ConfirmationsManager.instance.amount);
    }

    void Start()
    {
        Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
    }

    private void TouchHandler(TouchGesture touchGesture)
    {
        int amount = ConfirmationsManager.instance.amount;
        int cost = ConfirmationsManager.instance.cost;

        // The handler receives every touch event, so only taps on this object count.
        if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap)
        {
            AudioManager.Play(AudioName.Buy_Premium);
            Singleton<PlayerProgress>.instance.Premium += amount;

            resource.BuyItem("$", cost, "Premium");
        }
    }


    void OnDisable()
    {
        resource.End();
    }

    void OnDestroy()
    {
        // Unsubscribes only while the handler singleton still exists.
        if (Singleton<TouchEventHandler>.instance != null)
        {
            Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
        }
    }

}
