using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* search over the battlefield's tiles. Steps go to the eight touching tiles;
/// BaseTile.GetCostBetweenTwoTouchingTiles gives the cost of a step (a diagonal step costs double).
/// </summary>
public static class AStarNavigation
{
	/// <summary>
	/// Returns the tiles from 'from' (index 0) to 'to' (last), or null when there is no target or no path.
	/// targetHoldsUnit: the target tile holds the unit to be reached, so the path may end on that occupied tile.
	/// blockedByUnits: other units block the way (false when only the direction towards a unit is wanted).
	/// </summary>
	public static List<BaseTile> AStarPath(BaseTile from, BaseTile to, BattlefieldInstance field, BaseUnit unit, bool targetHoldsUnit = false, bool blockedByUnits = true)
	{
		if (ReferenceEquals(to, null))
		{
			return null;
		}
		if (!CanEnter(to, to, unit, targetHoldsUnit, blockedByUnits))
		{
			return null;
		}

		List<BaseTile> open = new List<BaseTile>();
		HashSet<BaseTile> seen = new HashSet<BaseTile>();
		HashSet<BaseTile> closed = new HashSet<BaseTile>();

		from.G = 0;
		from.H = from.GetDistance(to);
		from.F = from.H;
		from.PX = -1;
		from.PY = -1;
		open.Add(from);
		seen.Add(from);

		while (open.Count > 0)
		{
			BaseTile current = open[0];
			foreach (BaseTile t in open)
			{
				if (t.F < current.F || (t.F == current.F && t.H < current.H))
				{
					current = t;
				}
			}

			if (ReferenceEquals(current, to))
			{
				return TracePath(from, to, field);
			}

			open.Remove(current);
			closed.Add(current);

			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					if (dx == 0 && dy == 0)
					{
						continue;
					}
					BaseTile next = field.GetTile(current.GetPosition().GetOffset(dx, dy));
					if (ReferenceEquals(next, null) || closed.Contains(next))
					{
						continue;
					}
					if (!CanEnter(next, to, unit, targetHoldsUnit, blockedByUnits))
					{
						continue;
					}

					int g = current.G + current.GetCostBetweenTwoTouchingTiles(next);
					if (seen.Contains(next) && g >= next.G)
					{
						continue;
					}

					next.G = g;
					next.H = next.GetDistance(to);
					next.F = next.G + next.H;
					next.PX = current.GetPosition().GetX();
					next.PY = current.GetPosition().GetY();
					if (seen.Add(next))
					{
						open.Add(next);
					}
				}
			}
		}
		return null;
	}

	private static bool CanEnter(BaseTile tile, BaseTile target, BaseUnit unit, bool targetHoldsUnit, bool blockedByUnits)
	{
		if (targetHoldsUnit && ReferenceEquals(tile, target))
		{
			return tile.isAccessible;
		}
		return tile.CanUnitMoveToTile(unit, !blockedByUnits);
	}

	private static List<BaseTile> TracePath(BaseTile from, BaseTile to, BattlefieldInstance field)
	{
		List<BaseTile> path = new List<BaseTile>();
		BaseTile t = to;
		while (!ReferenceEquals(t, from))
		{
			path.Add(t);
			t = field.GetTile(new TPosition(t.PX, t.PY));
		}
		path.Add(from);
		path.Reverse();
		return path;
	}
}
