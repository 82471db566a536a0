using UnityEngine;

///
/// This script is used to select certain aspects about the unit that we will spawn.
/// Placed on the GameObject that have the UnitSpawnPoint script on it.
///
public class UnitSpawn : MonoBehaviour {
#region Public variables
    ///
    /// The class of the unit. This is how the unit will behave in battle and 
    /// will use different textures as well as their own basic attack.
    ///
    public UnitInfo.UnitType unitClass;
    ///
    /// The team of the unit, will make it spawn with props showing it.
    ///
    public UnitInfo.Teams unitTeam;
    ///
    /// The level that the unit will spawn at.
    ///
    public int Level;
    ///
    /// When this is toggled, the game will automatically set the unit to be
    /// controlled by the AI on the opposing forces side.
    ///
    public bool EnemyIsAIControlled = true;
#endregion
}
