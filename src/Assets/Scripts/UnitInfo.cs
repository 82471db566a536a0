/*
 * Stores each unit's stats, status, abilities and resting state, and saves them as text records in
 * one file under the persistent data path. GenerateSaveString turns a unit into a single record
 * that starts with "#id|", and SaveData, RemoveFromSave and RemoveManyFromSave each read the whole
 * file, replace or drop records by that prefix, and write it back. LoadUnits parses every record
 * in a fixed field order, gives each unit a fresh id from IDManager, then rewrites the whole file
 * so the stored ids match. Level and experience setters apply stat growth. A coroutine started on
 * load ends a unit's rest and saves it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using static RCLocalization;
using UnityEngine;
using UnityEngine.Assertions;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Holds all data for one unit, together with the text format used to save and load it.
/// </summary>
[Serializable]
///
/// This is a class which holds all data about units, necessary for load, save, battle etc.
/// Be careful not to clutter it with functionality, it should only be used as an informaion
/// container.
///
public class UnitInfo
{
    #region enums, consts
    public enum UnitType
    {
        Archer,
        Berserker,
        Juggernaut,
        ShieldMaiden,
        WarBringer,
        StandardUnit
    }

    public enum Teams
    {
        None,
        Friendly,
        Enemy
    }

    public enum HealthStatus
    {
        Default,
        Fallen,
        Dead,
        Wounded
    }

    // Serialize/deserialize separators used throughout the class.
    // Any changes to the constants will break the save system, if you really have to do that
    // make sure you implement a fallback mechanism.
    private const string level0Seperator = "@@@@";
    /// <summary>
    /// Separators nest: records are joined by the level-0 separator, fields by "|", parts of one
    /// attribute or ability list by "$", and pieces inside one list item by ";"; "!" stands for a
    /// field that is absent.
    /// </summary>
    private const string level1Separator = "|";
    private const string level2Separator = "$";
    private const string level3Separator = ";";
    private const string level4Separator = "&";
    private const string notPresent = "!";
    #endregion

    #region Public Vars
    /// <summary>
    /// The id is written as the "#id|" prefix of the unit's record, and every save and remove call
    /// finds the record by matching that prefix.
    /// </summary>
    public int _id
    {
        get { return _pid; }
        set { _pid = value; }
    }

    private int _pid = 0;
    public UnitType type;
    public HealthStatus healthStatus;
    public Teams myTeam;
    public string unitName;
    public bool inBattle;
    public bool controlledByAI;
    public bool chosenForBattle;
    public Attribute Health;
    public Attribute ActionPoints;
    public Attribute Armor;
    public Attribute Shield;
    public Attribute Arrows;
    public int xCoord;
    public int yCoord;
    public string nickName;
    public BaseUnit myUnit;
    /// <summary>
    /// Growth only checks the new value, so the bonuses rely on levels rising one at a time, as the
    /// ExperiencePoints setter does. LoadUnits writes the backing field directly, so loading never
    /// applies the bonuses again.
    /// </summary>
    public int Level
    {
        get { return level; }
        set
        {
            level = value;
            
            // Health gained at levels 3, 6 and 8 is 1 by default, 2 for a Juggernaut and 3 for a
            // ShieldMaiden. For example, a ShieldMaiden reaching level 6 gains 3 base health.
            var inc = 1;
            if (type == UnitType.Juggernaut)
            {
                inc = 2;
            }
            else if (type == UnitType.ShieldMaiden)
            {
                inc = 3;
            }
            
            if (level == 3)
            {
                Health.AddBaseValue(inc);
            }
            else if (level == 6)
            {
                Health.AddBaseValue(inc);
            }
            else if (level == 8)
            {
                Health.AddBaseValue(inc);
            }
            else if (level == 10)
            {
                ActionPoints.AddBaseValue(1);
            }

            // Both attributes are reset after any level change, so a level-up also refills health
            // and action points.
            Health.Reset();
            ActionPoints.Reset();

            if (OnLevelUp != null)
            {
                OnLevelUp();
            }
        }
    }

    /// <summary>
    /// Leftover experience carries over and can pass several levels in one assignment. At level 1,
    /// setting 300 uses 120 to reach level 2, which leaves 180; that is less than the 240 needed
    /// for level 3, so the unit stops at level 2 with 180.
    /// </summary>
    public int ExperiencePoints
    {
        get { return experiencePoints; }
        set
        {
            experiencePoints = value;
            while (experiencePoints >= GetXPRequiredTolevel(Level + 1))
            {
                int subtractionExp = GetXPRequiredTolevel(Level + 1);
                Level++;
                experiencePoints = experiencePoints - subtractionExp;
            }
        }
    }

    /// <summary>
    /// The tests run in order and each match overwrites cost. DateTime.Second is always 0 to 59, so
    /// each second clause always holds and the result depends on RestingTimeLeft alone: 100 gives
    /// 1, 700 gives 4, 2000 gives 8, and 20000 gives 64. A finished rest, which has a negative time
    /// left, gives 1.
    /// </summary>
    public int RestingTimeResetCost()
    {
        if (RestingTimeLeft < 320)
        {
            cost = 1;
        }
        if (RestingTimeLeft >= 320 && restStartTime.Second < 640)
        {
            cost = 2;
        }
        if (RestingTimeLeft >= 640 && restStartTime.Second < 1280)
        {
            cost = 4;
        }
        if (RestingTimeLeft >= 1280 && restStartTime.Second < 1280)
        {
            cost = 8;
        }
        if (RestingTimeLeft >= 2560 && restStartTime.Second < 5120)
        {
            cost = 16;
        }
        if (RestingTimeLeft >= 5120 && restStartTime.Second < 10240)
        {
            cost = 32;
        }
        if (RestingTimeLeft >= 10240)
        {
            cost = 64;
        }
        return cost;
    }

    // Returns the amount of seconds (NOT TURNS!) left until unit has finished resting.
    public int RestingTimeLeft
    {
        get
        {
            int baseTime = 10;
            // The total rest is 10 * 2^level seconds for a Fallen unit and 0 for any other unit. A
            // Fallen level-3 unit rests 80 seconds; any other unit already has 0 or less left once
            // restStartTime has passed.
            int restingTime = (int)(baseTime * Mathf.Pow(2, level) * (healthStatus == HealthStatus.Fallen ? 1 : 0));
            return restingTime - (int)(DateTime.Now - restStartTime).TotalSeconds;
        }
    }

    /// <summary>
    /// Experience needed to go from lvl-1 to lvl, not a running total: 120 for level 2, 240 for
    /// level 3.
    /// </summary>
    public int GetXPRequiredTolevel(int lvl)
    {
        return 120 * (lvl - 1);
    }
    
    public bool isResting;
    public DateTime restStartTime;
    public int roundNumber;
    public bool fallen;
    /// <summary>
    /// At most one active ability of each concrete type, enforced by AddActiveAbility.
    /// </summary>
    public List<ActiveAbility> activeAbilities = new List<ActiveAbility>();
    public List<PassiveAbility> passiveAbilities = new List<PassiveAbility>();
    public ActiveAbility normalAttack;

    #endregion

    #region private vars
    private int level = 1;
    private int experiencePoints;
    int cost;
    #endregion

    // NOTE: when changing anything about saving, ALWAYS make sure you don't break
    // previously saved units. Either by validating old save data, or by creating save files
    // based on save version.
    #region constructors
    // id - unique id, t - type of unit.
    public UnitInfo(int id, UnitType t)
    {
        type = t;
        unitName = NameGenerator.GetName(NameGenerator.NameGenerator_Type.Random, (t == UnitType.Archer) || (t == UnitType.StandardUnit));
        nickName = "No nickname";
        // Starting attribute values come from Balancing for this unit type. Arrows is not part of
        // the save string, so a loaded unit keeps the value of 3 given here.
        Health = new Attribute(RCLocalizationInput.Attribute_Health, Balancing.Units().GetCommonUnitAttributes(type).Health);
        ActionPoints = new Attribute(RCLocalizationInput.Attribute_ActionPoints, Balancing.Units().GetCommonUnitAttributes(type).ActionPoints, Attribute.ResetCondition.Turn,
            -1);
        Armor = new Attribute(RCLocalizationInput.Attribute_Armor, Balancing.Units().GetCommonUnitAttributes(type).Armor, Attribute.ResetCondition.Turn);
        Shield = new Attribute(RCLocalizationInput.Attribute_Shield, Balancing.Units().GetCommonUnitAttributes(type).Shield, Attribute.ResetCondition.Turn);
        Arrows = new Attribute(RCLocalizationInput.Attribute_Arrows, 3, Attribute.ResetCondition.Battle);
        normalAttack = new StandardAttack(this);
        _id = id;
    }
    #endregion

    #region instance methods

    // Call to remove unit data from save
    // (required after unit has gained a level and that new data has been saved)
    public void RemoveFromSave()
    {
        // Reads the whole file, drops this unit's record, and writes the remaining records back,
        // each followed by the record separator.
        var saveLocation = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftunits.rcu";
        var unitsString = File.ReadAllText(saveLocation);
        var list = unitsString.Split(new string[] { level0Seperator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        int index = list.FindIndex(x => x.StartsWith("#" + _id + "|"));
        if (index != -1)
        {
            list.RemoveAt(index);
            string serConcat = string.Empty;
            foreach (string ser in list)
            {
                serConcat += ser + level0Seperator;
            }
            File.WriteAllText(saveLocation, serConcat);
        }
        else
        {
            Debug.LogError("Error removing unit, couldn't find unit: " + this.ToString());
        }
    }

    /// <summary>
    /// Indexes are sorted and removed from the highest down, so that removing one entry does not
    /// shift the positions of the entries still to be removed. Units with no record are skipped.
    /// The count of all units passed in is then handed to IDManager.
    /// </summary>
    public static void RemoveManyFromSave(List<UnitInfo> toRemove)
    {
        var saveLocation = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftunits.rcu";
        var unitsString = File.ReadAllText(saveLocation);
        var list = unitsString.Split(new string[] { level0Seperator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        var indexes = new List<int>();
        foreach (UnitInfo uInfo in toRemove)
        {
            int index = list.FindIndex(x => x.StartsWith("#" + uInfo._id + "|"));
            if (index != -1)
            {
                indexes.Add(index);
            }
        }
        indexes.Sort();
        for (int i = indexes.Count - 1; i >= 0; i--)
        {
            list.RemoveAt(indexes[i]);
        }
        string serConcat = string.Empty;
        foreach (string ser in list)
        {
            serConcat += ser + level0Seperator;
        }
        File.WriteAllText(saveLocation, serConcat);
        IDManager.FreeManyUnitIDs(toRemove.Count);
    }

    // Call to save the serialized string to file.
    // Preferably, this will be called on each creation and after each battle (to reflect EXP gains.)
    // NOTE! Location for saving data *DOES NOT* refer to Unity GameObject as of this implementation.
    // WARNING! Things to not forget; ALWAYS call SaveData() after a unit is done instantiating (Initiated in a class that creates the unit object [not info]).
    public void SaveData()
    {
        // The unit's board position is copied from its tile first, so the saved coordinates match
        // where the unit stands.
        if (myUnit != null && myUnit.GetTile() != null)
        {
            xCoord = myUnit.GetTile().GetPosition().GetX();
            yCoord = myUnit.GetTile().GetPosition().GetY();
        }
        string saveLocation = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftunits.rcu";
        // The save file is created empty when missing, so the read below always has a file.
        if (!File.Exists(saveLocation))
        {
            File.CreateText(saveLocation).Close();
        }

        var unitsString = File.ReadAllText(saveLocation);
        var serialized = GenerateSaveString(this);
        // A unit with no record is appended; otherwise its record is replaced in place, which
        // keeps the order of the records.
        if (!unitsString.Contains("#" + _id + "|"))
        {
            File.AppendAllText(saveLocation, serialized + level0Seperator);
        }
        else
        {
            List<string> list = unitsString.Split(new string[] { level0Seperator }, StringSplitOptions.RemoveEmptyEntries).ToList();

            int index = list.FindIndex(x => x.StartsWith("#" + _id + "|"));
            list[index] = serialized;
            string serConcat = string.Empty;
            foreach (string ser in list)
            {
                serConcat += ser + level0Seperator;
            }
            File.WriteAllText(saveLocation, serConcat);
        }
    }

    // Generates a string; used for saving unit to file.
    private static string GenerateSaveString(UnitInfo u)
    {
        string serialized;
        // Fields 0 to 20 have fixed positions that LoadUnits reads in the same order. Booleans are
        // written as "1" or "0", a null nickname as "!", and the rest start time as
        // DateTime.ToBinary only while the unit is resting.
        serialized = "#" + u._id + "|";
        serialized += u.type + "|";
        serialized += u.healthStatus + "|";
        serialized += u.myTeam + "|";
        serialized += u.unitName + "|";
        serialized += (u.inBattle ? "1" : "0") + "|";
        serialized += (u.controlledByAI ? "1" : "0") + "|";
        serialized += (u.chosenForBattle ? "1" : "0") + "|";
        serialized += u.Health.Serialize(level2Separator) + "|";
        serialized += u.ActionPoints.Serialize(level2Separator) + "|";
        serialized += u.Armor.Serialize(level2Separator) + "|";
        serialized += u.Shield.Serialize(level2Separator) + "|";
        serialized += (u.nickName != null ? u.nickName : notPresent) + "|";
        serialized += u.level + "|";
        serialized += u.experiencePoints + "|";
        serialized += u.xCoord + "|"; // 15
        serialized += u.yCoord + "|";
        serialized += (u.isResting ? "1" : "0") + "|";
        serialized += (u.isResting ? u.restStartTime.ToBinary().ToString() : notPresent) + "|";
        serialized += (u.fallen ? "1" : "0") + "|";
        serialized += u.roundNumber + "|"; // field 20 (0-indexed)
        #region AbilitySerialization
        // This extra "|" leaves an empty field. The split with RemoveEmptyEntries in LoadUnits
        // drops it, so the normal attack is read at index 21, the active abilities at 22 and the
        // passive abilities at 23.
        serialized += "|"; // must be followed up by abilities, always happens in this implementation
        // NormalAttack
        if (u.normalAttack != null)
        {
            serialized += u.normalAttack.Serialize(level2Separator);
        }
        else
        {
            serialized += notPresent;
        }
        serialized += "|";
        // Each active ability is serialized with ";" inside and followed by "$", and an empty list
        // is written as "!", so the field is never empty.
        if (u.activeAbilities.Count > 0)
        {
            foreach (ActiveAbility a in u.activeAbilities)
            {
                serialized += a.Serialize(level3Separator) + level2Separator;
            }
        }
        else
        {
            serialized += notPresent;
        }
        serialized += "|";
        // PassiveAbility[] Serialized below, see ActiveAbility serialize for serialization reference if needed.
        if (u.passiveAbilities.Count > 0)
        {
            foreach (PassiveAbility p in u.passiveAbilities)
            {
                serialized += p.Serialize(level3Separator) + level2Separator;
            }
        }
        else
        {
            serialized += notPresent;
        }
        #endregion
        return serialized;
    }

    // Returns a list of serialized units from "raidcraftunits.rcu" file.
    public static List<UnitInfo> LoadUnits()
    {
        // A missing file is created empty, and an empty list is returned.
        var location = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftunits.rcu";
        var deserialized = new List<UnitInfo>();
        if (!File.Exists(location))
        {
            File.CreateText(location).Close();
            return deserialized;
        }

        var serializedUInfos = File.ReadAllText(location);
        var list = serializedUInfos.Split(new string[] { level0Seperator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        foreach (string s in list)
        {
            // Index 0 holds the "#id" prefix, which is not read. Each loaded unit instead gets a
            // new id from IDManager, so IDManager.ResetUnitIds must run before this, as
            // UnitManager.Start does.
            int fieldIndex = 1;
            string[] serializedUnitInfo = s.Split(new string[] { level1Separator },
                StringSplitOptions.RemoveEmptyEntries);

            // The constructor builds default attributes and abilities for the type; the
            // initializer then overwrites them with the saved values.
            var unit = new UnitInfo(IDManager.GetUnitID(),
                (UnitType)Enum.Parse(typeof(UnitType), serializedUnitInfo[fieldIndex++]))
            {
                healthStatus =
                    (HealthStatus)Enum.Parse(typeof(HealthStatus), serializedUnitInfo[fieldIndex++]),
                myTeam =
                    (Teams)Enum.Parse(typeof(Teams), serializedUnitInfo[fieldIndex++]),
                unitName = serializedUnitInfo[fieldIndex++],
                inBattle = serializedUnitInfo[fieldIndex++] == "1" ? true : false,
                controlledByAI = serializedUnitInfo[fieldIndex++] == "1" ? true : false,
                chosenForBattle = serializedUnitInfo[fieldIndex++] == "1" ? true : false,
                Health = Attribute.Deserialize(serializedUnitInfo[fieldIndex++], level2Separator),
                ActionPoints = Attribute.Deserialize(serializedUnitInfo[fieldIndex++], level2Separator),
                Armor = Attribute.Deserialize(serializedUnitInfo[fieldIndex++], level2Separator),
                Shield = Attribute.Deserialize(serializedUnitInfo[fieldIndex++], level2Separator),
                nickName = serializedUnitInfo[fieldIndex++] != notPresent ? serializedUnitInfo[fieldIndex - 1] : null,
                level = Convert.ToInt32(serializedUnitInfo[fieldIndex++]),
                experiencePoints = Convert.ToInt32(serializedUnitInfo[fieldIndex++]),
                xCoord = Convert.ToInt32(serializedUnitInfo[fieldIndex++]),
                yCoord = Convert.ToInt32(serializedUnitInfo[fieldIndex++]),
                isResting = serializedUnitInfo[fieldIndex++] == "1" ? true : false
            };
            // Index 18 holds the rest start time only while the unit is resting; fieldIndex is not
            // advanced here, so the next read with ++ moves past that field in both cases. A
            // resting unit is taken out of battle selection, and its timer starts only if a
            // CoRoutiner instance exists.
            if (unit.isResting)
            {
                unit.restStartTime = DateTime.FromBinary(Convert.ToInt64(serializedUnitInfo[fieldIndex]));
                unit.chosenForBattle = false;
                if (Singleton<CoRoutiner>.instance != null)
                {
                    Singleton<CoRoutiner>.instance.StartCoroutine(unit.RestingTimer());
                }
            }

            unit.fallen = serializedUnitInfo[++fieldIndex] == "1" ? true : false;
            unit.roundNumber = Convert.ToInt32(serializedUnitInfo[++fieldIndex]);
            #region AbilityDeserialization
            // Each loaded ability has Init called with the unit as its owner before it is used.
            // Active abilities go through AddActiveAbility, so a record holding two abilities of
            // the same type loads only the first.
            if (serializedUnitInfo[++fieldIndex] != notPresent)
            {
                unit.normalAttack = ActiveAbility.Deserialize(serializedUnitInfo[fieldIndex],
                    level2Separator, unit);
                unit.normalAttack.Init(null, null, unit);
            }
            if (serializedUnitInfo[++fieldIndex] != notPresent)
            {
                string[] abilitySerPieces =
                    serializedUnitInfo[fieldIndex].Split(new string[] { level2Separator },
                        StringSplitOptions.RemoveEmptyEntries);
                foreach (string abilitySerPiece in abilitySerPieces)
                {
                    // Abilities
                    ActiveAbility ab = ActiveAbility.Deserialize(abilitySerPiece, level3Separator, unit);
                    ab.Init(null, null, unit);
                    unit.AddActiveAbility(ab);
                }
            }
            if (serializedUnitInfo[++fieldIndex] != notPresent)
            {
                string[] passiveAbilityPieces = serializedUnitInfo[fieldIndex].Split(new string[] { level2Separator },
                    StringSplitOptions.RemoveEmptyEntries);
                foreach (string passiveAbilityPiece in passiveAbilityPieces)
                {
                    // Abilities
                    PassiveAbility ab = PassiveAbility.Deserialize(passiveAbilityPiece, level3Separator, unit);
                    unit.passiveAbilities.Add(ab);
                }
            }
            #endregion
            deserialized.Add(unit);
        }
        // Writes every record again, so the file now holds the newly assigned ids that later
        // SaveData and remove calls will look up.
        string reserialized = string.Empty;
        foreach (UnitInfo ui in deserialized)
        {
            reserialized += GenerateSaveString(ui) + level0Seperator;
        }
        File.WriteAllText(location, reserialized);
        return deserialized;
    }

    // Removes all saved unit data by emptying the save file.
    public static void RemoveAllData()
    {
        // Recreating the file with CreateText truncates it to empty; nothing is done if the file
        // does not exist.
        string location = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftunits.rcu";
        if (File.Exists(location)) File.CreateText(location).Close();
    }

    // Only used for debugging purposes; prints identificatory information about unit.
    public override string ToString()
    {
        return unitName + "\nid " + _id;
    }

    //Timer that keeps track of when when unit is done resting.
    IEnumerator RestingTimer()
    {
        while (isResting)
        {
            // Check if resting has expired
            if (RestingTimeLeft <= 0)
                OnRestingComplete();
            yield return new WaitForSeconds(1f);
        }
        healthStatus = HealthStatus.Default;
        Health.SetValue(Health.GetBaseValue());
        SaveData();
    }

    // Gets called after unit is done resting
    public void OnRestingComplete()
    {
        isResting = false;
    }

    /// <summary>
    /// Marks the unit as resting and calls OnRest on the normal attack and each active ability;
    /// passive abilities are not touched.
    /// </summary>
    public void BeginResting()
    {
        this.isResting = true;
        normalAttack.OnRest();
        foreach (ActiveAbility a in activeAbilities)
            a.OnRest();
    }

    /// <summary>
    /// Gives the same ability rest effects and health restore as a finished rest, at once, without
    /// changing isResting.
    /// </summary>
    public void InstantResting()
    {
        normalAttack.OnRest();
        foreach (ActiveAbility a in activeAbilities)
            a.OnRest();
        healthStatus = HealthStatus.Default;
        Health.SetValue(Health.GetBaseValue());
    }

    // abilities
    public void AddActiveAbility(ActiveAbility ability)
    {
        // An ability is rejected if it is the same instance, or if its runtime type matches any
        // ability already in the list. Both cases only log a warning.
        if (this.activeAbilities.Contains(ability))
        {
            Debug.LogWarning("Attempt to add exact duplicate active ability aborted.");
            return;
        }
        foreach (ActiveAbility ab in this.activeAbilities)
        {
            System.Type currTy = ab.GetType();
            System.Type addTy = ability.GetType();
            if (currTy.Equals(addTy))
            {
                Debug.LogWarning("Attempt to add duplicate active ability aborted: " + currTy.Name + " == " + addTy.Name);
                return;
            }
        }
        this.activeAbilities.Add(ability);
    }

    #endregion

    #region events, handlers

    public delegate void LevelUpEvent();

    /// <summary>
    /// Raised from the Level setter after every level change, including each step that
    /// ExperiencePoints takes.
    /// </summary>
    public event LevelUpEvent OnLevelUp;

    #endregion
}
