/*
 * On a tap, clears the chosenForBattle flag on each unit currently chosen for battle, saves that
 * unit and refreshes the selected-heroes display with the units still chosen.
 */
using UnityEngine;

public class ClearSelectedSlots : MonoBehaviour {

	private void Start () {
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;

	}
	
	private void TouchHandler (TouchGesture touchGesture) {

		if (gameObject == touchGesture.gameObject &&  touchGesture.gestureType == GestureType.Tap) {
			if (UnitManager.GetAllUnitsChosenForBattle().Count > 0) {
				foreach (UnitInfo unitInfo in UnitManager.GetAllUnitsChosenForBattle()){
					unitInfo.chosenForBattle = false;
					unitInfo.SaveData();
					SelectedHeroesDisplay.staticRef.DisplayUnits( UnitManager.GetAllUnitsChosenForBattle() );
				}
			}
		
		}
	}
}
