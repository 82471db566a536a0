/*
 * Defines an enemy-targeted ability that deals a fixed 1 damage, or 2 when the UnitInfo passed to
 * Init has level 9 or more. It cannot crit, ignores armor and shield, and does not trigger the
 * fall-down impact animation. Using it applies damage through the user's unit, queues a 1.4 second
 * sleep, and then lets the base end the user's turn.
 */
using UnityEngine;

public class BurningTile : ActiveAbility {

	public BurningTile() : base()
	{
		Init ();
	}

    public BurningTile(BaseTile t, BaseUnit u)
	{
		Init(t, u);
	}

	public BurningTile(UnitInfo u)
	{
		Init(null, null, u);
	}
	
	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        base.Init(t, u, ui);
		abilityName = RCLocalization.RCLocalizationInput.Ability_BurningTile;

		// This runs after base.Init, so the fixed damage replaces whatever the base read from
		// balancing. Only the UnitInfo argument is checked for the level bonus, so the (tile,
		// unit) constructor always stays at 1 damage.
		abilityTarget = AbilityTarget.EnemyUnit;
		minDamage = 1;
		maxDamage = 1;

		// Increase Damage per level if applicable
		if( ui != null && ui.Level >= 9) {
			minDamage = 2;
			maxDamage = 2;
		}
	}

	public override bool CanCrit(BaseTile from, BaseTile to) { return false; }
	public override bool IgnoresArmor(BaseTile from, BaseTile to) { return true; }
	public override bool IgnoresShield(BaseTile from, BaseTile to) { return true; }
	
	public override bool CanUseAbility(BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit())
            return false;
		
        return base.CanUseAbility(from, target, input);
	}
	
	public override void UseAbility(ref BaseTile from, ref BaseTile target, int input = 0)
	{
		// The damage call passes the user's own tile, from, as the tile argument rather than
		// target.
		from.GetUnit().DoInflictDamage(from, this);

        AbilityAnimations.PushSleepAnimation(1.4f, true, false);
		base.UseAbility(ref from, ref target);
	}

	public static BurningTile empty()
	{
		return new BurningTile();
	}

	public override bool ImpactCausesFallDownAnimation()
	{
		return false;
	}

}
