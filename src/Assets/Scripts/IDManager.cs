using System.IO;
using UnityEngine;

/// <summary>
/// Hands out the ids of units. An id is never 0 (0 means no id) and is not used by
/// a unit alive in the game nor by a unit saved in "raidcraftunits.rcu".
/// </summary>
public static class IDManager
{
	private static int lastID = 0;
	// Set once the UnitManager has started loading the saved units: from then on they are its units.
	private static bool savedUnitsLoaded = false;

	public static int GetUnitID()
	{
		do
		{
			lastID++;
		}
		while (IsInUse(lastID));
		return lastID;
	}

	// Starts counting from the beginning again: the saved units are about to be loaded and get their ids again.
	public static void ResetUnitIds()
	{
		lastID = 0;
		savedUnitsLoaded = true;
	}

	// Gives back the ids of removed units, so they can be handed out again.
	public static void FreeManyUnitIDs(int count)
	{
		lastID = Mathf.Max(0, lastID - count);
	}

	private static bool IsInUse(int id)
	{
		if (Object.FindObjectOfType(typeof(UnitManager)) != null
			&& UnitManager.GetAllUnits().Exists(x => x._id == id))
		{
			return true;
		}
		foreach (BaseUnit unit in Object.FindObjectsOfType(typeof(BaseUnit)))
		{
			if (unit.unitInfo != null && unit.unitInfo._id == id)
			{
				return true;
			}
		}
		if (savedUnitsLoaded)
		{
			return false;
		}
		// The same test UnitInfo.SaveData uses to find a unit's record.
		string saveLocation = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftunits.rcu";
		return File.Exists(saveLocation) && File.ReadAllText(saveLocation).Contains("#" + id + "|");
	}
}
