/*
 * Defines a level-2 enemy-targeted ability whose damage is scaled from the balancing base, ×3 from
 * level 4 and ×2 below that. Using it queues the attack animation, plus an arrow, a short sleep
 * and a hit sound when the user is an Archer. It then zeroes the target's action points and
 * applies damage. If a unit still stands on the target tile, it adds ArmorPiercedAbility before
 * ending the turn. For the AI it scores 1 on the first usable enemy that the minimum damage would
 * not kill.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmorPiercingArrow : ActiveAbility {

	const int ExtraDamageLevel = 4;

	ArmorPiercingArrow() : base()
	{
		Init(null, null, null);
	}
	public ArmorPiercingArrow(UnitInfo u)
	{
		Init(null, null, u);
	}
	
	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        base.Init(t, u, ui);
        levelRequirement = 2;
		abilityName = RCLocalization.RCLocalizationInput.Ability_AmorPiercingArrow;

		// Scaling runs after base.Init has loaded balancing damage. Bounds of 2 to 3 become 6 to 9
		// at level 4 or more, and 4 to 6 below that.
		if( (u && u.GetLevel () >= ExtraDamageLevel) || (ui != null && ui.Level >= ExtraDamageLevel) )
			ScaleDamage(3.0f);
		else
			ScaleDamage(2.0f);
	}

	public override bool CanUseAbility(BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit())
            return false;
		
        return base.CanUseAbility(from, target, input);
	}
	
	public override void UseAbility(ref BaseTile from, ref BaseTile target, int input = 0)
	{

        AudioManager.Play(AudioName.Archer_Abilities_ArmorPiercingArrow);
        
		BaseUnit user = from.GetUnit();
		BaseUnit hit = target.GetUnit();

        AbilityAnimations.PushCharacterAnimation(from.GetUnit(), "attack");
        AbilityAnimations.PushSleepAnimation(1.0f);
		if( user.unitInfo.type == UnitInfo.UnitType.Archer) {
	        AbilityAnimations.PushProjectileAnimation(from.GetUnit(), target.GetUnit(), "arrow", 0.2f);
	        AbilityAnimations.PushSleepAnimation(0.2f);
	        AbilityAnimations.PushSoundAnimation(target.GetUnit(), AudioName.Archer_ArrowHit);
		}
        // Action points are zeroed before damage is applied.
        hit.ActionPoints.SetValue(0);
        user.DoInflictDamage(target, this);

        AbilityAnimations.PushSleepAnimation(1.0f, true, false);
        AbilityAnimations.PushSleepAnimation(2.0f, true, false);

		// The passive is added only if the tile still holds an attackable unit after the damage.
		if (target.HasAttackableUnit())
            hit.AddPassiveAbility(new ArmorPiercedAbility());

        base.UseAbility(ref from, ref target);
	}

	public static ArmorPiercingArrow empty()
	{
		return new ArmorPiercingArrow();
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
            if (u.GetTeam() == t.GetUnit().GetTeam())
                continue;

            if (!u.GetTile().HasAttackableUnit())
                continue;

            if (!CanUseAbility(t, u.GetTile()))
                continue;

            // Skips enemies whose health is at or below the minimum damage, so score 1 goes only
            // to a target that could survive the hit.
            if (u.Health.GetValue() <= GetMinDamage())
                continue;

            target = u.GetTile();
            return 1;
        }
        return 0;
    }

}
