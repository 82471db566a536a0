/*
 * Handles taps on a confirmation button. The object tagged YesButton plays a click and ends the
 * battle as an enemy win. NoButton plays a click and hides the parent dialog, which Awake caches.
 */
using UnityEngine;

public class ConfirmationButton : MonoBehaviour 
{
	private GameObject myGameObject;
	private GameObject parent;

	private BattlefieldInteractions battlefield;

	void Awake()
	{
		myGameObject = gameObject;
		parent = transform.parent.gameObject;
	}

	void Start()
	{
		//register touch
		Singleton<TouchEventHandler>.instance.TouchEvent += ButtonTouchEvent;

		battlefield = (BattlefieldInteractions)BattlefieldInstance.GetBattlefieldInstance();
	
	}

	void ButtonTouchEvent(TouchGesture tg)
	{
		if(myGameObject == tg.gameObject && tg.gestureType==GestureType.Tap){
			if(tag=="YesButton"){
				AudioManager.Play(AudioName.Effects_Button);
				battlefield.OnTeamWin(UnitInfo.Teams.Enemy);
			}
			if(tag=="NoButton"){
				AudioManager.Play(AudioName.Effects_Button);
				parent.SetActive(false);
			}

		}	
	}
}
