/*
 * Melee ability that sets the target unit's armor to zero and then deals damage through the
 * attacking unit, at a range of exactly 1. Init fixes its stats and doubles damage from level 4,
 * CanUseAbility adds a check that the target holds an attackable unit before the base rules, and
 * UseAbility clears armor before calling DoInflictDamage. GetAIAttractiveness scans nearby enemies
 * for one the ability can hit and that minimum damage would not finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecimateArmor : ActiveAbility
{
	private const int DoubleDamageLevel = 4;

	private DecimateArmor (){Init ();}

	//Constructor with tile and unit
	public DecimateArmor (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public DecimateArmor (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		levelRequirement = 5;
		abilityName = RCLocalization.RCLocalizationInput.Ability_DecimateArmor;
		minRange = 1;
		maxRange = 1;

		// Either level source can trigger the doubling, the unit or the unit info: a level 4 unit
		// gets double damage, a level 3 one does not.
		if ((u && u.GetLevel() >= DoubleDamageLevel) || (ui != null && ui.Level >= DoubleDamageLevel)) {
			ScaleDamage (2f);
		}
	}

	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		return base.CanUseAbility (from, target, input);
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{
		AudioManager.Play (AudioName.Juggernaut_Abilities_DecimateArmor);

		BaseUnit me = from.GetUnit ();
		BaseUnit target_unit = target.GetUnit ();

		// Armor is zeroed before the damage call rather than after it, so the damage is dealt to a
		// unit whose armor is already 0.
		target_unit.Armor.SetValue (0);
		me.DoInflictDamage (target, this);

		base.UseAbility (ref from, ref target);
	}

	public static DecimateArmor empty(){
		return new DecimateArmor ();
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
			// Enemies at or below the minimum damage are skipped; the first enemy that remains
			// becomes the target with a fixed score of 1.
			if (u.Health.GetValue () <= GetMinDamage ()) {
				continue;
			}
			target = u.GetTile ();
			return 1f;
		}

		return 0f;
	}
}
