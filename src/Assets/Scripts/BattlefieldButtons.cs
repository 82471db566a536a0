using UnityEngine;

/// <summary>
/// The End Turn button (on the battle's objects tagged "EndTurnButton"): a tap ends the player's turn.
/// It shows only while a player-controlled team is on turn, the battle is on and no tutorial message shows.
/// Its children are its picture and label; its collider takes the taps.
/// </summary>
public class BattlefieldButtons : MonoBehaviour
{
	private bool playerOnTurn = true;
	private bool tutorialMessageShowing;

	void Start()
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += ButtonTouchEvent;
		foreach (UILabel label in GetComponentsInChildren<UILabel>())
		{
			label.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_EndTurn);
		}
	}

	void Update()
	{
		// The battle's end and its first turn are not announced, so the state is followed here too
		OnBattleStateChanged();
	}

	public void OnBattleStateChanged()
	{
		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
		playerOnTurn = bfi != null && bfi.GetCurrentTeam() != UnitInfo.Teams.None
			&& bfi.TeamHasPlayerControlledUnits(bfi.GetCurrentTeam(), true);
		UpdateVisibility();
	}

	public void OnTutorialMessageBox(bool visible)
	{
		tutorialMessageShowing = visible;
		UpdateVisibility();
	}

	private bool IsShown()
	{
		return playerOnTurn && !tutorialMessageShowing;
	}

	private void UpdateVisibility()
	{
		bool shown = IsShown();
		collider.enabled = shown;
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(shown);
		}
	}

	private void ButtonTouchEvent(TouchGesture touchGesture)
	{
		if (touchGesture.gameObject != gameObject || touchGesture.gestureType != GestureType.Tap)
		{
			return;
		}
		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
		if (!IsShown() || bfi.IsPerformingAction())
		{
			return;
		}
		AudioManager.Play(AudioName.Effects_Button);
		bfi.NextTurn();
	}
}
