/*
 * Defines the base for usable abilities, holding the damage and range bounds, the level
 * requirement, the cooldown state and the target kind. Init fills range and damage from the unit
 * type's balancing attributes, and subclasses then override or scale those values after calling
 * base.Init. The two CanUseAbility overloads gate use on cooldown, ended turn, level, target
 * allegiance and range. UseAbility ends the user's turn. Serialize and Deserialize round-trip the
 * name and the cooldown state as separator-joined text.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActiveAbility : BaseAbility {

	public string animationName = string.Empty;
    public List<OnActivationComplete> OnActivationCompleteDelegates = new List<OnActivationComplete>();

    //damage
    protected int minDamage;
	protected int maxDamage;
	
	//range
	protected int minRange;
	protected int maxRange;	
	protected int levelRequirement;

    /// <summary>
    /// Cooldown state is set through the properties and is written by Load, OnRest and OnNextTurn.
    /// </summary>
    bool onCooldown = false;
    int cooldownTimer = 0;

    public enum AbilityTarget
        {
            EnemyUnit,
            FriendlyUnit,
            Tile,
            Self,
            None,
        }

	protected AbilityTarget abilityTarget = AbilityTarget.EnemyUnit;
	
	protected ActiveAbility() : base()
	{
        Init();
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
	{
		base.Init(t, u, ui);
		abilityTarget = AbilityTarget.EnemyUnit;
		
		// A BaseUnit takes priority over a UnitInfo; with neither, range and damage are left as
		// they are.
		if (u != null)
			UpdateVariablesFromUnit(u);
		else if(ui != null)
			UpdateVariablesFromUnit(ui);
	}

	public virtual int GetDamage(BaseTile from, BaseTile to, bool critical_hit = false)
    {
		BattlefieldInstance bfi = BattlefieldInstance.GetBattlefieldInstance();
		// In the tutorial, damage is always the maximum and critical hits are ignored.
		if (bfi != null && bfi.Tutorial == true)
			return GetMaxDamage ();	//no random damage in the tutorial
		
		
		// A critical hit rounds the maximum times 1.4 upward; a maximum of 5 gives 7.
		if(critical_hit)
            return Mathf.CeilToInt(GetMaxDamage() * 1.4f);
		// The upper bound of the integer Random.Range is exclusive, so the +1 makes maxDamage
		// reachable; for 2 to 4, the result is 2, 3 or 4.
		return Random.Range (GetMinDamage(), GetMaxDamage() + 1);
	}

	public virtual bool IgnoresArmor(BaseTile from, BaseTile to)	{	return false;	}	
	public virtual bool IgnoresShield(BaseTile from, BaseTile to)	{	return false;	}
    public virtual bool CanCrit(BaseTile from, BaseTile to) { return true; }
	
	public int GetMinDamage()
	{
		return minDamage;
	}
	
	public int GetMaxDamage()
	{
		return maxDamage;
	}

	public int GetMinRange()
	{
		return minRange;
	}
	
	public int GetMaxRange()
	{
		return maxRange;
	}

    public bool OnCooldown { get { return onCooldown; } set { onCooldown = value; } }
    public int CooldownTimer { get { return cooldownTimer; } set { cooldownTimer = value; } }


    /// <summary>
    /// This checks only the user's state: not on cooldown, turn not ended, and level requirement
    /// met.
    /// </summary>
    public virtual bool CanUseAbility(BaseTile user)
    {
        if (OnCooldown)
            return false;

        if (user.GetUnit().HasEndedTurn())
            return false;

		if (!MeetsLevelRequirement (user))
			return false;

        return true;
    }

	/// <summary>
	/// EnemyUnit abilities need an attackable non-friendly unit on the target tile, and
	/// FriendlyUnit abilities need a friendly one. Tile, Self and None skip the allegiance check.
	/// </summary>
	public virtual bool CanUseAbility(BaseTile user, BaseTile target, int input = 0)
	{
		if (GetAbilityTarget() == AbilityTarget.EnemyUnit)
        {
            if (!target.HasAttackableUnit() || user.GetUnit().IsFriendly(target.GetUnit()))
                return false;
        }
        if (GetAbilityTarget() == AbilityTarget.FriendlyUnit)
        {
            if (!target.HasAttackableUnit() || !user.GetUnit().IsFriendly(target.GetUnit()))
            return false;
        }
		
        if (!CanUseAbility(user))
            return false;
		
		// Self abilities skip the range check entirely.
		if (GetAbilityTarget() != AbilityTarget.Self)
		{
		    if (!IsInRange(user, target))
			    return false;
		}	

        return true;
	}
	
	public bool IsInRange(BaseTile user, BaseTile target)
	{
		// A bound of 0 or less is unbounded; with a minimum of 2 and a maximum of 4, attack
		// distances 1 and 5 fail and 2 to 4 pass.
		int dist = user.GetAttackDistance(target, GetMinRange());
		if (GetMinRange() > 0)
		{
			if (dist < GetMinRange())
				return false;
		}
		
		if (GetMaxRange() > 0)
		{
			if (dist > GetMaxRange())
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Ending the turn happens here, so subclasses call base.UseAbility after queuing their own
	/// effects.
	/// </summary>
	public virtual void UseAbility(ref BaseTile user, ref BaseTile target, int input = 0)
	{
        user.GetUnit().EndUnitTurn();
	}
	
	protected override void UpdateVariablesFromUnit(BaseUnit u)
    {
    	UpdateVariablesFromUnit(u.unitInfo);
    }
	
	/// <summary>
	/// Range and damage both come from the balancing attributes of the unit type.
	/// </summary>
	protected override void UpdateVariablesFromUnit(UnitInfo ui)
    {
		base.UpdateVariablesFromUnit(ui);
		UpdateRangeFromUnit(ui);	//get min and max range
		UpdateDamageFromUnit(ui);
    }
	
	public void UpdateDamageManually(int minDamage, int maxDamage)
	{
		this.minDamage = minDamage;
		this.maxDamage = maxDamage;
	}
	
	protected void UpdateRangeManually(int minRange, int maxRange)
	{
		this.minRange = minRange;
		this.maxRange = maxRange;
	}
	
	protected void UpdateDamageFromUnit(UnitInfo ui)
	{
		minDamage = Balancing.Units().GetCommonUnitAttributes(ui.type).MinNormalAttack;
		maxDamage = Balancing.Units().GetCommonUnitAttributes(ui.type).MaxNormalAttack;
	}
	
	protected void UpdateRangeFromUnit(UnitInfo ui)
	{
		minRange = Balancing.Units().GetCommonUnitAttributes(ui.type).MinRange;
		maxRange = Balancing.Units().GetCommonUnitAttributes(ui.type).MaxRange;
	}
	
	/// <summary>
	/// Rounds each bound to the nearest integer; with a scale of 2, bounds 2 to 3 become 4 to 6.
	/// </summary>
	protected void ScaleDamage(float s)
	{
		minDamage = Mathf.RoundToInt(minDamage * s);
		maxDamage = Mathf.RoundToInt(maxDamage * s);
	}

	/// <summary>
	/// With no level requirement, this never reports an unlock level.
	/// </summary>
	public bool UnlocksAtLevel(int lvl)
	{
		if (levelRequirement <= 0)
			return false;
		return (levelRequirement == lvl);
	}

    /// <summary>
    /// Produces name, cooldown flag ("1" or "0") and timer joined by the separator, which
    /// Deserialize reads back in that order.
    /// </summary>
    public string Serialize(string separator)
    {
        string result = abilityName.ToString() + separator;
        result += (OnCooldown ? "1" : "0") + separator;
        result += CooldownTimer.ToString();

        return result;
    }

    public static ActiveAbility Deserialize(string input, string separator, UnitInfo u)
    {
        // Empty entries are dropped, so the input must still split into at least three parts. The
        // name must parse as an RCLocalizationInput value, or Enum.Parse throws.
        string[] substrings = input.Split(new string[] { separator }, System.StringSplitOptions.RemoveEmptyEntries);
        ActiveAbility result;
        RCLocalization.RCLocalizationInput name = (RCLocalization.RCLocalizationInput)System.Enum.Parse(typeof(RCLocalization.RCLocalizationInput), substrings[0]);
        if (name == RCLocalization.RCLocalizationInput.Ability_AmorPiercingArrow)
        {
            result = new ArmorPiercingArrow(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_BurningArrow)
        {
            result = new BurningArrow(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Charge)
        {
            result = new Charge(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_DecimateArmor)
        {
            result = new DecimateArmor(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Disorientation)
        {
            result = new Disorientation(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Encourage)
        {
            result = new Encourage(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Fear)
        {
            result = new Fear(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Intercept)
        {
            result = new Intercept(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Knockback)
        {
            result = new Knockback(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_StandardAttack)
        {
            result = new StandardAttack(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_UnendingRage)
        {
            result = new UnendingRage(u);
        }
        else if (name == RCLocalization.RCLocalizationInput.Ability_Whirlwind)
        {
            result = new Whirlwind(u);
        }
        else
        {
            Debug.LogError("Tried to deserialize ability but it was not recognized: " + name.ToString());
            return null;
        }
        // The cooldown state is applied only after a recognised ability has been built for the
        // UnitInfo; unrecognised names log an error and return null.
        bool cooldown = substrings[1] == "1";
        int CD = System.Convert.ToInt32(substrings[2]);
        result.Load(name, cooldown, CD);

        return result;

    }

    /// <summary>
    /// Overwrites the name that the constructor set, along with the cooldown state.
    /// </summary>
    void Load(RCLocalization.RCLocalizationInput name, bool onCD, int CDtimer)
    {
        this.abilityName = name;
        this.OnCooldown = onCD;
        this.CooldownTimer = CDtimer;
    }

	public AbilityTarget GetAbilityTarget()
	{
		return abilityTarget;
	}

	/// <summary>
	/// With no requirement this passes even for an empty tile; otherwise the tile must hold an
	/// attackable unit whose level reaches the requirement.
	/// </summary>
	public bool MeetsLevelRequirement(BaseTile t)
	{
		if (levelRequirement <= 0)
			return true;
		
		if (!t.HasAttackableUnit())	//sanity check
			return false;

		if (t.GetUnit().GetLevel() < levelRequirement)
			return false;
		else
			return true;
	}

	/// <summary>
	/// Compares the UnitInfo level directly, with no check for whether a requirement is set.
	/// </summary>
	public bool MeetsLevelRequirement(UnitInfo u)
	{
		if (u.Level >= levelRequirement)
			return true;
		else
			return false;
	}

	public int GetLevelRequirement()
	{
		return levelRequirement;
	}

    /// <summary>
    /// The default score of 0 makes GetMostAttractiveAbility skip abilities that do not override
    /// this.
    /// </summary>
    public virtual float GetAIAttractiveness(BaseTile t, ref BaseTile target)
    {
        return 0.0f;
    }

    /// <summary>
    /// Resets both the flag and the timer.
    /// </summary>
    public void OnRest()
    {
        OnCooldown = false;
        CooldownTimer = 0;
    }

    /// <summary>
    /// Only decrements the timer; it does not clear OnCooldown and does not stop at zero.
    /// </summary>
    public void OnNextTurn()
    {
        CooldownTimer--;
    }

	public virtual bool ImpactCausesFallDownAnimation()
	{
		return true;
	}

    /// <summary>
    /// This is the signature for entries in OnActivationCompleteDelegates.
    /// </summary>
    public delegate void OnActivationComplete(ActiveAbility ability, BaseTile user, BaseTile target);
}
