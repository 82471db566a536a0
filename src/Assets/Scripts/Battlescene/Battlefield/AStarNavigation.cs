// declared for the build; behaviour comes with issue 3
using System.Collections.Generic;

public static class AStarNavigation
{
	// The meaning of the two flags comes with issue 3.
	public static List<BaseTile> AStarPath(BaseTile from, BaseTile to, BattlefieldInstance battlefield, BaseUnit unit, bool option1 = false, bool option2 = true)
	{
		return null;
	}
}
