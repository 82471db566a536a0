using System.Collections.Generic;
using UnityEngine;

public class Charge : ActiveAbility
{

	private const int extraRangeLevel = 9;
	private const int doubleDamageLevel = 5;

	private Charge (){Init ();}

	//Constructor with tile and unit
	public Charge (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public Charge (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		description = RCLocalization.GetString (RCLocalization.RCLocalizationInput.Description_Charge);
		levelRequirement = 2;
		abilityName = RCLocalization.RCLocalizationInput.Ability_Charge;
		minRange = 1;
		maxRange = 3;

		// A unit passed without UnitInfo supplies its own, so both constructors get the same level
		// bonuses.
		if (ui == null && u)
			ui = u.unitInfo;
		// At level 5 damage doubles; at level 9 reach also grows by one, to 1..4 tiles.
		if (ui != null && ui.Level >= doubleDamageLevel) {
			ScaleDamage (2f);
			if (ui.Level >= extraRangeLevel)
				maxRange++;
		}
	}

	/*
	Chances are that you can't cross a tile to damage someone
	behind it.

	IsDirectlyAccessible() returns a list of tiles that will
	be moved over in order. OBSERVE! This list does NOT contain
	the target! It only returns the path.

	If no path exists null is returned

	*/
	public List<BaseTile> IsDirectlyAccessible (BaseTile from, BaseTile target)
	{
		// The target must lie on one straight line from the user, never diagonally.
		sbyte[,] directions = {{0,-1},{1,0},{0,1},{-1,0}}; //no diagonal directions
			
		List<BaseTile> possible_path = new List<BaseTile>();

		//Look in each direction for the target
		for (int i = 0; i < directions.GetLength(0); i += 1) {
			bool failed_t = false;
			bool success = false;
			possible_path.Clear ();
			possible_path.Add (from);

			for (int j = minRange; j <= maxRange; j++) {
				TPosition walker = from.GetPosition ().GetOffset (directions [i, 0] * j, directions [i, 1] * j);
				BaseTile walker_tile = BattlefieldInstance.GetBattlefieldInstance ().GetTile (walker);

				// An off-board tile, a blocked tile or a unit in between ends this direction; the
				// target itself is never added to the path.
				if (ReferenceEquals (walker_tile, null))
					failed_t = true;
				else if (walker_tile == target)
					success = true;
				else if (!walker_tile.isAccessible || walker_tile.HasAttackableUnit ())
					failed_t = true;

				if (failed_t || success)
					break;

				possible_path.Add (walker_tile);
			}

			//Wohoo, we found the missing unit, eradicte him!
			if (!failed_t && success)
				return possible_path;
		}

		return null;
	}
		
	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		if (ReferenceEquals (IsDirectlyAccessible (from, target), null)) {
			return false;
		}
			
		return base.CanUseAbility (from, target, input);
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{


		// Relies on CanUseAbility having passed, otherwise path is null here.
		List<BaseTile> path = IsDirectlyAccessible (from, target);
		// The path starts with the user's own tile, so an adjacent target leaves the charger where
		// it stands.
		BaseTile endTile = path [path.Count - 1];

		AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "chargerun");
		AbilityAnimations.PushMovementAnimation (from.GetUnit (), path);
		endTile.MoveUnitToTile (from.GetUnit ());
		// from is by ref, so the caller sees the charger's new tile.
		from = endTile;

		AbilityAnimations.PushSoundAnimation (from.GetUnit (), AudioName.Juggernaut_Abilities_Charge);
		AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "chargeleap");
		AbilityAnimations.PushSleepAnimation (1.0f);

		BaseUnit chargingUnit = from.GetUnit ();
		chargingUnit.DoInflictDamage (target, this);

		AbilityAnimations.PushSleepAnimation (1.4f, true);

		base.UseAbility (ref from, ref target);
	}

	//Really, why doesn't C# have a proper return type?
	public static Charge empty(){
		return new Charge ();
	}
}
