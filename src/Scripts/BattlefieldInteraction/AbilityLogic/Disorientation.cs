/*
 * Attack in which the user's model walks along an A* path to just short of the target, strikes it,
 * disorients it if it survives, and then walks the same path back. The walks are animation only,
 * so the unit's tile is not changed. PathToTarget is shared by CanUseAbility and UseAbility, so
 * both use the same reach rule. Init scales damage down at lower levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Disorientation : ActiveAbility
{

	private const int DisorientationDealsHalfDamageLevel = 5;
	private const int DisorientationDealsFullDamageLevel = 9;

	private Disorientation (){Init ();}

	//Constructor with tile and unit
	public Disorientation (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public Disorientation (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		abilityName = RCLocalization.RCLocalizationInput.Ability_Disorientation;
		description = RCLocalization.GetString (RCLocalization.RCLocalizationInput.Description_Disorientation);
		levelRequirement = 2;
		abilityTarget = AbilityTarget.EnemyUnit;

		// Damage is quartered below level 5 and halved from 5 to 8, and it stays at the base value
		// from 9 up. If both u and ui are given, a low level in either one picks the smaller
		// scale.
		if ((u && u.GetLevel () < DisorientationDealsHalfDamageLevel) || (ui != null && ui.Level < DisorientationDealsHalfDamageLevel)) {
			ScaleDamage (0.25f);
		} else if ((u && u.GetLevel () < DisorientationDealsFullDamageLevel) || (ui != null && ui.Level < DisorientationDealsFullDamageLevel)) {
			ScaleDamage (0.5f);
		}

		minRange = 2;
		maxRange = 5;
	}

	//Returns path up to the target, without the target tile itself
	public List<BaseTile> PathToTarget(BaseTile from, BaseTile target){
		
		// The last argument is passed as true; the result may end on the target tile, which is
		// removed below.
		List<BaseTile> path = AStarNavigation.AStarPath (from, target, BattlefieldInstance.GetBattlefieldInstance (), from.GetUnit (), true);

		if (ReferenceEquals (path, null)) {
			return null;
		}

		if (path.Count == 0) {
			return null;
		}

		// The target tile is dropped so the walk stops short of it; if nothing is left after that,
		// there is no tile to walk through and the method returns null.
		if (path [path.Count - 1] == target) {
			path.RemoveAt (path.Count - 1);
		}

		if (path.Count == 0) {
			return null;
		}

		// Reach is measured as move cost along the path, not as tile distance: a path costing 6
		// fails against maxRange 5 even when the target is closer.
		if (from.GetUnit ().GetMoveToPathCost (path) > maxRange) {
			return null;
		}

		return path;
	}

	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		if (ReferenceEquals (PathToTarget (from, target), null)) {
			return false;
		}

		return base.CanUseAbility (from, target, input);
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{
		List<BaseTile> path = PathToTarget(from, target);

		AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "walk");
		// No MoveUnitToTile follows this, so from still refers to the user's starting tile after
		// the ability.
		AbilityAnimations.PushMovementAnimation (from.GetUnit (), path, false);
		AbilityAnimations.PushSoundAnimation (from.GetUnit (), AudioName.Shieldmaiden_Abilities_Knockback);
		AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "knockback");
		AbilityAnimations.PushSleepAnimation (1.0f);
			
		BaseUnit attackedUnit = target.GetUnit ();

		BaseUnit attackingUnit = from.GetUnit ();
		attackingUnit.DoInflictDamage (target, this);

		//If we survive we become disorientated
		if(target.HasAttackableUnit()){
			// The target is checked again after the damage so the debuff is skipped when the hit
			// left no attackable unit; attackedUnit was read before the damage call.
			AbilityAnimations.PushSleepAnimation (0.2f, false, true);
			attackedUnit.AddPassiveAbility (new DisorientatedAbility ());
		}

		AbilityAnimations.PushSleepAnimation (0.7f);

		//Trace back to original tile
		path.Reverse ();
		// path was reversed in place just above, so this walk retraces the approach back to the
		// start tile.
		AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "walk");
		AbilityAnimations.PushMovementAnimation (from.GetUnit (), path, false);
		AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "idle");

		base.UseAbility (ref from, ref target);
	}

	public static Disorientation empty(){
		return new Disorientation ();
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
			// The AI uses this only against Berserkers that would survive the user's normal attack
			// minimum, scoring 1.2 for the first match.
			if (u.Health.GetValue () <= t.GetUnit ().NormalAttack.GetMinDamage ()) {
				continue;
			}
			if (u.unitInfo.type != UnitInfo.UnitType.Berserker) {
				continue;
			}
			target = u.GetTile ();
			return 1.2f;
		}

		return 0f;
	}
}
