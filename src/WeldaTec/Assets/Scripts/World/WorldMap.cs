using UnityEngine;

/// <summary>
/// WorldMap script.
/// Manager of the world map scene: keeps the mission markers up to date with
/// the player's progress
/// </summary>
public class WorldMap : Singleton<WorldMap>
{
    void Start()
    {
        // PlayerProgress loads in its own Start (and again after a new game), show it once it has
        PlayerProgress.instance.OnPlayerProgressLoaded += RefreshDots;
        RefreshDots();
    }

    /// <summary>
    /// Brings the mission markers up to date: a mission is open once the player's level
    /// reaches its number, and shows as won once it has been won (WorldMapProgress is the furthest mission won)
    /// </summary>
    public void RefreshDots()
    {
        int progress = PlayerProgress.instance.WorldMapProgress;
        foreach (WorldMap_Battlefield mission in FindObjectsOfType(typeof(WorldMap_Battlefield)))
        {
            int number = mission.BattleFieldNumber;
            mission.ShowProgress(number <= PlayerProgress.instance.Level,
                PlayerProgress.HasWonBattle(number) || (progress > 0 && number <= progress));
        }
    }
}
