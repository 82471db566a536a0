using UnityEngine;

/// <summary>
/// The result of the battle (victory or defeat). A tap on it loads the reward scene.
/// Child 0 holds the label; the screen's collider covers the view while it shows.
/// </summary>
public class BattleFinishedScreen : MonoBehaviour
{
	static BattleFinishedScreen staticRef;

	UILabel label;

	void Awake()
	{
		staticRef = this;
		label = transform.GetChild(0).GetComponent<UILabel>();
		gameObject.SetActive(false);
	}

	void Start()
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += ScreenTouchEvent;
	}

	public static BattleFinishedScreen GetInstance()
	{
		return staticRef;
	}

	public void Show(UnitInfo.Teams winner)
	{
		gameObject.SetActive(true);
		label.text = RCLocalization.GetString(winner == UnitInfo.Teams.Friendly
			? RCLocalization.RCLocalizationInput.UI_EndScreenVictory
			: RCLocalization.RCLocalizationInput.UI_EndScreenDefeat);
	}

	void ScreenTouchEvent(TouchGesture touchGesture)
	{
		if (touchGesture.gestureType != GestureType.Tap || touchGesture.gameObject != gameObject)
		{
			return;
		}
		AudioManager.Play(AudioName.Effects_Button);
		SceneManager.instance.ChangeScene("VictoryScreen");
	}
}
