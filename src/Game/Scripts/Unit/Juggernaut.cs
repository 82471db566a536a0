/*
 * Male-named unit that adds Charge beside the standard attack and gains more health per level.
 */
using UnityEngine;


public class Juggernaut : BaseUnit
{
    protected override void OnUnitInit()
    {
        isFemale = false;
        // OnLevelUp adds this much health for each level below 10 that unlocks no ability. The
        // default is 1.
        healthPerLevel = 2;
        base.OnUnitInit();

    }
    protected override void InitAbilities()
    {
        base.InitAbilities();
        AddActiveAbility(new Charge(data));
    }
}
