using System;
using System.Collections.Generic;
using UnityEngine;

public class Encourage : ActiveAbility
{

	//Leader levels where we get bonus effects:
	private const int extraHealLevel1 = 5;
	private const int extraHealLevel2 = 9;

	//Normally we heal for 2-3 hp, for multiple levels we get more hp:
	private int HealAmountMin = 2;
	/// <summary>
	/// Defaults for leaders below level 5.
	/// </summary>
	private int HealAmountMax = 3;

	private Encourage (){Init ();}

	//Constructor with tile and unit
	public Encourage (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public Encourage (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		//Initialize Ability
		base.Init (t, u, ui);

		description = RCLocalization.GetString (RCLocalization.RCLocalizationInput.Description_Inspire);
		levelRequirement = 2;
		abilityTarget = AbilityTarget.FriendlyUnit;
		abilityName = RCLocalization.RCLocalizationInput.Ability_Encourage;
		minDamage = 0;
		maxDamage = 0;
		minRange = 1;
		maxRange = 4;

		//Higher level leaders heal more!
		if (ui == null && u)
			ui = u.unitInfo;
		// Level 5 to 8 heals 3-5, level 9 and up heals 5-7.
		if (ui != null) {
			if (ui.Level >= extraHealLevel1) {
				HealAmountMin = 3;
				HealAmountMax = 5;
				if (ui.Level >= extraHealLevel2) {
					HealAmountMin = 5;
					HealAmountMax = 7;
				}
			}
		}
	}

	//Allowed to use ability?
	public bool CanBeHealed (BaseTile target)
	{
		//Special case: Don't allow healing units that are already full health
		if (target.GetUnit ().Health.GetValue () < target.GetUnit ().Health.GetBaseValue ()) {
			return true;
		}
		return false;
	}

	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		//Special case: Don't allow healing units that are already full health
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		if (!CanBeHealed (target)) {
			return false;
		}
		return base.CanUseAbility (from, target, input);
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{
		BaseUnit myUnit = from.GetUnit ();

		AbilityAnimations.PushCharacterAnimation (myUnit, "horn_blowing");
		AbilityAnimations.PushSleepAnimation (1.2f);

		// Integer Random.Range excludes the top, hence +1: 2..3 by default.
		int healing = UnityEngine.Random.Range (HealAmountMin, HealAmountMax+1);
		int prev_hp = target.GetUnit ().Health.GetValue ();
		int max_hp = target.GetUnit ().Health.GetBaseValue ();	//read before healing: an overhealed value would count as the base

		target.GetUnit ().Health.Add (healing);
		// Clamped to base health; at 8 of 10 a heal of 3 gives 10 and realHealing 2.
		target.GetUnit ().Health.SetValue (Mathf.Min (target.GetUnit ().Health.GetValue (), max_hp));
		int realHealing = target.GetUnit ().Health.GetValue () - prev_hp;

		AbilityAnimations.PushHealAnimation (target.GetUnit (), realHealing);
		AbilityAnimations.PushSleepAnimation (0.4f);

		base.UseAbility(ref from, ref target);
	}

	//Really, why doesn't C# have a proper return type?
	public static Encourage empty(){
		return new Encourage ();
	}

	public override float  GetAIAttractiveness (BaseTile t, ref BaseTile target)
	{
		BattlefieldInteractions bi = BattlefieldInteractions.GetBattlefieldInteractions ();

		//If we are going to be attacked, just don't bother
		List<BaseUnit> enemies_in_range = bi.GetUnitsInRadius (t.GetPosition (), 1, true);
		foreach (BaseUnit u in enemies_in_range) {
			if (!u.GetTile ().HasAttackableUnit ()) {
				continue;
			}
			if (u.GetTeam () == t.GetUnit().GetTeam ()) {
				continue;
			}
			ActiveAbility aa = u.NormalAttack;
			if (aa == null) {
				continue;
			}
			if (!aa.CanUseAbility(u.GetTile (), t)) {
				continue;
			}
			return 0f;
		}

		List<BaseUnit> friends_in_range = bi.GetUnitsInRadius (t.GetPosition (), GetMaxRange (), (GetMaxRange () == 1));
		BaseUnit best_unit = null;
		int best_unit_hp_missing = 0;
		foreach (BaseUnit u in friends_in_range) {
			if (!u.GetTile ().HasAttackableUnit ()) {
				continue;
			}
			if (u.GetTeam () != t.GetUnit().GetTeam ()) {
				continue;
			}
			if (!CanUseAbility (t, u.GetTile ())) {
				continue;
			}
			int hp_missing = u.Health.GetBaseValue () - u.Health.GetValue();
			// Gaps of 1 HP or less are ignored.
			if (hp_missing <= 1)
				continue;
			if (best_unit != null) {
				// Only strictly smaller gaps are skipped, so ties go to the later unit.
				if (hp_missing < best_unit_hp_missing) {
					continue;
				}
			}
			best_unit = u;
			best_unit_hp_missing = hp_missing;
		}

		if (best_unit == null) {
			return 0f;
		}

		target = best_unit.GetTile ();
		// Score grows with missing health: 5 missing gives 2.0.
		return best_unit_hp_missing * 0.4f;
	}
}
