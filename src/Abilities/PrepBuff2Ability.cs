/*
 * A passive buff lasting one battle. Init needs a non-null UnitInfo and raises its health by 3 and
 * its normal attack range by +1 minimum and +2 maximum. When the battle-end countdown removes the
 * buff, OnBuffRemoved takes the damage back and resets boosted health.
 */
using UnityEngine;
using static RCLocalization;

public class PrepBuff2Ability : PassiveAbility {
    private const int DmgBonusMin = 1;
    private const int DmgBonusMax = 2;
    private const int ArmorBonus = 0;
    private const int HealthBonus = 3;

    public PrepBuff2Ability(UnitInfo ui)
        : base()
    {
		Init(null, null, ui);
    }

    private PrepBuff2Ability() : base()
    {
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 1;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff2;

        // The bonus is added only while health is below base plus bonus. For example, base 10 with
        // current 10 becomes 13, and a second Init at 13 adds nothing.
        if (ui.Health.GetValue() < ui.Health.GetBaseValue() + HealthBonus)
        {
            ui.Health.SetValue(ui.Health.GetValue() + HealthBonus);
        }
        ui.normalAttack.UpdateDamageManually(ui.normalAttack.GetMinDamage() + DmgBonusMin, ui.normalAttack.GetMaxDamage() + DmgBonusMax);
    }

    public override void OnTeamTurnStart(BaseTile t)
    {
        base.OnTeamTurnStart(t);
    }

    public override void OnBuffRemoved(UnitInfo unit)
    {
        // above base: GetBaseValue gives the current value then
        if (unit.Health.ValueIsModified() && unit.Health.GetValue() == unit.Health.GetBaseValue())
        {
            unit.Health.Reset();
        }
        // This subtracts the same constants Init added, so Init and OnBuffRemoved must pair up to
        // leave the range unchanged.
        unit.normalAttack.UpdateDamageManually(unit.normalAttack.GetMinDamage() - DmgBonusMin, unit.normalAttack.GetMaxDamage() - DmgBonusMax);
    }

    public static PrepBuff2Ability empty()
    {
        return new PrepBuff2Ability();
    }
}
