using UnityEngine;

/// <summary>
/// Battlefield_MapPrefab script.
/// Used on prefabs for Battlefields on the world map scene, allowing for
/// battlefield prefabs to make changes to world map objects/have references to
/// them
/// </summary>

public class Battlefield_MapPrefab : MonoBehaviour
{
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {
        
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {
        
    }

    /// <summary>
    /// Used to set the battlefield this prefab corresponds to
    /// </summary>
    /// <param name="b">Battlefield this corresponds to</param>
    public void SetBattlefield(WorldMap_Battlefield b)
    {
        // ReferenceEquals tests for a real null reference and bypasses any overloaded == on the
        // type. A null argument is logged and ignored.
        if (System.Object.ReferenceEquals(b, null))
        {
            Debug.LogError("Attempted to set NULL battlefield on Battlefield_MapPrefab");
            return;

        }
    }


    /// <summary>
    /// Function called when this prefab object is clicked on
    /// </summary>
    void OnMouseDown()
    {
        WorldMap[] maps = FindObjectsOfType(typeof(WorldMap)) as WorldMap[];
        // With no WorldMap in the loaded scenes, the click only logs an error.
        if (maps.Length == 0)
        {
            Debug.LogError("Unable to find world map");
            return;
        }
    }
}
