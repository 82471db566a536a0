using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SelectedHeroesDisplay : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    public static SelectedHeroesDisplay staticRef;

    public delegate void SlotClickedEvent(UnitInfo clickedHero);
    public event SlotClickedEvent OnSlotClicked;

    [SerializeField]
    GameObject prepScreen1;

    private List<UnitInfo> units = new List<UnitInfo>();

    private List<HeroSlotScript> slots = new List<HeroSlotScript>();

    private int selectedIndex = -1;

    void Awake()
    {
        staticRef = this;
    }

	void Start ()
    {
        units = UnitManager.GetAllFriendlyUnits();
        // Slots come in hierarchy order, and slot i shows units[i].
        slots = GetComponentsInChildren<HeroSlotScript>().ToList();
	}

    public void SetColliderActiveness(bool activeness)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].collider.enabled = activeness;
        }
    }

    /// <summary>
    /// Slots beyond the list's length are shown empty. Units beyond the slot count are not shown.
    /// </summary>
    public void DisplayUnits(List<UnitInfo> uInfos)
    {
        this.units = uInfos;
        for (int i = 0; i < slots.Count; i++)
        {
            // if unit exists in this position
            if (i < units.Count)
            {
                // sets avatar to unit display
                slots[i].SetUnit(units[i]);
            }
            // if unit doesn't exist in the position
            else
            {
                // sets empty avatar 
                slots[i].SetUnit(null);
            }
        }
    }

    public void SlotClicked(HeroSlotScript clicked)
    {
        // informs listeners about clicked slot
        if (OnSlotClicked != null)
        {
            OnSlotClicked(clicked.uInfo);
        }

        // On the prep screen a click un-chooses the unit, saves it, and refreshes the slots from
        // the chosen list.
        if (prepScreen1.activeInHierarchy)
        {
            int index = slots.IndexOf(clicked);

            // if there is a unit present in this slot
            if (index < units.Count)
            {
                // This should remove the unit from the list to be displayed and
                // re display the remaining units
                units[index].chosenForBattle = false;
                units[index].SaveData();
                DisplayUnits(UnitManager.GetAllUnitsChosenForBattle());
            }
        }
        else
        {
            // Elsewhere a click toggles selection: clicking the selected slot again resets it to
            // -1.
            int index = slots.IndexOf(clicked);

            // If there is a unit present in this slot
            if (index >= units.Count) { return; }

            // Select or deselect this unit
            if (index != selectedIndex)
            {
                // -1 means nothing is selected, so there is no previous slot to deselect.
                if (selectedIndex >= 0)
                {
                    slots[selectedIndex].DeselectUnit();
                }
                selectedIndex = index;
            }
            else
            {
                slots[index].DeselectUnit();
                selectedIndex = -1;
            }

            if (units.Count > index)
            {
                Debug.Log("Unit clicked: " + units[slots.IndexOf(clicked)].nickName);
            }
        }
    }

    public void DeselectAll()
    {
        selectedIndex = -1;
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].DeselectUnit();
        }
    }

    /// <summary>
    /// Counts only units in the current list, which after DisplayUnits is whatever list was passed
    /// in.
    /// </summary>
    public int GetSelectedHeroCount()
    {
        int heroCount = 0;
        for(int unitIndex = 0; unitIndex < units.Count; unitIndex++)
        {
            if(units[unitIndex].chosenForBattle)
            {
                heroCount++;
            }
        }

        return heroCount;
    }
}
