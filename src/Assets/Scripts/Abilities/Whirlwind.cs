/*
 * An area active ability for level 2 and up that hits every non-friendly attackable unit within
 * radius 1 of its user, queuing sound, animation and short pauses around the hits. From level 9,
 * Init doubles all its damage through ScaleDamage. At levels 5 to 8 only the chosen target is
 * doubled: UseAbility stores that tile in targetTile before dealing damage, and GetDamage compares
 * against it. The AI values the ability only when at least two enemies are in reach.
 */
using UnityEngine;
using System.Collections.Generic;
using static RCLocalization;

public class Whirlwind : ActiveAbility {

    private const int DoubleDamageLevel = 9;
    private const int DoubleDamageOnTargetLevel = 5;
    private BaseTile targetTile;

    private Whirlwind()
        : base()
    {
        Init();
    }

    public Whirlwind(BaseTile t, BaseUnit u)
    {
        Init(t, u, null);
    }

    public Whirlwind(UnitInfo u)
    {
        Init(null, null, u);
    }

    public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null) {
        base.Init(t, u, ui);
		description = RCLocalization.GetString(RCLocalizationInput.Description_Whirlwind);
        levelRequirement = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Whirlwind;
        abilityTarget = AbilityTarget.EnemyUnit;
        minRange = 0;
        maxRange = 1;
        animationName = "whirlwind";
        // The level is read from the BaseUnit when one is given, and otherwise from the UnitInfo.
        if (u && u.GetLevel() >= DoubleDamageLevel)
        {
            ScaleDamage(2);
        } 
        else if (ui != null && ui.Level >= DoubleDamageLevel)
        {
            ScaleDamage(2);
        }
    }

    public override bool CanUseAbility(BaseTile from, BaseTile target, int input = 0)
    {
        return base.CanUseAbility(from, target, input);
    }


    public override void UseAbility(ref BaseTile from, ref BaseTile target, int input = 0)
    {
        BaseUnit u = from.GetUnit();

        Transform whirlwindEffect;
        if (u.MyTeam == UnitInfo.Teams.Friendly)
        {
            whirlwindEffect = u.gameObject.transform.Find("berserkerEffects_grp/whirlwindFriendly_grp");
        }
        else
        {
            whirlwindEffect = u.gameObject.transform.Find("berserkerEffects_grp/whirlwindEnemy_grp");
        }

        // If the team's effect child is missing, particles is null. The sound is then skipped, but
        // the character animation still plays.
        GameObject particles = (whirlwindEffect != null ? whirlwindEffect.gameObject : null);

        // determine audioname and add sfx animation before the character animation
        if (particles != null)
        {
            AbilityAnimations.PushSoundAnimation(from.GetUnit(), AudioName.Berserker_Abilities_Whirlwind);
        }
        AbilityAnimations.PushCharacterAnimation(from.GetUnit(), "whirlwind", particles);
        AbilityAnimations.PushSleepAnimation(1f, false, false);
		// Hit all units in radius.
		List<BaseUnit> list = new List<BaseUnit>();
        targetTile = target;

        BattlefieldInteractions bf = (BattlefieldInteractions)BattlefieldInstance.GetBattlefieldInstance();

        // Targets are gathered around the user's own tile. The chosen target matters only for the
        // level 5 to 8 bonus in GetDamage.
        List<BaseUnit> targetForTheWhirlwind = bf.GetUnitsInRadius(u.GetTile().GetPosition(), maxRange, true);

        foreach (BaseUnit b in targetForTheWhirlwind)
        {
            if (u.IsFriendly(b))
                continue;
            BaseTile t = b.GetTile();
            if (!t.HasAttackableUnit())
                continue;
            list.Add(b);
        }

        for (int i = 0; i < list.Count; i++)
        {
            BaseUnit b = list[i];
            // After each hit except the last, a 0.1 second pause is queued.
            u.DoInflictDamage(b.GetTile(), this);
            // add a little delay between units being hit
            if (i < (list.Count-1))
            {
                AbilityAnimations.PushSleepAnimation(.1f, true, false);
            }
        }
        AbilityAnimations.PushSleepAnimation(1.4f, true, false);
        base.UseAbility(ref from, ref target);
    }


    public static Whirlwind empty()
    {
        return new Whirlwind();
    }

    public override int GetDamage(BaseTile from, BaseTile to, bool critical_hit = false)
    {
        // This is a hacky modification of the whirlwind damage.
        int level = from.GetUnit().GetLevel();
        // Example: a level 6 user with base damage 4 deals 8 to the target tile and 4 to the
        // others. Before the first UseAbility, targetTile is null, so no tile gets the doubling.
        if (to == targetTile && level >= DoubleDamageOnTargetLevel && level < DoubleDamageLevel)
        {
            return base.GetDamage(from, to, critical_hit) * 2;
        }
        return base.GetDamage(from, to, critical_hit);
    }

	public override float GetAIAttractiveness(BaseTile t, ref BaseTile target) 
	{
        BattlefieldInteractions bf = BattlefieldInteractions.GetBattlefieldInteractions();
		List<BaseUnit> targets = bf.GetUnitsInRadius(t.GetPosition(), GetMaxRange(), GetMaxRange() == 1); 
		int uCount = 0;
        foreach (BaseUnit b in targets)
		{
			if (b.GetTeam() == t.GetUnit().GetTeam())
                continue;
            // Find enemy
            if (!b.GetTile().HasAttackableUnit())
                continue;
            if (!CanUseAbility(t, b.GetTile(), 0))
                continue;
			uCount ++;
			// target ends up as the last enemy counted.
			target = b.GetTile();
		}
		if (uCount <= 1)
			return 0f;
		// Example: 3 enemies give (3-1)*0.8 = 1.6, and 2 enemies give 0.8.
		return (uCount - 1) * 0.8f;
	}
}
