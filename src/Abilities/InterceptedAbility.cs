/*
 * A passive placed on a unit so the next attack against it is redirected to a linked ShieldMaiden
 * unit, after which the ability removes itself. When built in battle the link is a live BaseUnit
 * reference. After Deserialize and Load it is only an id, and OnPreDamageTaken looks the unit up
 * among the battle's units on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using static RCLocalization;

public class InterceptedAbility : PassiveAbility {
    private BaseUnit ShieldMaiden;

    private int SM_ID;

    public InterceptedAbility(BaseUnit ShieldMaiden) : base()
    {
        Init();
        this.ShieldMaiden = ShieldMaiden;
    }
    private InterceptedAbility() : base() {
    }

    override public void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null)
    {
        TurnsToLast = 2;
        abilityName = RCLocalization.RCLocalizationInput.Ability_Passive_Intercepted;
    }

    /// <summary>
    /// This is called whenever the unit has health and someone attacks it
    /// </summary>
    /// <param name="victim">Victim.</param>
    /// <param name="damageCauser">Damage causer.</param>
    /// <param name="ability">Ability.</param>
    /// <param name="damageTaken">Damage taken.</param>
    public override bool OnPreDamageTaken(ref BaseTile victim, BaseTile damageCauser, ActiveAbility ability, int damageTaken)
    {
        Debug.Log("ShielMaiden intercepted pre!");
        // The id is resolved only when no reference is held. If several battle entries share the
        // id, the last one in the list wins.
        if (ShieldMaiden == null && SM_ID != 0)
        {
            List<UnitInfo> unitsInBattle = UnitManager.GetAllUnitsInBattle();
            for (int i = 0; i < unitsInBattle.Count; i++)
            {
                if (unitsInBattle[i]._id == SM_ID)
                {
                    ShieldMaiden = unitsInBattle[i].myUnit;
                }
            }
        }
        if (!ReferenceEquals(ShieldMaiden, null) && !ShieldMaiden.IsDead() && !ShieldMaiden.IsFallen ())
        {
            Debug.Log("ShielMaiden intercepted!");
            // victim is passed by ref, so reassigning it changes which tile the caller goes on to
            // damage.
            BaseTile fromTile = victim;
            victim = ShieldMaiden.GetTile();
            // trigger intercept animation
            Intercept.OnIntercept(fromTile, victim);
            // OnRemoved runs while the ability is still on the original unit, and only then is it
            // detached, so one interception consumes it.
            OnRemoved(fromTile);
            fromTile.GetUnit().RemovePassiveAbility(this);
        }
        return true;
    }

    public static InterceptedAbility empty() {
        return new InterceptedAbility();
    }

    public override string Serialize(string separator)
    {
        // This appends the maiden's id as a fourth field, or the stored SM_ID when no reference
        // was ever resolved.
        return base.Serialize(separator) + separator + (ReferenceEquals(ShieldMaiden, null) ? SM_ID : ShieldMaiden.ID);
    }

    public void Load(int turnsToLast, int battlesToLast, int shieldMaidenId)
    {
        TurnsToLast = turnsToLast;
        BattlesToLast = battlesToLast;
        SM_ID = shieldMaidenId;
    }
}
