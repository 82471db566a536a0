/*
 * Male-named unit that adds a Whirlwind ability beside the standard attack.
 */
using UnityEngine;


public class Berserker : BaseUnit
{
    protected override void OnUnitInit()
    {
        // Must be set before the base call, because base init uses it to pick the name.
        isFemale = false;
        base.OnUnitInit();
    }
    protected override void InitAbilities()
    {
        base.InitAbilities();
        AddActiveAbility(new Whirlwind(data));
    }
}
