/*
 * A passive buff lasting one battle. Init needs a non-null UnitInfo and raises its health by 3 and
 * its normal attack range by +2 minimum and +3 maximum, and the unit gains 1 armor at each team
 * turn start. OnBuffRemoved takes the damage back and resets boosted health.
 */
using UnityEngine;
using static RCLocalization;

public class PrepBuff4Ability : PassiveAbility {
    private const int DmgBonusMin = 2;
    private const int DmgBonusMax = 3;
    private const int ArmorBonus = 1;
    private const int HealthBonus = 3;

    public PrepBuff4Ability(UnitInfo ui)
        : base()
    {
		Init(null, null, ui);
    }

    private PrepBuff4Ability() : base()
    {
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 1;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff4;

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
        // Armor is added at every team turn start for as long as the buff lasts, not once.
        t.GetUnit().Armor.Add(ArmorBonus);
        base.OnTeamTurnStart(t);
    }

    public override void OnBuffRemoved(UnitInfo unit)
    {
        // above base: GetBaseValue gives the current value then
        if (unit.Health.ValueIsModified() && unit.Health.GetValue() == unit.Health.GetBaseValue())
        {
            unit.Health.Reset();
        }
        // This subtracts the same constants Init added, so Init and OnBuffRemoved must pair up.
        unit.normalAttack.UpdateDamageManually(unit.normalAttack.GetMinDamage() - DmgBonusMin, unit.normalAttack.GetMaxDamage() - DmgBonusMax);
    }

    public static PrepBuff4Ability empty()
    {
        return new PrepBuff4Ability();
    }
}
