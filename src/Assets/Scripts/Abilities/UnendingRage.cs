/*
 * A melee active ability for units of level 5 and up. It strikes one adjacent attackable target
 * three times, or four times from level 7, and stops early once the target can no longer be
 * attacked. The AI scores it 1.0 for the first enemy in range that can take every strike at
 * minimum damage, and 0 otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using static RCLocalization;

public class UnendingRage : ActiveAbility {

    private const int ExtraAttackLevel = 7;


    private UnendingRage()
        : base()
    {
        Init();
    }

    public UnendingRage(BaseTile t, BaseUnit u)
    {
		Init (t, u, null);

    }

    public UnendingRage(UnitInfo u)
    {
		Init (null, null, u);

    }

    public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
		base.Init (t, u, ui);
        levelRequirement = 5;
        abilityName = RCLocalization.RCLocalizationInput.Ability_UnendingRage;
        minRange = 1;
        maxRange = 1;
	}

    public override bool CanUseAbility(BaseTile from, BaseTile target, int input = 0)
    {
        return target.HasAttackableUnit();
    }

    protected int GetAttackCount(BaseTile from) 
    {
        BaseUnit u = from.GetUnit();
        // Example: a level 7 unit gets 4 strikes, while a level 6 unit gets 3.
        return (u.GetLevel() >= ExtraAttackLevel ? 4 : 3);
    }

    public override void UseAbility(ref BaseTile from, ref BaseTile target, int input = 0)
    {
        AudioManager.Play(AudioName.Berserker_Abilities_UnendingRage);
        BaseUnit u = from.GetUnit();
        int count = GetAttackCount(from);
        for (int i = 0; i < count; i++)
        {
            if (!target.HasAttackableUnit())
            {  // Target has been killed, no need to hit again.
                break;
            }
            u.DoInflictDamage(target, this);
        }

        // This runs after the strikes and always with input 0, whatever input was passed in.
        base.UseAbility(ref from, ref target, 0);
    }

    public static UnendingRage empty() {
        return new UnendingRage();
    }

    public override float GetAIAttractiveness(BaseTile t, ref BaseTile target) 
    {
        BattlefieldInteractions bf = BattlefieldInteractions.GetBattlefieldInteractions();
        List<BaseUnit> targets = bf.GetUnitsInRadius(t.GetPosition(), GetMaxRange(), GetMaxRange() == 1); 
        foreach (BaseUnit b in targets)
        {
            if (b.GetTeam() == t.GetUnit().GetTeam())
                continue;
            // Find enemy
            if (!b.GetTile().HasAttackableUnit())
                continue;
            if (!CanUseAbility(t, b.GetTile(), 0))
                continue;
            // Example: minimum damage 3 with 3 strikes gives 9, so an enemy with 8 health is
            // skipped and the next candidate is checked.
            if (b.Health.GetValue() < GetMinDamage() * GetAttackCount(t)) // Don't waste strikes on a corpse
                continue;
            // target is passed by ref, so the caller learns which tile was picked.
            target = b.GetTile();
            return 1.0f;
        }

        return 0f;
    }


}
