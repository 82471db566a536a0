/*
 * Places the selected hero's special-ability buttons in front of it and turns taps on them into an
 * ability choice. ShowButtons copies the ability list and activates one button per ability, index
 * for index, and ButtonTouchEvent uses the same index to pick the ability. SwitchAbilityIcon
 * redraws a used ability's icon and, after spentIconSeconds, calls whatever was subscribed through
 * SubscribeAbilityButton. Awake stores the instance for the static accessors and hides every
 * button.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The special-ability buttons at the feet of the selected hero. The anchor faces the camera on the line
/// from the camera to the hero (walking units drag it along); its buttons are wired by the scene.
/// A tap on a button selects that ability.
/// </summary>
public class AbilityButtonAnchor : MonoBehaviour
{
	public delegate void AnimationFinished();

	[SerializeField]
	private GameObject[] buttons;

	private float distanceToUnit = 2f;
	private float spentIconSeconds = 0.5f;

	private List<ActiveAbility> abilities = new List<ActiveAbility>();
	private AnimationFinished buttonAnimationFinished;

	private static AbilityButtonAnchor staticRef;

	void Awake()
	{
		staticRef = this;
		ShowButtons(false, null);
	}

	void Start()
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += ButtonTouchEvent;
	}

	public static AbilityButtonAnchor Instance()
	{
		return staticRef;
	}

	public static Transform GetBMTransform()
	{
		return staticRef.transform;
	}

	public void SubscribeAbilityButton(AnimationFinished callback)
	{
		buttonAnimationFinished += callback;
	}

	public void SetUnit(BaseUnit unit)
	{
		Transform cam = Camera.main.transform;
		transform.rotation = cam.rotation;
		// The anchor sits distanceToUnit (2) units from the hero towards the camera, so the
		// buttons show in front of the hero.
		transform.position = unit.transform.position - cam.forward * distanceToUnit;
	}

	public void ShowButtons(bool show, List<ActiveAbility> newAbilities)
	{
		// The copy keeps later changes to the caller's list from shifting the button indices;
		// hiding, or a null list, leaves an empty list, so no button maps to an ability.
		abilities = show && newAbilities != null ? new List<ActiveAbility>(newAbilities) : new List<ActiveAbility>();
		for (int i = 0; i < buttons.Length; i++)
		{
			// Buttons past the ability count are hidden; abilities past the button count get no
			// button.
			bool visible = i < abilities.Count;
			buttons[i].SetActive(visible);
			if (visible)
			{
				UpdateIcon(i);
			}
		}
	}

	/// <summary>
	/// Shows the used ability as spent, then tells the subscriber.
	/// </summary>
	public void SwitchAbilityIcon(ActiveAbility ability)
	{
		int i = abilities.IndexOf(ability);
		// An ability that is not shown gets no redraw, but the subscriber is still called.
		if (i >= 0 && i < buttons.Length)
		{
			UpdateIcon(i);
		}
		// Invoke looks the method up by name, so renaming ButtonAnimationFinished stops the
		// callback without any error.
		Invoke("ButtonAnimationFinished", spentIconSeconds);
	}

	private void ButtonAnimationFinished()
	{
		if (buttonAnimationFinished != null)
		{
			buttonAnimationFinished();
		}
	}

	private void UpdateIcon(int i)
	{
		UISprite icon = buttons[i].GetComponent<UISprite>();
		icon.spriteName = IconName(abilities[i]);
		// Abilities on cooldown are tinted grey, 90 of 255 on each channel.
		icon.color = abilities[i].OnCooldown ? new Color(90f / 255f, 90f / 255f, 90f / 255f) : Color.white;
	}

	private static string IconName(ActiveAbility ability)
	{
		if (ability is Whirlwind)
		{
			return "UiAbilityIconBerserkerWhirlwind";
		}
		if (ability is Charge)
		{
			return "UiAbilityIconJuggernautCharge";
		}
		if (ability is BurningArrow)
		{
			return "UiAbilityIconArcherBurningArrow";
		}
		if (ability is Disorientation)
		{
			return "UiAbilityIconShieldMaidenKnockback";
		}
		if (ability is Encourage)
		{
			return "UiAbilityIconWarbringerEncourage";
		}
		// Any other ability type gets the normal attack icon.
		return "UiAbilityIconNormalAttack";
	}

	private void ButtonTouchEvent(TouchGesture touchGesture)
	{
		if (touchGesture.gestureType != GestureType.Tap)
		{
			return;
		}
		// Both bounds keep a tap from reaching a hidden button or an index past the abilities.
		for (int i = 0; i < buttons.Length && i < abilities.Count; i++)
		{
			if (buttons[i] == touchGesture.gameObject)
			{
				AudioManager.Play(AudioName.Effects_Button);
				BattlefieldInteractions.GetBattlefieldInteractions().SetSelectedAbility(abilities[i]);
				return;
			}
		}
	}
}
