/*
 * Keeps the in-memory list of every known UnitInfo in one singleton and serves it through static
 * methods. On Start it resets the unit ids, loads all units from the save file through
 * UnitInfo.LoadUnits, and raises UnitsLoadedEvent once. The filtering getters return new lists,
 * while GetAllUnits returns the live list itself. Register, unregister and update calls change
 * only this list and never the save file.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UnitManager : Singleton<UnitManager>
{
    #region instance fields and methods
    /// <summary>
    /// Get's fired when all units have been loaded from file.
    /// </summary>
    public delegate void OnUnitsLoaded();
    /// <summary>
    /// Raised only once, from Start, so handlers must subscribe before Start runs to receive it.
    /// </summary>
    public event OnUnitsLoaded UnitsLoadedEvent;

    /// <summary>
    /// A list that keeps track of all the units currently active.
    /// </summary>
    private List<UnitInfo> units = new List<UnitInfo>();

    // Populates list with units from file.
    private void Start()
    {
        // Ids must be reset before loading, because LoadUnits hands each loaded unit a new id from
        // IDManager.
        IDManager.ResetUnitIds();
        units = UnitInfo.LoadUnits();
        if (UnitsLoadedEvent != null)
            UnitsLoadedEvent();
    }
    
    #region Unit-lists getters
    /// <summary>
    /// Returns the live list, so changes made by the caller change the manager's state.
    /// </summary>
    public static List<UnitInfo> GetAllUnits()
    {
        return instance.units;
    }

    public static List<UnitInfo> GetAllFriendlyUnits()
    {
        return instance.units.Where(x => x.myTeam == UnitInfo.Teams.Friendly).ToList<UnitInfo>();
    }

    public static List<UnitInfo> GetAllUnitsInBattle()
    {
        return instance.units.Where(x => x.inBattle).ToList<UnitInfo>();
    }

    public static List<UnitInfo> GetAllUnitsChosenForBattle()
    {
        return instance.units.Where(x => x.chosenForBattle).ToList<UnitInfo>();
    }

    public static List<UnitInfo> GetAllFriendlyUnitsInBattle()
    {
        return instance.units.Where(x => x.inBattle && x.myTeam == UnitInfo.Teams.Friendly).ToList<UnitInfo>();

    }

    public static List<UnitInfo> GetAllFriendlyUnitsInBattleAlive()
    {
        return instance.units.Where(x => x.inBattle && x.myTeam == UnitInfo.Teams.Friendly && x.healthStatus != UnitInfo.HealthStatus.Fallen).ToList<UnitInfo>();

    }

    public static List<UnitInfo> GetAllEnemyUnits()
    {
        return instance.units.Where(x => x.myTeam == UnitInfo.Teams.Enemy).ToList<UnitInfo>();
    }

    public static List<UnitInfo> GetAllEnemyUnitsAlive()
    {
        return instance.units.Where(x => x.myTeam == UnitInfo.Teams.Enemy && x.healthStatus != UnitInfo.HealthStatus.Fallen).ToList<UnitInfo>();
    }

    /// <summary>
    /// With onlyFriendly left at true, only Friendly units count; pass false to include every team.
    /// The fallen and wounded getters below work the same way.
    /// </summary>
    public static List<UnitInfo> GetAllDeadUnits(bool onlyFriendly = true)
    {
        return instance.units.Where(x => x.healthStatus == UnitInfo.HealthStatus.Dead && (onlyFriendly ? x.myTeam == UnitInfo.Teams.Friendly : true)).ToList();
    }

    public static List<UnitInfo> GetAllFallenUnits(bool onlyFriendly = true)
    {
        return instance.units.Where(x => x.healthStatus == UnitInfo.HealthStatus.Fallen && (onlyFriendly ? x.myTeam == UnitInfo.Teams.Friendly : true)).ToList();
    }

    public static List<UnitInfo> GetAllWoundedUnits(bool onlyFriendly = true)
    {
        return instance.units.Where(x => x.healthStatus == UnitInfo.HealthStatus.Wounded && (onlyFriendly ? x.myTeam == UnitInfo.Teams.Friendly : true)).ToList();
    }

    public static List<UnitInfo> GetAllRestingUnits()
    {
        return instance.units.Where(x => x.isResting == true).ToList();
    }
    #endregion

    /// <summary>
    /// Duplicates are checked by reference, so two objects with the same id can both be registered.
    /// </summary>
    public static void RegisterUnit(UnitInfo unit)
    {
        if (!instance.units.Contains(unit))
        {
            instance.units.Add(unit);
        }
    }

    public static void UnRegisterUnit(UnitInfo unit)
    {
        instance.units.Remove(unit);
    }

    
    /// <summary>
    /// Finds the entry whose id matches, removes it, and appends the given unit, so the replacement
    /// moves to the end of the list. An unknown id only logs a message.
    /// </summary>
    public static void UpdateUnit(UnitInfo unit)
    {

        if (instance.units.Find(x => x._id == unit._id) != null)
        {
            UnRegisterUnit(instance.units.Find(x => x._id == unit._id));
            RegisterUnit(unit);
        }
        else
        {
            Debug.Log("The unit to replace was not in the file.");
        }
    }

    public static void UnRegisterAllUnits()
    {
        instance.units.Clear();
    }
    #endregion
}
