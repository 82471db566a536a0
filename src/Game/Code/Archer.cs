/*
 * Unit type that marks itself female before base initialization runs, then adds a burning-arrow
 * ability after the base abilities.
 */
using UnityEngine;

public class Archer : BaseUnit
{
    public Archer()
    {

    }

    protected override void OnUnitInit()
    {
        isFemale = true;
        base.OnUnitInit();
    }

    protected override void InitAbilities()
    {
        base.InitAbilities();
        AddActiveAbility(new BurningArrow(data));
    }
}
