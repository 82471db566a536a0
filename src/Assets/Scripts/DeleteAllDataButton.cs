/*
 * A tap on this object restarts the roster from scratch. Progress is deleted, marked as
 * tutorial-finished and saved. All unit data and registrations are cleared. Two berserkers and one
 * archer are then created, registered and saved, and finally the parent object is hidden.
 */
using UnityEngine;

public class DeleteAllDataButton : MonoBehaviour 
{
	GameObject owner;
	
	// Use this for initialization
	void Start () 
	{
		owner = gameObject;
		Singleton<TouchEventHandler>.instance.TouchEvent += Clicked;
	}
	
	void Clicked(TouchGesture g)
	{
		if(g.gameObject == owner)
		if(g.gestureType == GestureType.Tap)
		{
			PlayerProgress.DeleteData();
			Singleton<PlayerProgress>.instance.FinishedTutorial=true;
			PlayerProgress.SaveData();

	        UnitInfo.RemoveAllData();
			if (Singleton<CoRoutiner>.instance != null) Singleton<CoRoutiner>.instance.StopAllCoroutines(); // the old heroes' resting timers would save them again

			UnitManager.UnRegisterAllUnits();
			Singleton<WorldMap>.instance.RefreshDots();
			UnitInfo berserk = new UnitInfo(IDManager.GetUnitID(), UnitInfo.UnitType.Berserker);
			UnitInfo berserk2 = new UnitInfo(IDManager.GetUnitID(), UnitInfo.UnitType.Berserker);
			UnitInfo archer = new UnitInfo(IDManager.GetUnitID(), UnitInfo.UnitType.Archer);
			// This leaves the first berserker one level above the other two new units.
			berserk.Level++;

			berserk.myTeam = UnitInfo.Teams.Friendly;
			berserk2.myTeam = UnitInfo.Teams.Friendly;
			archer.myTeam = UnitInfo.Teams.Friendly;
			
			UnitManager.RegisterUnit(berserk);
			UnitManager.RegisterUnit(berserk2);
			UnitManager.RegisterUnit(archer);
			
			UnitManager.GetAllUnits().ForEach(x => x.SaveData());
			
			transform.parent.gameObject.SetActive(false);
        }
	}
}
