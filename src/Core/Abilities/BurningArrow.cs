/*
 * Defines a level-2 area ability with a radius of 1 around the target tile. Damage comes from
 * balancing and is doubled from level 5. Using it queues attack and projectile animations, then
 * gives every tile in the radius its own TileInfliction lasting 3. It damages each non-friendly
 * unit in the radius and ends the turn. Its AI score counts the valid enemies next to a usable
 * primary target.
 */
using UnityEngine;
using System.Collections.Generic;

public class BurningArrow : ActiveAbility {

    /// <summary>
    /// These bound the affected area and the lifetime of each TileInfliction.
    /// </summary>
    const int radius = 1;
    const int duration = 3;

	BurningArrow() : base()
	{
		Init(null, null, null);
	}

    public BurningArrow(BaseTile t, BaseUnit u)
	{
		Init(t, u, null);
	}

	public BurningArrow(UnitInfo u)
	{
		Init(null, null, u);
	}
	
	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        base.Init(t, u, ui);
        description = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Description_FireArrow);
        abilityName = RCLocalization.RCLocalizationInput.Ability_BurningArrow;

		levelRequirement = 2;
		abilityTarget = AbilityTarget.EnemyUnit;

        //Double the damage if we are Lv 5+
        if (ui == null && u)
            ui = u.unitInfo;
        // The level comes from the UnitInfo, or from the unit's info when only a unit was given.
        // At 5 or more, both bounds double; 3 to 4 becomes 6 to 8.
        if(ui != null && ui.Level >= 5)
        {
            Debug.Log(maxDamage);
            minDamage = minDamage * 2;
            maxDamage = maxDamage * 2;
            Debug.Log(maxDamage);
        }
	}

	/// <summary>
	/// Besides the base checks, the target tile must hold an attackable unit, be accessible and not
	/// be immune to status effects.
	/// </summary>
	public override bool CanUseAbility(BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit())
            return false;
        if (!target.isAccessible)
            return false;
		if (target.isImmuneToStatusEffects)
			return false;

        return base.CanUseAbility(from, target, input);
	}

	public override void UseAbility(ref BaseTile from, ref BaseTile target, int input = 0)
	{
        BaseUnit user = from.GetUnit();
        GameObject attackArrow = Helpers.instance.FindRecursively(user.gameObject.transform, "fireArrowFriendly");
        AbilityAnimations.PushCharacterAnimation(from.GetUnit(), "attack", attackArrow);
        AbilityAnimations.PushSleepAnimation(1.0f);

		if (target.HasAttackableUnit())
			AbilityAnimations.PushProjectileAnimation(from.GetUnit(), target.GetUnit(), "arrow", 0.2f);
		else
			AbilityAnimations.PushProjectileAnimation(from.GetUnit(), target, "arrow", 0.2f);

		AbilityAnimations.PushSleepAnimation(0.2f);
        AbilityAnimations.PushSoundAnimation(from.GetUnit(), AudioName.Archer_Abilities_BurningArrow);

		//iterate over all Tiles affected, get the tiles and give statuseffects
        BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();

        // Each tile in the radius gets a separate TileInfliction, and each one is both animated
        // and registered on the battlefield.
        List<BaseTile> affectedTiles = bfi.GetTilesInRadius(target.GetPosition(), radius, true);
        foreach (BaseTile t in affectedTiles)
        {
            TileInfliction ti = new TileInfliction(this, from.GetUnit(), duration);
            ti.AddTile(t);

            AbilityAnimations.PushActivateAnimation(ti);
            bfi.AddInfliction(ti);
        }

		//do damage to all units in area		
		List<BaseUnit> affectedUnits = bfi.GetUnitsInRadius(target.GetPosition(), radius, true);
		// Every non-friendly unit in the radius takes a separate damage roll, including the unit
		// on the target tile, with a 0.1 second pause queued after each.
		foreach (BaseUnit u in affectedUnits) {
			if (u.IsFriendly(from.GetUnit()))
				continue;

            from.GetUnit().DoInflictDamage(u.GetTile(), this);

            AbilityAnimations.PushSleepAnimation(0.1f);
		}

        AbilityAnimations.PushSleepAnimation(1.4f, true, false);
        base.UseAbility(ref from, ref target);
	}

	public static BurningArrow empty()
	{
		return new BurningArrow();
	}

    /// <summary>
    /// A unit is valid if it is on another team than the unit on tile t and stands on an attackable
    /// tile.
    /// </summary>
    bool IsValidTarget(BaseTile t, BaseUnit u)
    {
        if (u.GetTeam() == t.GetUnit().GetTeam())
            return false;

        if (!u.GetTile().HasAttackableUnit())
            return false;

        return true;
    }

    public override float GetAIAttractiveness(BaseTile t, ref BaseTile target)
    {
        BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();

        List<BaseUnit> units = bfi.GetUnitsInRadius(t.GetPosition(), GetMaxRange(), GetMaxRange() == 1);
        //check attack against every unit that I can attack
        //do this only if I can reach them
        //otherwise move towards them
        foreach (BaseUnit u in units)
        {
            if (!IsValidTarget(t, u))
                continue;

            if (!CanUseAbility(t, u.GetTile()))
                continue;

            // Counts the valid enemies in the radius around the primary target, not counting the
            // primary target itself.
            List<BaseUnit> splashTargets = bfi.GetUnitsInRadius(u.GetTile().GetPosition(), radius, true);
            int amount = 0;
            foreach (BaseUnit st in splashTargets)	
            {
                if (System.Object.ReferenceEquals(st, u))
                    continue;

                if (!IsValidTarget(t, st))
                    continue;

                amount++;
            }
            // A target with no valid neighbours is never chosen. Each neighbour adds 0.6, so two
            // neighbours score 1.2 and beat ArmorPiercingArrow's 1, while one scores 0.6.
            if (amount > 0)
            {
                target = u.GetTile();
                return amount * 0.6f;
            }
        }
        return 0;
    }
}
