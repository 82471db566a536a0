// declared for the build; behaviour comes with issue 3
using UnityEngine;
using System.Collections.Generic;

public static class AbilityAnimations
{
	// The meaning of the two flags comes with issue 3.
	public static void PushSleepAnimation(float seconds, bool option1 = false, bool option2 = false)
	{
	}

	public static void PushCharacterAnimation(BaseUnit unit, string animationName, GameObject particles = null)
	{
	}

	public static void PushMovementAnimation(BaseUnit unit, List<BaseTile> path, bool option = true)
	{
	}

	public static void PushProjectileAnimation(BaseUnit from, BaseUnit to, string projectile, float duration)
	{
	}

	public static void PushProjectileAnimation(BaseUnit from, BaseTile to, string projectile, float duration)
	{
	}

	public static void PushSoundAnimation(BaseUnit unit, AudioName audioName)
	{
	}

	public static void PushUnitTextAnimation(BaseUnit unit, string text)
	{
	}

	public static void PushUnitTextAnimation(BaseUnit unit, string text, Color color)
	{
	}

	public static void PushDamageAnimation(BaseUnit unit, int damage)
	{
	}

	public static void PushHealAnimation(BaseUnit unit, int healing)
	{
	}

	public static void PushParticleEffectAnimation(BaseUnit unit, string effectPath)
	{
	}

	public static void PushPassiveAbilityParticle(BaseUnit unit, PassiveAbility ability)
	{
	}

	public static void PushActivateAnimation(TileInfliction infliction)
	{
	}

	public static void PushCameraFocusAnimation(BaseTile tile)
	{
	}

	public static bool EvaluateAnimationItem()
	{
		return false;
	}
}
