/*
 * A passive buff lasting two turn ticks. It gives its unit one extra action point at each team
 * turn start and adds a flat 2 to every damage value the unit inflicts.
 */
using UnityEngine;
using static RCLocalization;

public class EncouragedAbility : PassiveAbility {
    public EncouragedAbility()
        : base()
    {
		Init ();
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		TurnsToLast = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_Encouraged;
    }

	public override void OnTeamTurnStart (BaseTile t) {
		t.GetUnit ().ActionPoints.Add (1);
		base.OnTeamTurnStart (t);
	}

	public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg) {
		return dmg + 2;
	}
}
