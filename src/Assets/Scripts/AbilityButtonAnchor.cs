// declared for the build; behaviour comes with issue 3
using UnityEngine;
using System.Collections.Generic;

public class AbilityButtonAnchor : MonoBehaviour
{
	public delegate void AnimationFinished();

	public static AbilityButtonAnchor Instance()
	{
		return null;
	}

	public static Transform GetBMTransform()
	{
		return null;
	}

	public void SubscribeAbilityButton(AnimationFinished onAnimationFinished)
	{
	}

	public void SetUnit(BaseUnit unit)
	{
	}

	public void ShowButtons(bool show, List<ActiveAbility> abilities)
	{
	}

	public void SwitchAbilityIcon(ActiveAbility ability)
	{
	}
}
