/*
 * When this object is tapped, plays a sound and disables the hero display's colliders. It then
 * makes the HeroPro on its grandparent the selected hero, deactivates that type's tab colliders
 * and opens the character info screen with its unit info.
 */
using UnityEngine;

public class ShowCharcterInfoScreen : MonoBehaviour
{
	[SerializeField]
	private SelectedHeroesDisplay heroDisplay;
	
	void Start()
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
	}

	void OnDestroy()
	{
		if (Singleton<TouchEventHandler>.instance != null)
			Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
	}

	private void TouchHandler(TouchGesture touchGesture)
	{
		if((gameObject == touchGesture.gameObject) && 
			(touchGesture.gestureType == GestureType.Tap))
		{
			AudioManager.Play(AudioName.Effects_Map);
			heroDisplay.SetColliderActiveness(false);
			// This must run before the next lines, which read selectedHero.
			HeroManagerPro.instance.selectedHero = transform.parent.parent.GetComponent<HeroPro>();
			HeroManagerPro.instance.SetTabCollidersInactive(HeroManagerPro.instance.selectedHero.unitInfo.type, true);
			CharacterInfoScreen.instance().myGameObject.SetActive(true);
			CharacterInfoScreen.instance().ShowInfo(HeroManagerPro.instance.selectedHero.unitInfo);
		}
	}
}
