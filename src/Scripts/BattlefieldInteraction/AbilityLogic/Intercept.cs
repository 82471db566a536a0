using UnityEngine;

public class Intercept : ActiveAbility
{

	private const int InterceptAddsArmorLevel = 4;

	private Intercept (){Init ();}

	//Constructor with tile and unit
	public Intercept (BaseTile t, BaseUnit u)
	{
		Init (t, u);
	}

	//Constructor with Unitinfo
	public Intercept (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		levelRequirement = 2;
		abilityName = RCLocalization.RCLocalizationInput.Ability_Intercept;

		// Intercept deals no damage; it only marks the friendly target.
		ScaleDamage (0f);
		minRange = 1;
		maxRange = 2;

		abilityTarget = AbilityTarget.FriendlyUnit;
	}


	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		return base.CanUseAbility (from, target, input);
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{
		//So, the tricky part with this skill is that intercept
		//should be left until the ended round, so that we can
		//be sure that it actually is our turn.
		//This also enables us to be intercepted by multiple shieldmaidens

		AudioManager.Play (AudioName.Shieldmaiden_Abilities_InterceptEnemyAttack);
		// The interceptor is kept in the passive so it can be found when the effect fires.
		target.GetUnit ().AddPassiveAbility (new InterceptedAbility(from.GetUnit()));

		base.UseAbility (ref from, ref target);
	}

	public static void OnIntercept(BaseTile ShieldMaiden, BaseTile protected_unit){
		// From level 4 each interception adds 2 armor to the shieldmaiden, so repeated
		// interceptions add up.
		if (ShieldMaiden.GetUnit ().GetLevel () >= InterceptAddsArmorLevel) {
			ShieldMaiden.GetUnit ().Armor.Add (2);
		}
	}

	public static Intercept empty(){
		return new Intercept ();
	}
}
