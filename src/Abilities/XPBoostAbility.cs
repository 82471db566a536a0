/*
 * A passive lasting one battle, or as many battles as the second constructor is given, that
 * multiplies rewarded XP by 1.5 using Mathf.RoundToInt. For example, 4 XP becomes 6.
 */
using UnityEngine;
using static RCLocalization;

public class XPBoostAbility : PassiveAbility {

    public XPBoostAbility() : base()
    {
        Init();
    }

    public XPBoostAbility(int battles) : base()
    {
        Init();
        // This is set after Init because Init resets BattlesToLast to 1.
        BattlesToLast = battles;
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 1;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_DoubleXP;
    }

    public override int OnRewardedXP(BaseTile owner, int exp)
    {
        return Mathf.RoundToInt(exp * 1.5f);
    }
}
