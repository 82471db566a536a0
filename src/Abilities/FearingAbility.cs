/*
 * A passive debuff lasting two turn ticks that multiplies incoming damage by 1.5, rounding up.
 */
using UnityEngine;
using static RCLocalization;

public class FearingAbility : PassiveAbility {
    public FearingAbility()
        : base()
    {
		Init ();
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
        TurnsToLast = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_Fearing;
    }

	public override int OnDamageTaken(BaseTile owner, BaseTile damageCauser, ActiveAbility ability, int damageTaken) {
		// Example: 5 damage becomes 7.5 and is ceiled to 8, while 0 damage stays 0.
		return Mathf.CeilToInt(damageTaken * 1.5f);
	}
}
