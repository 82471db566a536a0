using UnityEngine;

/// <summary>
/// Scene object that runs coroutines for objects that are not MonoBehaviours (e.g. the resting timers of UnitInfo).
/// </summary>
public class CoRoutiner : Singleton<CoRoutiner>
{
}
