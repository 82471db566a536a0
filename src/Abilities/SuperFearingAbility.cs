/*
 * A passive ability whose unit takes double damage; the constructor runs Init, so TurnsToLast (2)
 * and the name are set as soon as it is created.
 */
using UnityEngine;
using static RCLocalization;

// A stronger FearingAbility: the unit takes double damage.
public class SuperFearingAbility : PassiveAbility {
	public SuperFearingAbility()
		: base()
	{
		Init ();
	}

	override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		TurnsToLast = 2;
		abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_SuperFearing;
	}

	public override int OnDamageTaken(BaseTile owner, BaseTile damageCauser, ActiveAbility ability, int damageTaken) {
		// A hit of 3 becomes 6.
		return damageTaken * 2;
	}
}
