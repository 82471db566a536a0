/*
 * Five passive classes that each last five battle ends and add a random bonus to every damage
 * value their unit inflicts. The bonus bounds come from the two constants in each class.
 */
using System;
using UnityEngine;
using static RCLocalization;

public class ShopDamagePlus_1_2 : PassiveAbility {
    private const int DmgBonusMin = 1;
    private const int DmgBonusMax = 2;

    /// <summary>
    /// Init needs no unit, so this class can be built with no arguments, as Deserialize does.
    /// </summary>
    public ShopDamagePlus_1_2()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        // OnBattleEnd counts 5 down to 0 and removes the passive on the fifth battle end.
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_1_2;
    }

    public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg)
    {
        // With int arguments, UnityEngine.Random.Range excludes the upper bound, hence the +1.
        // This adds 1 or 2, rolled again on each hit, so 6 damage returns 7 or 8.
        return dmg + UnityEngine.Random.Range(DmgBonusMin, DmgBonusMax + 1);
    }
}

public class ShopDamagePlus_1_3 : PassiveAbility {
    private const int DmgBonusMin = 1;
    private const int DmgBonusMax = 3;

    public ShopDamagePlus_1_3()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_1_3;
    }

    public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg)
    {
        // This adds 1, 2 or 3, rolled again on each hit.
        return dmg + UnityEngine.Random.Range(DmgBonusMin, DmgBonusMax + 1);
    }
}

public class ShopDamagePlus_2_3 : PassiveAbility {
    private const int DmgBonusMin = 2;
    private const int DmgBonusMax = 3;

    public ShopDamagePlus_2_3()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_2_3;
    }

    public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg)
    {
        // This adds 2 or 3, rolled again on each hit.
        return dmg + UnityEngine.Random.Range(DmgBonusMin, DmgBonusMax + 1);
    }
}

public class ShopDamagePlus_2_4 : PassiveAbility {
    private const int DmgBonusMin = 2;
    private const int DmgBonusMax = 4;

    public ShopDamagePlus_2_4()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_2_4;
    }

    public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg)
    {
        // This adds 2, 3 or 4, rolled again on each hit.
        return dmg + UnityEngine.Random.Range(DmgBonusMin, DmgBonusMax + 1);
    }
}

public class ShopDamagePlus_2_5 : PassiveAbility {
    private const int DmgBonusMin = 2;
    private const int DmgBonusMax = 5;

    public ShopDamagePlus_2_5()
        : base()
    {
		Init(null, null, null);
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        BattlesToLast = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_2_5;
    }

    public override int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg)
    {
        // This adds 2 to 5 inclusive, rolled again on each hit.
        return dmg + UnityEngine.Random.Range(DmgBonusMin, DmgBonusMax + 1);
    }
}
