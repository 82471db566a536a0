using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroManagerPro : Singleton<HeroManagerPro> {

	// The class tabs' pages of hero cards
	[SerializeField] private GameObject archers;
	[SerializeField] private GameObject berserkers;
	[SerializeField] private GameObject juggernauts;
	[SerializeField] private GameObject shieldMaidens;
	[SerializeField] private GameObject warBringers;

	[HideInInspector] public UnitInfo.UnitType selectedTab;
	[HideInInspector] public HeroPro selectedHero;

	private void Start () {
		StartCoroutine(ShowHeroes());
	}

	// Waits a frame, so the heroes have loaded (UnitManager) and the strip has found its slots (SelectedHeroesDisplay)
	private IEnumerator ShowHeroes () {
		yield return null;
		List<UnitInfo> heroes = UnitManager.GetAllFriendlyUnits();
		foreach (UnitInfo.UnitType type in System.Enum.GetValues(typeof(UnitInfo.UnitType))) {
			GameObject tab = GetTab(type);
			if (tab == null) {
				continue;
			}
			List<UnitInfo> ofType = heroes.FindAll(x => x.type == type);
			HeroPro[] cards = tab.GetComponentsInChildren<HeroPro>(true);
			for (int i = 0; i < cards.Length; i++) {
				cards[i].SetUnit(i < ofType.Count ? ofType[i] : null);
			}
		}
		SelectedHeroesDisplay.staticRef.DisplayUnits(UnitManager.GetAllUnitsChosenForBattle());
	}

	// Turns the colliders of a class tab's page off (while the hero info screen is open) or back on
	public void SetTabCollidersInactive (UnitInfo.UnitType type, bool inactive) {
		GameObject tab = GetTab(type);
		if (tab == null) {
			return;
		}
		foreach (BoxCollider boxCollider in tab.GetComponentsInChildren<BoxCollider>(true)) {
			boxCollider.enabled = !inactive;
		}
	}

	public void SetChosenHeroDisplayColliderActiveness (bool activeness) {
		SelectedHeroesDisplay.staticRef.SetColliderActiveness(activeness);
	}

	private GameObject GetTab (UnitInfo.UnitType type) {
		switch (type) {
			case UnitInfo.UnitType.Archer: return archers;
			case UnitInfo.UnitType.Berserker: return berserkers;
			case UnitInfo.UnitType.Juggernaut: return juggernauts;
			case UnitInfo.UnitType.ShieldMaiden: return shieldMaidens;
			case UnitInfo.UnitType.WarBringer: return warBringers;
			default: return null;
		}
	}
}
