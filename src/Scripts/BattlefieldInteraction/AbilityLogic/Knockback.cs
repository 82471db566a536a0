/*
 * Ability that pushes an enemy one tile further along the straight line from the user, stuns it,
 * and deals damage only from level 7. CanUseAbility only checks that the target holds an
 * attackable unit and returns true without the base checks. UseAbility moves the unit before
 * stunning and damaging it, so the damage follows it to its new tile. The AI picks the first enemy
 * in range that survives minimum damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class Knockback : ActiveAbility
{

	private const int KnockbackDealsDamageLevel = 7;

	private Knockback (){Init ();}

	//Constructor with tile and unit
	public Knockback (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public Knockback (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		abilityName = RCLocalization.RCLocalizationInput.Ability_Knockback;
		levelRequirement = 5;

		// Below level 7 damage is scaled to zero; at 7 or more it keeps the base value.
		if ((u && u.GetLevel () < KnockbackDealsDamageLevel) || (ui != null && ui.Level < KnockbackDealsDamageLevel)) {
			ScaleDamage (0f);
		}

		minRange = 1;
		maxRange = 2;
	}


	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		return true;
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
		{

		AudioManager.Play (AudioName.Shieldmaiden_Abilities_Knockback);

		BaseUnit attackedUnit = target.GetUnit();

		//Move the unit to the neighbouring tile
		BattlefieldInstance bi = BattlefieldInstance.GetBattlefieldInstance ();

		// Only straight lines are handled: in the same column the target steps one tile in y away
		// from the user, in the same row one tile in x, and a diagonal target is not moved. For
		// example, a user at (2,3) pushes a target at (2,4) to (2,5).
		if (from.GetPosition ().GetX () == target.GetPosition ().GetX ()) {
			if (from.GetPosition ().GetY () < target.GetPosition ().GetY ()) {
				// The ?. skips the move when GetTile returns null for that position, leaving the
				// unit where it was.
				bi.GetTile (new TPosition(target.GetPosition ().GetX (), target.GetPosition ().GetY () + 1  ))?.MoveUnitToTile (attackedUnit);
			} else {
				bi.GetTile (new TPosition(target.GetPosition ().GetX (), target.GetPosition ().GetY () - 1  ))?.MoveUnitToTile (attackedUnit);
			}
		} else if (from.GetPosition ().GetY () == target.GetPosition ().GetY ()) {
			if (from.GetPosition ().GetX () < target.GetPosition ().GetX ()) {
				bi.GetTile (new TPosition(target.GetPosition ().GetX () + 1, target.GetPosition ().GetY ()   ))?.MoveUnitToTile (attackedUnit);
			} else {
				bi.GetTile (new TPosition(target.GetPosition ().GetX () - 1, target.GetPosition ().GetY()   ))?.MoveUnitToTile (attackedUnit);
			}
		}

		attackedUnit.AddPassiveAbility (new StunnedAbility ());

		// attackedUnit.GetTile() is read after the push, so the damage lands on the unit's current
		// tile and not the original target tile.
		if (from.GetUnit ().GetLevel () >= KnockbackDealsDamageLevel) {
			from.GetUnit ().DoInflictDamage (attackedUnit.GetTile (), this);
		}

		base.UseAbility (ref from, ref target);
	}

	public static Knockback empty(){
		return new Knockback ();
	}

	public override float  GetAIAttractiveness (BaseTile t, ref BaseTile target)
	{
		BattlefieldInteractions bi = BattlefieldInteractions.GetBattlefieldInteractions ();
		List<BaseUnit> units_in_range = bi.GetUnitsInRadius (t.GetPosition (), GetMaxRange (), (GetMaxRange () == 1));

		foreach (BaseUnit u in units_in_range) {
			if (u.GetTeam () == t.GetUnit().GetTeam ()) {
				continue;
			}
			if (!u.GetTile ().HasAttackableUnit ()) {
				continue;
			}
			if (!CanUseAbility (t, u.GetTile ())) {
				continue;
			}
			if (u.Health.GetValue () <= GetMinDamage ()) {
				continue;
			}
			target = u.GetTile ();
			// Scores 1.5 for the first enemy in range that passes CanUseAbility and has more
			// health than the minimum damage.
			return 1.5f;
		}

		return 0f;
	}
}
