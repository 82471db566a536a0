/*
 * A passive lasting five battle ends that adds three armor to its unit at each team turn start.
 * The base turn countdown then does nothing, since TurnsToLast stays at -1.
 */
using UnityEngine;
using static RCLocalization;

public class ShopUltraArmorAbility : PassiveAbility {
    public ShopUltraArmorAbility()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopUltraArmor;
    }

    public override void OnTeamTurnStart(BaseTile t)
    {
        t.GetUnit().Armor.Add(3);
        base.OnTeamTurnStart(t);
    }
}
