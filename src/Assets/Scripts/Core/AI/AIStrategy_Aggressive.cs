using UnityEngine;

public class AIStrategy_Aggressive : AIStrategy
{
    public AIStrategy_Aggressive()
        : base()
    {

    }

    /// <summary>
    /// Priority order is retreat, special ability, normal attack, approach, end turn. Each branch
    /// issues one command and returns true.
    /// </summary>
    public override bool Evalulate(BaseUnit u, BattlefieldInteractions bfi)
    {
        //check our minimal range. If everyones in danger range, dont even try to attack
        //we need to go find us a better spot
        BaseUnit dangerUnit = null;
        // Only units whose min range exceeds 1 retreat. The chosen tile must be out of every
        // enemy's normal attack reach and still allow an attack.
        if (u.NormalAttack.GetMinRange() > 1)
        {
            dangerUnit = GetAnyEnemyUnitInDangerousRange(u.GetTile(), u, bfi);
            if (dangerUnit)
            {
                BaseTile furthestTile = GetFurthestTileAwayFrom(u.GetTile(), dangerUnit.GetTile(), bfi, true, true);

                if (furthestTile)
                {
                    bfi.OnCommandMove(u.GetTile(), furthestTile);
                    return true;
                }
            }
        }

        //get most attractive ability	
        BaseTile abilityTarget = null;

        ActiveAbility mostAttractiveAbility = GetMostAttractiveAbility(u.GetTile(), bfi, ref abilityTarget);
        if (!System.Object.ReferenceEquals(mostAttractiveAbility, null))
        {
            bfi.OnCommandUseAbility(u.GetTile(), abilityTarget, mostAttractiveAbility, 1);
            return true;
        }



        //check attack against every unit that I can attack
        //do this only if I can reach them
        //otherwise move towards them
        BaseUnit target = GetAnyAttackableUnit(u.GetTile(), bfi, u.NormalAttack);
        if (target)
        {
            bfi.OnCommandUseAbility(u.GetTile(), target.GetTile(), u.NormalAttack, 1);
            return true;
        }

        target = GetClosestEnemyUnit(u.GetTile(), bfi);
        // Moving needs action points left. It first tries a tile to attack from, then falls back
        // to a step along the path.
        if (target != null && GetActionPoints(u) > 0)
        {
            BaseTile tileTowardsEnemy = GetClosestTileForAttack(u.GetTile(), target.GetTile(), u.NormalAttack, bfi);

            if (tileTowardsEnemy != null)
            {
                bfi.OnCommandMove(u.GetTile(), tileTowardsEnemy);
                return true;
            }
            else
            {//move towards enemy
                tileTowardsEnemy = GetTileTowardsEnemy(u.GetTile(), target.GetTile(), bfi);
                if (tileTowardsEnemy != null)
                {
                    bfi.OnCommandMove(u.GetTile(), tileTowardsEnemy);
                    return true;
                }
            }
        }

        //end unit turn
        u.EndUnitTurn();
        return true;
    }
}
