/*
 * A passive that lasts five battle ends and adds one armor to its unit at each team turn start.
 * TurnsToLast stays at -1, so turn ticks never remove it.
 */
using UnityEngine;
using static RCLocalization;

public class ShopArmorAbility : PassiveAbility {
    public ShopArmorAbility()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopArmor;
    }

    public override void OnTeamTurnStart(BaseTile t)
    {
        t.GetUnit().Armor.Add(1);
        base.OnTeamTurnStart(t);
    }
}
