// declared for the build; behaviour comes with issue 4
using UnityEngine;

public class WorldMap : Singleton<WorldMap>
{
	public void RefreshDots()
	{
	}
}
