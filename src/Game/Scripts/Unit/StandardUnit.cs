/*
 * Male-named unit that keeps only the base standard attack and adds no active abilities.
 */
using UnityEngine;


public class StandardUnit : BaseUnit
{
    protected override void OnUnitInit()
    {
        isFemale = false;
        base.OnUnitInit();
    }
    protected override void InitAbilities()
    {
        base.InitAbilities();
    }
}
