/*
 * The base for timed passive effects on a unit, with hooks for turn start and end, battle end,
 * damage taken or inflicted, and XP. Each hook is a no-op or a pass-through by default. Lifetime
 * is tracked in two counters: TurnsToLast, ticked by both turn hooks, and BattlesToLast, ticked at
 * battle end. Serialize writes the name and both counters joined by a separator, and Deserialize
 * rebuilds the matching subclass from that text, calling Init and then Load.
 */
using System;
using UnityEngine;
using static RCLocalization;

public class PassiveAbility : BaseAbility {
    public string particleEffect;
	/// <summary>
	/// A value of -1 turns off turn counting in SubtractTurn.
	/// </summary>
	protected int TurnsToLast = -1;
	protected int BattlesToLast = -1;
	public PassiveAbility() {
	}

	// Called when the unit owning the ability starts AND ENDS a turn. NOT if some other unit starts a turn. 
	public virtual void OnTeamTurnStart(BaseTile t) {
		// This and OnTeamTurnEnd tick the same counter, so a value of 2 expires after two hook
		// calls.
		SubtractTurn (t);
	}

	public virtual void OnTeamTurnEnd(BaseTile t) {
		SubtractTurn (t);
	}

	public virtual void OnBattleEnd(UnitInfo unit) {
        // Battle counting has no -1 guard: -1 becomes -2, which is <= 0, so an ability left at -1
        // is dropped at the first battle end.
        BattlesToLast--;
		if (BattlesToLast <= 0) {
            // OnBuffRemoved runs before removal, giving subclasses the chance to undo their stat
            // changes on the unit.
            OnBuffRemoved(unit);
			unit.passiveAbilities.Remove(this);
		}
	}

    protected void SubtractTurn(BaseTile t) {
        // The counter ticks only when it is non-negative, and reaching exactly 0 fires OnRemoved
        // and then detaches the ability from the tile's unit.
        if (TurnsToLast >= 0) {
            TurnsToLast--;
            if (TurnsToLast == 0) {
                OnRemoved(t);
                t.GetUnit().RemovePassiveAbility(this);
            }
        }
    }

	public virtual void OnRemoved(BaseTile t) {
	}

    public virtual void OnBuffRemoved(UnitInfo unit)
    {
    }

	// Change return value if the source should change
	public virtual bool OnPreDamageTaken(ref BaseTile victim, BaseTile damageCauser, ActiveAbility ability, int damageTaken){
		return false;
	}

    public virtual int OnDamageTaken(BaseTile owner, BaseTile damageCauser, ActiveAbility ability, int damageTaken)
    {
		return damageTaken;
	}

	public virtual int OnInflictDamage(BaseTile owner, BaseTile victim, ActiveAbility ability, int dmg) {
		return dmg;
	}

    public virtual int OnRewardedXP(BaseTile owner, int exp)
    {
        return exp;
    }



	public virtual string Serialize(string separator)
	{
		// Example: a fresh ArmorPiercedAbility with separator ";" gives
		// "Ability_Passive_ArmorPierced;2;-1", because enum ToString yields the member name.
		string result = abilityName.ToString() + separator;
	result = result + TurnsToLast + separator;
		result += BattlesToLast;
		return result;
	}

	public static PassiveAbility Deserialize(string input, string separator, UnitInfo ui)
	{
		// RemoveEmptyEntries drops empty fields, so the fixed positions used below assume no field
		// is empty.
		string[] arr = input.Split(new string[]{separator}, StringSplitOptions.RemoveEmptyEntries);
        // Enum.Parse throws on text that is not a member name of RCLocalizationInput, so such
        // input fails here and never reaches the default branch.
        RCLocalization.RCLocalizationInput ability = (RCLocalization.RCLocalizationInput)Enum.Parse(typeof(RCLocalization.RCLocalizationInput), arr[0]);
		PassiveAbility instance;

		switch (ability)
		{
            case RCLocalization.RCLocalizationInput.Ability_Passive_ArmorPierced:
                instance = new ArmorPiercedAbility();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_Encouraged:
                instance = new EncouragedAbility();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_Fearing:
                instance = new FearingAbility();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_Stunned:
                instance = new StunnedAbility();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_Disorientated:
                instance = new DisorientatedAbility();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_SuperEncouraged:
                instance = SuperEncouragedAbility.empty();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_SuperFearing:
                instance = new SuperFearingAbility();
				break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_DoubleXP:
                instance = new XPBoostAbility();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_Intercepted:
                // InterceptedAbility and the PrepBuff types come from empty(), whose private
                // constructors run no Init. Init is applied further down.
                instance = InterceptedAbility.empty();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopArmor:
                instance = new ShopArmorAbility();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopSuperArmor:
                instance = new ShopSuperArmorAbility();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopUltraArmor:
                instance = new ShopUltraArmorAbility();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_1_2:
                instance = new ShopDamagePlus_1_2();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_1_3:
                instance = new ShopDamagePlus_1_3();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_2_3:
                instance = new ShopDamagePlus_2_3();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_2_4:
                instance = new ShopDamagePlus_2_4();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_ShopDamagePlus_2_5:
                instance = new ShopDamagePlus_2_5();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff1:
                instance = PrepBuff1Ability.empty();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff2:
                instance = PrepBuff2Ability.empty();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff3:
                instance = PrepBuff3Ability.empty();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff4:
                instance = PrepBuff4Ability.empty();
                break;
            case RCLocalization.RCLocalizationInput.Ability_Passive_PrepBuff5:
                instance = PrepBuff5Ability.empty();
                break;
            default:
                // This branch is reached for enum members with no passive class listed here, and
                // the method then returns null.
                Debug.LogError("Tried to deserialize ability but it was not recognized: " + ability.ToString());
				instance = null;
				break;
		}

        // Init runs before Load so the saved counters overwrite the defaults Init sets. For the
        // PrepBuff types, Init with ui also applies their health and damage changes to that unit,
        // so ui must not be null for them.
        if (instance != null) instance.Init(null, null, ui);
        // The intercept format carries a fourth field, the ShieldMaiden id, read through its own
        // three-argument Load.
        if (instance is InterceptedAbility) {
            ((InterceptedAbility)instance).Load(Convert.ToInt32(arr[1]), Convert.ToInt32(arr[2]), Convert.ToInt32(arr[3]));
        } else if (instance != null) {
            instance.Load(Convert.ToInt32(arr[1]), Convert.ToInt32(arr[2]));
        }
        return instance;
    }

    /// <summary>
    /// This restores both counters straight from saved values, bypassing Init's defaults.
    /// </summary>
    public virtual void Load(int turnsToLast, int battlesToLast)
    {
        TurnsToLast = turnsToLast;
        BattlesToLast = battlesToLast;
    }

}
