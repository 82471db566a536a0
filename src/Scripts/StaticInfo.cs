/*
 * Static battle state: mission, rewards, the win flag, and the unit lists taken by
 * SetUnitsInBattle. SaveUnits removes enemies from the save and stores each friendly unit, so
 * SetUnitsInBattle must run first. Otherwise the previous list is saved, and that list starts out
 * empty.
 */
using System.Collections.Generic;

public static class StaticInfo
{
    public static bool hasWon = false;
    public static int mission { get; set; }
    public static int xpToGive { get; set; }
    public static int goldToGive { get; set; }
    private static List<UnitInfo> friendlyUnitsInBattle = new List<UnitInfo>();
    private static List<UnitInfo> enemyUnitsInBattle = new List<UnitInfo>();
    public static void SetUnitsInBattle()
    {
        friendlyUnitsInBattle = UnitManager.GetAllFriendlyUnitsInBattle();
        enemyUnitsInBattle = UnitManager.GetAllEnemyUnits();
    }
    public static List<UnitInfo> GetUnitsInBattle()
    {
        return friendlyUnitsInBattle;
    }
    public static void SaveUnits(bool wasTutorial = false)
    {
        enemyUnitsInBattle = UnitManager.GetAllEnemyUnits();
        UnitInfo.RemoveManyFromSave(enemyUnitsInBattle);
        foreach (UnitInfo unit in friendlyUnitsInBattle)
        {
            unit.inBattle = false;
            if (wasTutorial)
            {
                unit.InstantResting();
                // FinishedTutorial is set only after the loop, so this check reads the value from
                // before this call.
                if(!PlayerProgress.instance.FinishedTutorial)
                    unit.SaveData();
            }
            else
            {
                // Resting is timed from the current local time.
                unit.restStartTime = System.DateTime.Now;
                unit.BeginResting();
                unit.SaveData();
            }
        }
        PlayerProgress.instance.FinishedTutorial = true;
        PlayerProgress.SaveData();
    }
}
