/// <summary>
/// Female-named unit that adds Disorientation beside the standard attack and gains 3 health for
/// each level below 10 that unlocks no ability.
/// </summary>
public class ShieldMaiden : BaseUnit
{
    protected override void OnUnitInit()
    {
        isFemale = true;
        healthPerLevel = 3;
        base.OnUnitInit();
    }
    protected override void InitAbilities()
    {
        base.InitAbilities();
        AddActiveAbility(new Disorientation(data));
    }
}
