/*
 * Drives one hero portrait slot. SetUnit shows a unit's type icon and level frame, or an empty
 * placeholder, and taps or upward drags on the slot are forwarded to the serialized
 * SelectedHeroesDisplay through SlotClicked. The slot counts as filled while the hero sprite is
 * enabled, and both input handlers ignore it otherwise, so SetUnit must run before input has any
 * effect. SelectUnit and DeselectUnit only swap the sprite on the availability child to show
 * selection.
 */
using UnityEngine;

public class HeroSlotScript : MonoBehaviour
{
    /// <summary>
    /// Receives SlotClicked and is assigned in the inspector, so it must be set before a filled
    /// slot is tapped.
    /// </summary>
    [SerializeField]
    private SelectedHeroesDisplay SHDisplay;

    private GameObject meObj;

    /// <summary>
    /// Holds the last unit passed to SetUnit; passing null leaves it unchanged, so an emptied slot
    /// still reports its previous unit to SlotClicked listeners.
    /// </summary>
    [HideInInspector]
    public UnitInfo uInfo;

    private UISprite availability;
    private UISprite hero;
    private UISprite frame;
    private UISprite arrowSprite;

    /// <summary>
    /// The four sprites are found by child index, so the prefab's children must stay in the order
    /// availability, hero, frame, arrow.
    /// </summary>
    void Awake()
    {
        availability = transform.GetChild(0).GetComponent<UISprite>();
        hero = transform.GetChild(1).GetComponent<UISprite>();
        frame = transform.GetChild(2).GetComponent<UISprite>();
        arrowSprite = transform.GetChild(3).GetComponent<UISprite>();
        Singleton<TouchEventHandler>.instance.TouchEvent += new TouchEventHandler.OnTouchEvent(instance_TouchEvent);
        meObj = this.gameObject;
        // Both subscriptions use the same method name, and overload resolution binds the
        // parameterless version to the tap delegate and the TouchGesture version to the
        // drag-release delegate.
        GetComponent<RCButton>().OnButtonTapped += new RCButton.ButtonFeedbackEvent(HeroSlotScript_OnButtonTapped);
        GetComponent<RCButton>().OnButtonDragRelease += new RCButton.ButtonDragEvent(HeroSlotScript_OnButtonTapped);
    }

    private void HeroSlotScript_OnButtonTapped()
    {
        // An enabled hero sprite marks a filled slot; empty slots make no sound and send no click.
        if (hero.enabled)
        {
            AudioManager.Play(AudioName.Effects_Button);
            SHDisplay.SlotClicked(this);
        }
    }

    private void HeroSlotScript_OnButtonTapped(TouchGesture touchGesture)
    {
        if (hero.enabled)
        {
            AudioManager.Play(AudioName.Effects_Button);
            if (touchGesture.gestureType == GestureType.Tap)
            {
                SHDisplay.SlotClicked(this);
            }
            else if (touchGesture.gestureType == GestureType.DragRelease)
            {
                // A drag counts only when it ends higher than it began and fewer units are chosen
                // than the player may take into battle; e.g. with NumUnitsForBattle 4 and 4 units
                // already chosen, an upward drag does nothing.
                Vector3 startPos = touchGesture.GetStartPosition();
                Vector3 endPos = touchGesture.GetPosition();

                // if dragged vertically up within the prep screen
                if (startPos.y < endPos.y
                    && Singleton<PlayerProgress>.instance.NumUnitsForBattle > UnitManager.GetAllUnitsChosenForBattle().Count)
                {
                    SHDisplay.SlotClicked(this);
                }
            }
        }
    }

    void instance_TouchEvent(TouchGesture touchGesture)
    {
        // Slot clicked event is subscribed to in Awake()
    }

    /// <summary>
    /// Toggles all four sprites in both branches, so a slot can be filled, cleared and refilled any
    /// number of times.
    /// </summary>
    public void SetUnit(UnitInfo u)
    {
        if (u == null)
        {
            //enable grey button icon
            availability.enabled = true;
            //disable hero type icon
            hero.enabled = false;
            //disable portrait frame
            frame.enabled = false;
            //disable arrow overlay
            arrowSprite.enabled = false;
        }
        else
        {
            uInfo = u;

            // Sets unit type icon
            switch (u.type)
            {
                // Unit types without a case keep whatever icon was set before, and StandardUnit
                // reuses the archer portrait.
                case UnitInfo.UnitType.Archer:
                    hero.spriteName = "UiPortraitCharArcher";
                    break;
                case UnitInfo.UnitType.Berserker:
                    hero.spriteName = "UiPortraitCharBerserker";
                    break;
                case UnitInfo.UnitType.Juggernaut:
                    hero.spriteName = "UiPortraitCharJuggernaut";
                    break;
                case UnitInfo.UnitType.ShieldMaiden:
                    hero.spriteName = "UiPortraitCharShieldMaiden";
                    break;
                case UnitInfo.UnitType.WarBringer:
                    hero.spriteName = "UiPortraitCharWarbringer";
                    break;
                case UnitInfo.UnitType.StandardUnit:
                    hero.spriteName = "UiPortraitCharArcher";
                    break;
                default:
                    break;
            }

            // Sets level frame
            switch (u.Level)
            {
                // Basic Frame
                case 1:
                    // Levels 1–3, 4–6 and 7–9 map to steps 1–3 of the basic, silver and gold
                    // frames, and level 10 to the diamond frame; e.g. level 5 gives the silver
                    // step-2 frame. Levels outside 1–10 keep the previous frame sprite.
                    frame.spriteName = "UiPortraitFrameBasicNiveau1";
                    break;

                case 2:
                    frame.spriteName = "UiPortraitFrameBasicNiveau2";
                    break;

                case 3:
                    frame.spriteName = "UiPortraitFrameBasicNiveau3";
                    break;

                // Silver Frame
                case 4:
                    frame.spriteName = "UiPortraitFrameSilverNiveau1";
                    break;

                case 5:
                    frame.spriteName = "UiPortraitFrameSilverNiveau2";
                    break;

                case 6:
                    frame.spriteName = "UiPortraitFrameSilverNiveau3";
                    break;

                // Gold Frame
                case 7:
                    frame.spriteName = "UiPortraitFrameGoldNiveau1";
                    break;

                case 8:
                    frame.spriteName = "UiPortraitFrameGoldNiveau2";
                    break;

                case 9:
                    frame.spriteName = "UiPortraitFrameGoldNiveau3";
                    break;

                // Diamond Frame
                case 10:
                    frame.spriteName = "UiPortraitFrameDiamond";
                    break;

                default:
                    break;
            }

            //disable grey button icon
            availability.enabled = false;
            //enable hero type icon
            hero.enabled = true;
            //enable portrait frame
            frame.enabled = true;
            //enable arrow overlay
            arrowSprite.enabled = true;
        }
    }

    /// <summary>
    /// Selection is shown only by swapping the availability sprite; the hero, frame and arrow
    /// sprites are left as they are.
    /// </summary>
    public void SelectUnit()
    {
        availability.spriteName = "UiPortraitFrameGoldNiveau2";
    }

    public void DeselectUnit()
    {
        availability.spriteName = "UiPortraitFrameBasicNoPortraitSilouette";
    }
}
