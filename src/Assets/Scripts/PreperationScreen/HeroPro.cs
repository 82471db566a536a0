using UnityEngine;

// A hero card of the preparation screen: child 0 the level frame, child 1 the name, child 2 shown while the hero rests
public class HeroPro : MonoBehaviour {

	[HideInInspector] public UnitInfo unitInfo;

	private static readonly string[] levelFrames = {
		"UiPortraitFrameBasicNiveau1", "UiPortraitFrameBasicNiveau2", "UiPortraitFrameBasicNiveau3",
		"UiPortraitFrameSilverNiveau1", "UiPortraitFrameSilverNiveau2", "UiPortraitFrameSilverNiveau3",
		"UiPortraitFrameGoldNiveau1", "UiPortraitFrameGoldNiveau2", "UiPortraitFrameGoldNiveau3",
		"UiPortraitFrameDiamond"
	};

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}

	// A tap chooses the hero for the raid, unless it rests, is chosen already or the raid is full
	private void TouchHandler (TouchGesture touchGesture) {
		if (gameObject == touchGesture.gameObject && touchGesture.gestureType == GestureType.Tap) {
			if (unitInfo == null || unitInfo.isResting || unitInfo.chosenForBattle) {
				return;
			}
			if (UnitManager.GetAllUnitsChosenForBattle().Count >= Singleton<PlayerProgress>.instance.NumUnitsForBattle) {
				DisplayFreeSlotsForBattle.instance.StartCoroutine(DisplayFreeSlotsForBattle.instance.HighlightFreeSlots());
				return;
			}
			unitInfo.chosenForBattle = true;
			unitInfo.SaveData();
			SelectedHeroesDisplay.staticRef.DisplayUnits(UnitManager.GetAllUnitsChosenForBattle());
		}
	}

	// Gives the card its hero (HeroManagerPro); a card without one is hidden
	public void SetUnit (UnitInfo unit) {
		unitInfo = unit;
		gameObject.SetActive(unit != null);
		if (unit != null) {
			Draw();
		}
	}

	// Ends the hero's rest (bought with BuyRestingTimeReset)
	public void RestingTimeReset () {
		unitInfo.OnRestingComplete();
		unitInfo.InstantResting();
		unitInfo.SaveData();
		Draw();
	}

	private void Draw () {
		transform.GetChild(0).GetComponent<UISprite>().spriteName = levelFrames[Mathf.Clamp(unitInfo.Level, 1, levelFrames.Length) - 1];
		transform.GetChild(1).GetComponent<UILabel>().text = unitInfo.unitName;
		transform.GetChild(2).gameObject.SetActive(unitInfo.isResting);
	}
}
