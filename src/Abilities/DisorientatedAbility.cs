/*
 * A passive debuff lasting two turn ticks that caps its unit's action points at one at each team
 * turn start.
 */
using UnityEngine;
using static RCLocalization;

public class DisorientatedAbility : PassiveAbility {
    public DisorientatedAbility()
        : base()
    {
		Init ();
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		TurnsToLast = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_Disorientated;
    }

	public override void OnTeamTurnStart (BaseTile t) {
        // This only lowers the value, so a unit with 0 or 1 point keeps what it has.
        if (t.GetUnit().ActionPoints.GetValue() > 1)
            t.GetUnit().ActionPoints.SetValue(1);
		base.OnTeamTurnStart (t);
	}
}
