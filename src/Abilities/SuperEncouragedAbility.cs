/*
 * A passive ability whose unit gains two action points at each of its team's turn starts and deals
 * three more damage per hit; Init sets TurnsToLast to 2.
 */
using UnityEngine;
using static RCLocalization;

// A stronger EncouragedAbility: more action points each turn and more damage.
public class SuperEncouragedAbility : PassiveAbility {
	private SuperEncouragedAbility()
		: base()
	{
	}

	override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		TurnsToLast = 2;
		abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_SuperEncouraged;
	}

	public override void OnTeamTurnStart (BaseTile t) {
		// The points are added before the base handling runs.
		t.GetUnit ().ActionPoints.Add (2);
		base.OnTeamTurnStart (t);
	}

	public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg) {
		// A flat bonus on every hit: 4 damage becomes 7, whatever ability caused it.
		return dmg + 3;
	}

	public static SuperEncouragedAbility empty() {
		return new SuperEncouragedAbility();
	}
}
