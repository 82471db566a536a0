// declared for the build; behaviour comes with issue 4
using UnityEngine;

public class WorldMap_Battlefield : MonoBehaviour
{
	public int BattleFieldNumber;
	public int MaxUnits;
	public string sceneName;
}
