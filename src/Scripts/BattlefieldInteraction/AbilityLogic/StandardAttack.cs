/*
 * Basic attack for all unit types, with random procs based on level added for certain types: a
 * second Berserker strike, armor zeroing for Juggernauts, armor piercing for Archers and fear for
 * WarBringers. UseAbility clears the piercing flag and rolls the extra strike. Then, for each
 * strike, it pushes animations, projectile and taunt sounds, deals damage through the user and
 * runs the procs that follow a hit. The ArmorPiercingArrow field is the only state kept between
 * calls, and IgnoresArmor returns true while it is set.
 */
using System;
using UnityEngine;

class StandardAttack : ActiveAbility
{

	public const bool ArchersCanFireMultipleArrows = false;
	public const bool ArcherArrowsLandOnTiles = false;

	/// <summary>
	/// Set only by RollArmorPiercingArrow and cleared only at the start of UseAbility, so once a
	/// strike sets it, any later strike in the same use keeps it true.
	/// </summary>
	private bool ArmorPiercingArrow = false;

	private StandardAttack (){ Init (); }

	//Constructor with tile and unit
	public StandardAttack (BaseTile t, BaseUnit u){
		Init (t, u);
	}

	public StandardAttack (BaseUnit u){
		Init (u.GetTile (), u);
	}

	//Constructor with Unitinfo
	public StandardAttack (UnitInfo u)
	{
		Init (ui:u);
	}

	public override void Init(BaseTile t = null, BaseUnit u = null, UnitInfo ui = null){
		base.Init (t, u, ui);

		abilityName = RCLocalization.RCLocalizationInput.Ability_StandardAttack;
		animationName = "attack";
	}

	//Allowed to use ability?
	public override bool CanUseAbility (BaseTile from, BaseTile target, int input = 0)
	{
		if (!target.HasAttackableUnit ()) {
			return false;
		}
		// input is the number of arrows for archers; other unit types pass this check whatever its
		// value.
		if (!ArcherMultiArrowsHaveEnough(from, input))
			return false;
		return base.CanUseAbility (from, target, input);
	}

	public override bool  IgnoresArmor (BaseTile from, BaseTile to)
	{
		if (ArmorPiercingArrow)
			return true;
		return base.IgnoresArmor (from, to);
	}

	public void PlayAttackVoice(BaseUnit user){
	}

	/// <summary>
	/// Chance by level: 5% below level 4, 10% for levels 4 to 6 and 15% from level 7. Range(0,100)
	/// yields 0 to 99, so at level 5 the rolls 0 to 9 succeed.
	/// </summary>
	private bool RollLevelPercent(BaseUnit user){
		if (QA.QA_ROLL_TRUE)
			return true;

		int level = user.GetLevel ();

		int percent = 5;
		if (level >= 4) {
			percent = 10;
		}
		if (level >= 7) {
			percent = 15;
		}
		return UnityEngine.Random.Range (0, 100) < percent;
	}

	public bool RollUnendingRage(BaseUnit user){
		if (user.unitInfo.type != UnitInfo.UnitType.Berserker)
			return false;
		if (!RollLevelPercent (user))
			return false;
		
		AbilityAnimations.PushUnitTextAnimation (user, RCLocalization.GetString (RCLocalization.RCLocalizationInput.Ability_UnendingRage)+"!");

		return true;
	}

	public bool RollDecimateArmor(BaseUnit user, BaseUnit target){
		// Returns false before rolling when there is no target unit or it has no armor stat.
		if (target == null || target.Armor == null)
			return false;
		if (user.unitInfo.type != UnitInfo.UnitType.Juggernaut)
			return false;
		if (!RollLevelPercent (user))
			return false;

		AbilityAnimations.PushUnitTextAnimation (user, RCLocalization.GetString (RCLocalization.RCLocalizationInput.Ability_DecimateArmor)+"!");

		target.Armor.SetValue (0);

		return true;
	}

	public bool RollArmorPiercingArrow(BaseUnit user){
		if (user.unitInfo.type != UnitInfo.UnitType.Archer)
			return false;
		if (!RollLevelPercent (user))
			return false;

		ArmorPiercingArrow = true;

		return true;
	}

	/// <summary>
	/// The target tile is checked after the roll; on success DoFearing may move the target unit and
	/// rebind target to its new tile.
	/// </summary>
	public bool RollFearPassive(ref BaseTile from, ref BaseTile target){
		BaseUnit user = from.GetUnit ();
		if (user.unitInfo.type != UnitInfo.UnitType.WarBringer)
			return false;
		if (!RollLevelPercent (user))
			return false;
		if (!target.HasAttackableUnit ())
			return false;

		Fear.DoFearing (ref from, ref target);

		return true;
	}

	public bool ArcherMultiArrowsHaveEnough(BaseTile from, int arrows){
		BaseUnit user = from.GetUnit ();
		if (user.unitInfo.type != UnitInfo.UnitType.Archer)
			return true;
		// Archers need at least as many arrows as requested; for example, 2 arrows with input 3
		// fails.
		return user.Arrows.GetValue () >= arrows;
	}

