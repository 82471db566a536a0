using UnityEngine;

///
/// The WarBringer class are a part of the support class of units.
/// They are completely defenseless but with a very powerful buff ability that
/// will enhance the power of all close-by units.
///
public class WarBringer : BaseUnit {

    protected override void OnUnitInit()
    {
        // Set before base initialisation runs, so it is already in place there.
        isFemale = false;
        base.OnUnitInit();
    }

    protected override void InitAbilities()
    {
        base.InitAbilities();
        // Encourage is added after the base abilities.
        AddActiveAbility(new Encourage(data));
    }
}
