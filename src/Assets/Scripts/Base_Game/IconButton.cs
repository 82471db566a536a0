/*
 * Shows a friendly unit's info screen while its icon is held, and hides it on a tap or drag
 * release. Awake finds the info screen and its CharacterInfoShower through a fixed path three
 * parents up and then down to child 1, so the hierarchy must keep that shape. Holding also selects
 * the unit's battlefield tile unless that unit has fallen.
 */
using UnityEngine;

public class IconButton : MonoBehaviour
{
    /// <summary>
    /// Set from outside and matched against UnitInfo._id among the friendly units currently in
    /// battle.
    /// </summary>
    [HideInInspector]
    public int unitID;

    private GameObject infoScreenObject;
    private CharacterInfoScreen infoScreen;
    private CharacterInfoShower cInfo;

    void Awake()
    {
        infoScreenObject = transform.parent.parent.parent.GetChild(1).GetChild(0).gameObject;
        infoScreen = transform.parent.parent.parent.GetChild(1).GetChild(0).GetComponent<CharacterInfoScreen>();
        cInfo = transform.parent.parent.parent.GetChild(1).GetComponent<CharacterInfoShower>();
    }

	void Start ()
    {
        Singleton<TouchEventHandler>.instance.TouchEvent += new TouchEventHandler.OnTouchEvent(GUITouchEvent);
	}

    private void GUITouchEvent(TouchGesture touchGesture)
    {
        if (gameObject == touchGesture.gameObject)
        {
            if (touchGesture.gestureType == GestureType.Hold)
            {
                // Goes ahead unless the screen object is both active and marked showing, so a
                // continued hold does not reopen it.
                if (!infoScreenObject.activeInHierarchy || !infoScreen.isShowing)
                {
                    //Highlight tile if on battlefield
                    UnitInfo unitInfo = UnitManager.GetAllFriendlyUnitsInBattle().Find(x => x._id == unitID);
                    if (unitInfo.healthStatus != UnitInfo.HealthStatus.Fallen)
                    {
                        BattlefieldInteractions.GetBattlefieldInteractions().SetSelectedTile(unitInfo.myUnit.GetTile(), false);
                    }
                    
                    Hold();
                }
            }
            // Either release gesture hides the screen, even when this icon did not open it.
            if (touchGesture.gestureType == GestureType.Tap || touchGesture.gestureType == GestureType.DragRelease)
            {
                UnHold();
            }
        }
        
    }

    private void Hold()
    {
        CharacterInfoShower.instance.Show(0);
        infoScreenObject.SetActive(true);
        infoScreen.isShowing = true;
        infoScreen.ShowInfo(UnitManager.GetAllFriendlyUnitsInBattle().Find(x => x._id == unitID));
    }

    /// <summary>
    /// Clears isShowing but leaves the screen object active; the check at hold time treats that
    /// state as closed.
    /// </summary>
    private void UnHold()
    {
        CharacterInfoShower.instance.UnShow();
        infoScreen.isShowing = false;
    }
}
