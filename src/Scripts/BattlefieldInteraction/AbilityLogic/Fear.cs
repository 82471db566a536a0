/*
 * Ability that marks an enemy with FearingAbility and moves it along an A* path to the tile found
 * as furthest away from the user. DoFearing is static so StandardAttack can trigger the same
 * effect as a passive proc. DoFearing pushes the sound and a pause, adds the passive, then moves
 * the unit and rebinds the caller's target to its new tile. GetAIAttractiveness takes the first
 * enemy in range that passes CanUseAbility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Fear : ActiveAbility
{

	private const int SuperFearLevel = 7;
	private const int minScareRange = 3;
	private const int maxScareRange = 5;

	private Fear (){Init ();}

	//Constructor with tile and unit
	public Fear (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public Fear (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		levelRequirement = 5;
		abilityName = RCLocalization.RCLocalizationInput.Ability_Fear;
		// Both damage bounds are zero, so the ability itself deals no damage.
		minDamage = 0;
		maxDamage = 0;
		minRange = 1;
		maxRange = 2;
	}
		

	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		return base.CanUseAbility (from, target, input);
	}

	public static List<BaseTile> GetTargetTiles(BaseTile from, BaseTile target, int dist){

		BattlefieldInteractions bi = BattlefieldInteractions.GetBattlefieldInteractions ();
	
		//Get the direction away from us:
		int direction_x = target.GetPosition ().GetX () - from.GetPosition ().GetX ();
		int direction_y = target.GetPosition ().GetY () - from.GetPosition ().GetY ();

		if (Mathf.Abs (direction_x) > Mathf.Abs (direction_y) || (Mathf.Abs (direction_x) == Mathf.Abs (direction_y) && UnityEngine.Random.Range (0, 2) == 0)) {
			direction_x = Mathf.Max( Mathf.Min(direction_x, 1), -1);
			direction_y = 0;
		} else {
			direction_y = Mathf.Max( Mathf.Min(direction_y, 1), -1);
			direction_x = 0;
		}

		// The destination is taken from GetFurthestTileAwayFromStatic for the target relative to
		// the user, and the path runs from the target's tile for the target's own unit.
		BaseTile dest = AIStrategy.GetFurthestTileAwayFromStatic (target, from, bi);

		return AStarNavigation.AStarPath(target, dest, bi, target.GetUnit());
	}

	public static void DoFearing (ref BaseTile from, ref BaseTile target)
	{
		AbilityAnimations.PushSoundAnimation (from.GetUnit (), AudioName.Warbringer_Abilities_Fear);
		AbilityAnimations.PushSleepAnimation (0.3f, false, true);

		// The passive is added before any move, so the target is marked even when no path is
		// found.
		target.GetUnit ().AddPassiveAbility (new FearingAbility ());

		// A random whole number from 3 to 5; the integer upper bound of Range is exclusive, hence
		// the +1.
		int fearDist = UnityEngine.Random.Range (minScareRange, maxScareRange+1);

		List<BaseTile> path = GetTargetTiles (from, target, fearDist);

		// On a null path the unit stays in place and target is left unchanged; otherwise the
		// path's last tile is the destination and target is rebound to it.
		if (!ReferenceEquals (path, null)) {
			BaseTile endTile = path [path.Count - 1];

			AbilityAnimations.PushMovementAnimation (target.GetUnit (), path, false);
			endTile.MoveUnitToTile (target.GetUnit ());
			target = endTile;
		}
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{
		// DoFearing runs first so the base call receives the tile the unit was moved to.
		DoFearing (ref from, ref target);
		base.UseAbility (ref from, ref target);
	}

	//Really, why doesn't C# have a proper return type?
	public static Fear empty(){
		return new Fear ();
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
			return 1f;
		}

		return 0f;
	}
}
