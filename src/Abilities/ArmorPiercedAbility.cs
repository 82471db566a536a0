/*
 * A passive debuff lasting two turn ticks. At each team turn start it takes one action point from
 * its unit, then lets the shared countdown in PassiveAbility run.
 */
using UnityEngine;
using static RCLocalization;

public class ArmorPiercedAbility : PassiveAbility {
    public ArmorPiercedAbility()
        : base()
    {
		Init (null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		TurnsToLast = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ArmorPierced;
        particleEffect = "myEffects/ArcherArmorPiercing";
	}



	public override void OnTeamTurnStart (BaseTile t) {
        t.GetUnit().ActionPoints.Subtract(1);
		base.OnTeamTurnStart (t);
	}
}
