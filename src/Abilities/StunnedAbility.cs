/*
 * A passive debuff lasting two turn ticks that ends its unit's turn as soon as a team turn starts,
 * before the shared countdown ticks.
 */
using UnityEngine;
using static RCLocalization;

public class StunnedAbility : PassiveAbility {
    public StunnedAbility()
        : base()
    {
		Init ();
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		TurnsToLast = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_Stunned;
    }

	public override void OnTeamTurnStart (BaseTile t) {
		t.GetUnit ().EndUnitTurn ();
		base.OnTeamTurnStart (t);
	}

}