	public override int GetDamage (BaseTile from, BaseTile to, bool critical_hit = false)
	{
		return base.GetDamage (from, to, critical_hit);
	}

	//Use ability
	public override void UseAbility (ref BaseTile from, ref BaseTile target, int input = 0)
	{
		//Reset armor piercing check
		ArmorPiercingArrow = false;

		BattlefieldInteractions bi = BattlefieldInteractions.GetBattlefieldInteractions ();
		float attackDurationSleep = 0.7f;

		bool animateEveryAttack = true;

		BaseUnit user = from.GetUnit ();

		// One strike by default; a successful Unending Rage roll, possible only for Berserkers,
		// makes it two.
		int attack_repeat = 1;

		//Unending rage adds a second attack
		if (RollUnendingRage (user))
			attack_repeat = 2;

		for (int i = 0; i < attack_repeat; i += 1) {

			// Repeats stop once the user's own tile no longer holds an attackable unit.
			if (!from.HasAttackableUnit ())
				break;
			
			RollArmorPiercingArrow (user);

			if (i == 0 || animateEveryAttack) {
				
				// Because animateEveryAttack is true, this branch is reached on every strike. The
				// second Berserker strike uses its own animation and ends the loop if the target
				// tile has no unit.
				if (i == 1 && user.MyType == UnitInfo.UnitType.Berserker) {
					if (!target.HasUnit ())
						break;
					//The second attack of unending rage gets its own animation
					if(user.MyTeam == UnitInfo.Teams.Friendly){
						AbilityAnimations.PushCharacterAnimation (user, "unending_rage", Helpers.instance.FindRecursively (user.transform, "UnendingRageFriendly"));
					}else{
						AbilityAnimations.PushCharacterAnimation (user, "unending_rage", Helpers.instance.FindRecursively (user.transform, "UnendingRageEnemy"));
					}
					AbilityAnimations.PushSleepAnimation (1.0f);
				}else{
					AbilityAnimations.PushCharacterAnimation (from.GetUnit (), "attack");
					AbilityAnimations.PushSleepAnimation (1.0f);
				}
			}

			if (user.unitInfo.type == UnitInfo.UnitType.Archer) {
				AbilityAnimations.PushProjectileAnimation (from.GetUnit (), target.GetUnit (), "arrow", 0.2f);
				AbilityAnimations.PushSleepAnimation (0.2f);
				AbilityAnimations.PushSoundAnimation (target.GetUnit(), AudioName.Archer_ArrowHit);
			} else if(user.unitInfo.type == UnitInfo.UnitType.WarBringer) {
				AbilityAnimations.PushProjectileAnimation (from.GetUnit (), target.GetUnit (), "spear", 0.2f);
				AbilityAnimations.PushSleepAnimation (0.2f);
				AbilityAnimations.PushSoundAnimation (target.GetUnit(), AudioName.Warbringer_SpearHit);
			}

			// Rolls 70 to 99 out of 0 to 99, a 30% chance, for a taunt. Taunts play only for
			// friendly units or in multiplayer, and only Berserker, Juggernaut and WarBringer have
			// one.
			if (UnityEngine.Random.Range (0, 100) >= 70) {
				if (user.MyTeam == UnitInfo.Teams.Friendly || BattlefieldInstance.GetBattlefieldInstance().Multiplayer) {
					switch (user.MyType) {
					case UnitInfo.UnitType.Berserker:
						AbilityAnimations.PushSoundAnimation (user, AudioName.Berserker_Taunt);
						break;
					case UnitInfo.UnitType.Juggernaut:
						AbilityAnimations.PushSoundAnimation (user, AudioName.Juggernaut_Taunt);
						break;
					case UnitInfo.UnitType.WarBringer:
						AbilityAnimations.PushSoundAnimation (user, AudioName.Warbringer_Taunt);
						break;
					}
				}
			}

			user.DoInflictDamage (target, this);

			//Feature: Archers can pierce through armor
			if (ArmorPiercingArrow && target.HasAttackableUnit ()) {
				AbilityAnimations.PushSleepAnimation (0.3f, false, true);
				target.GetUnit ().AddPassiveAbility (new ArmorPiercedAbility ());
			}

			// These procs run after the damage, so zeroed armor affects later hits and not this
			// one, and a fear move can rebind target for the next strike.
			RollDecimateArmor (user, target.GetUnit ());
			RollFearPassive (ref from, ref target);

			if (attackDurationSleep > 0) {
				AbilityAnimations.PushSleepAnimation (attackDurationSleep, true);
			}
		}

		AbilityAnimations.PushSleepAnimation (0.7f, true);
		base.UseAbility (ref from, ref target);
	}

	public static StandardAttack empty(){
		return new StandardAttack ();
	}

	public override bool ImpactCausesFallDownAnimation(){
		return false;
	}
}
