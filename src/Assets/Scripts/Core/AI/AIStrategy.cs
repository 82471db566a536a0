/*
 * Provides the AI base class that concrete strategies override through Evalulate, plus shared
 * helpers for picking abilities, targets and tiles. The helpers read the acting unit from the tile
 * they are given, so that tile must hold a unit. Most tile pickers take the unit's accessible
 * tiles, filter them with CanMoveTo and attack checks, and keep the best candidate by distance.
 * The danger check can briefly place the unit on another tile as an emulated unit, and it clears
 * it again before returning.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AIStrategy
{
    protected AIStrategy()
    {

    }

    /// <summary>
    /// Strategies are expected to override this method; the base version only logs an error and
    /// reports success.
    /// </summary>
    public virtual bool Evalulate(BaseUnit u, BattlefieldInteractions bfi)
    {
        Debug.Log("ERROR, EVALUATING BASE AISTRATEGY!!!");
        return true;
    }

    ///////
    //
    // Utilitys for any strategy
    //
    ////////

    //Gets most attractive ability available to the current unit
    protected ActiveAbility GetMostAttractiveAbility(BaseTile user, BattlefieldInteractions bfi, ref BaseTile target)
    {
        // Scans the unit's active abilities except NormalAttack, skipping any that are unusable or
        // that score zero or less. The target is written only when an ability is found, so on a
        // null return the caller's target keeps its previous value.
        float bestScore = 0.0f;
        ActiveAbility bestAbility = null;
        BaseTile bestTarget = null;

        BaseUnit unit = user.GetUnit();

        foreach (ActiveAbility ab in unit.ActiveAbilities)
        {
            if (ab == unit.NormalAttack)    //ignore the normal attack. It is handled separately
                continue;

            if (!ab.CanUseAbility(user))    //check if ability is useable
                continue;

            BaseTile t = null;
            float score = ab.GetAIAttractiveness(user, ref t);  //get score for this current ability
            if (score <= 0)
                continue;

            // Ties keep the earlier ability; with scores 1, 0.6 and 1, the first ability is
            // chosen.
            if (bestAbility != null && bestScore >= score)  //don't continue if a higher or equal score was previously found
                continue;

            bestScore = score;
            bestAbility = ab;
            bestTarget = t;
        }

        if (bestAbility == null) //nothing found
            return null;

        target = bestTarget;
        return bestAbility;
    }

    //get a tile that will bring me towards an enemy
    protected BaseTile GetTileTowardsEnemy(BaseTile user, BaseTile victim, BattlefieldInteractions bfi)
    {
        BaseUnit unit = user.GetUnit();

        // Asks A* for a path from the user to the victim; a null result means there is no route.
        List<BaseTile> tiles = AStarNavigation.AStarPath(user, victim, bfi, user.GetUnit(), true, false);
        if (tiles == null) //no path found?
            return null;

        // Walks back from the victim's end of the path, skipping both endpoints and any tile the
        // unit cannot enter, and returns the first tile that remains.
        for (int i = tiles.Count - 1; i >= 0; i--) //starting at the end will find the closest tile that I can move to
        {
            BaseTile t = tiles[i];
            if (t == user)
                continue;

            if (t == victim)
                continue;

            if (!unit.CanMoveTo(t))
                continue;

            return t;
        }
        return null;
    }

    /// <summary>
    /// Picks the accessible tile nearest the user from which the ability can hit anyone. Because an
    /// equal distance does not skip, the last tile at the minimum distance wins; with distances 3,
    /// 2 and 2, the second tile at distance 2 is returned.
    /// </summary>
    public static BaseTile GetClosestTileForAttack(BaseTile user, BaseTile victim, ActiveAbility ability, BattlefieldInteractions bfi)
    {
        BaseUnit unit = user.GetUnit();

        List<BaseTile> tiles = unit.GetAcessibleTiles();
        if (tiles == null) //no path found?
            return null;

        BaseTile closestTile = null;
        int distanceToClosestTile = 0;
        foreach (BaseTile t in tiles)
        {
			
            if (!unit.CanAttackAnyoneFromLocation(t, ability)) 
                continue;


            if (!unit.CanMoveTo(t))
                continue;
            
            int dist = t.GetDistance(user);
            if (closestTile && dist > distanceToClosestTile)
                continue;

            closestTile = t;
            distanceToClosestTile = dist;
        }
        return closestTile;
    }

    /// <summary>
    /// Works like GetClosestTileForAttack, except that a tile only qualifies if the ability can hit
    /// the victim's unit from it.
    /// </summary>
    public static BaseTile GetClosestTileForAttackingUnit(BaseTile user, BaseTile victim, ActiveAbility ability, BattlefieldInteractions bfi)
    {
        BaseUnit unit = user.GetUnit();

        List<BaseTile> tiles = unit.GetAcessibleTiles();
        if (tiles == null) //no path found?
            return null;

        BaseTile closestTile = null;
        int distanceToClosestTile = 0;
        foreach (BaseTile t in tiles)
        {

            if (!unit.CanAttackSpecificFromLocation(t, ability, victim.GetUnit()))
                continue;


            if (!unit.CanMoveTo(t))
                continue;

            int dist = t.GetDistance(user);
            if (closestTile && dist > distanceToClosestTile)
                continue;

            closestTile = t;
            distanceToClosestTile = dist;
        }
        return closestTile;
    }

    //get any unit that I can attack with my default attack
    protected BaseUnit GetAnyAttackableUnit(BaseTile t, BattlefieldInteractions bfi, ActiveAbility ab)
    {
        // Returns the first opposing unit within the ability's maximum range that is on an
        // attackable tile and that the ability can currently be used on, or null if there is none.
        int maxRange = ab.GetMaxRange();

        BaseUnit user = t.GetUnit();
        List<BaseUnit> units = null;

        units = bfi.GetAttackableUnitsInRadius(t, user, maxRange);

        foreach (BaseUnit u in units)
        {
            if (!u.GetTile().HasAttackableUnit())
                continue;

            if (u.GetTeam() == user.GetTeam())
                continue;

            if (!ab.CanUseAbility(t, u.GetTile()))
                continue;

            return u;
        }
        return null;
    }

    protected BaseUnit GetAnyEnemyUnitInDangerousRange(BaseTile MyTile, BaseUnit MyUnit, BattlefieldInteractions bfi)
    {
        List<BaseUnit> otherTeamsUnits = bfi.GetUnitsByTeam(GetOppositeTeam(MyUnit.GetTeam()));

        // When checking a tile the unit is not standing on, the unit is set as that tile's
        // emulated unit so that the enemies' CanUseAbility sees a target there.
        bool emulate = MyUnit.GetTile() != MyTile;
        if (emulate)
            MyTile.SetEmulatedUnit(MyUnit);

        BaseUnit dangerUnit = null;
        // The loop stops with break rather than return so that the emulated unit is always cleared
        // below.
        foreach(BaseUnit enemy in otherTeamsUnits)
        {
            if (enemy.GetTeam() == MyUnit.GetTeam())
                continue;

            if (System.Object.ReferenceEquals(enemy.NormalAttack, null))
                continue;

            if (!enemy.NormalAttack.CanUseAbility(enemy.GetTile(), MyTile))
                continue;

            dangerUnit = enemy;
            break;
        }
        if (emulate)
            MyTile.SetEmulatedUnit(null);
        return dangerUnit;
    }

    /// <summary>
    /// Among the accessible tiles the unit can move to, keeps the one farthest from target. An
    /// equal distance does not replace the current pick, so the first tile found at the maximum
    /// distance wins. The optional filters then drop tiles from which NormalAttack cannot hit
    /// anyone, or tiles that some enemy's NormalAttack could reach.
    /// </summary>
    protected BaseTile GetFurthestTileAwayFrom(BaseTile user, BaseTile target, BattlefieldInteractions bfi, bool avoidAllVunerableTiles = false, bool OnlyAttackableTiles = false)
    {
        BaseUnit unit = user.GetUnit();

        List<BaseTile> tiles = unit.GetAcessibleTiles();
        if (tiles == null) //no path found?
            return null;

        BaseTile FurthestTile = null;
        int FurthestTileDistance = 0;
        foreach (BaseTile t in tiles)
        {
            if (!unit.CanMoveTo(t))
                continue;

            int dist = t.GetDistance(target);
            if (FurthestTile && dist <= FurthestTileDistance)
                continue;

            if(OnlyAttackableTiles && !unit.CanAttackAnyoneFromLocation(t, unit.NormalAttack))
                continue;


            if (avoidAllVunerableTiles && GetAnyEnemyUnitInDangerousRange(t, unit, bfi))
                continue;


            FurthestTile = t;
            FurthestTileDistance = dist;
        }
        return FurthestTile;
    }

    /// <summary>
    /// Searches the tiles within the unit's base ActionPoints value, not its current value, and
    /// calls CanMoveTo with its second argument set to true.
    /// </summary>
    public static BaseTile GetFurthestTileAwayFromStatic(BaseTile user, BaseTile awayFrom, BattlefieldInteractions bfi, int maxDistance = 0)
    {
        BaseUnit unit = user.GetUnit();

        List<BaseTile> tiles = bfi.GetTilesInRadius(user.GetPosition(), unit.ActionPoints.GetBaseValue(), false);
        if (tiles == null)
            return null;

        BaseTile FurthestTile = null;
        int FurthestTileDistance = 0;

        foreach (BaseTile t in tiles)
        {
            if (!unit.CanMoveTo(t, true))
                continue;

            int dist = t.GetDistance(awayFrom);
            if (FurthestTile && dist <= FurthestTileDistance)
                continue;
			
			
			// With a positive maxDistance, a farther tile is taken only if it lies within
			// maxDistance of the user's tile; zero or a negative value means no limit.
			if (maxDistance > 0)	{	//never go beyond a distance from my own tile
				if (t.GetDistance(user) <= maxDistance) {
					FurthestTile = t;
					FurthestTileDistance = dist;
				}
			} else {
				FurthestTile = t;
				FurthestTileDistance = dist;
			}
        }
        return FurthestTile;
    }

    protected List<BaseUnit> GetClosestEnemyUnits(BaseTile t, BattlefieldInteractions bfi, int radius = -1)
    {
        BaseUnit user = t.GetUnit();
        List<BaseUnit> units = null;

        // A positive radius limits the result to attackable units within that radius. Otherwise
        // the result is every unit of the opposite team.
        if (radius > 0)
            units = bfi.GetAttackableUnitsInRadius(t, user, radius);
        else
        {
            units = bfi.GetUnitsByTeam(GetOppositeTeam(user.GetTeam()));
        }
        return units;
    }

    protected BaseUnit GetClosestEnemyUnit(BaseTile t, BattlefieldInteractions bfi, int radius = -1)
    {
        BaseUnit user = t.GetUnit();
        List<BaseUnit> units = GetClosestEnemyUnits(t, bfi, radius);

        BaseUnit closestUnit = null;
        int distanceToClosestEnemyUnit = 0;
        foreach (BaseUnit u in units)
        {
            if (u.GetTeam() == user.GetTeam())
                continue;

            int dist = u.GetTile().GetDistance(t);
            // Ties keep the first unit found, because an equal distance is skipped.
            if (closestUnit && dist >= distanceToClosestEnemyUnit)
                continue;

            closestUnit = u;
            distanceToClosestEnemyUnit = dist;
        }
        return closestUnit;
    }

    protected UnitInfo.Teams GetOppositeTeam(UnitInfo.Teams t)
    {
        // Any team other than Friendly maps to Friendly.
        if (t == UnitInfo.Teams.Friendly)
            return UnitInfo.Teams.Enemy;
        return UnitInfo.Teams.Friendly;
    }

    /// <summary>
    /// Reads the current ActionPoints value, not the base value.
    /// </summary>
    protected int GetActionPoints(BaseUnit u)
    {
        return u.ActionPoints.GetValue();
    }
}
