// declared for the build; behaviour comes with issue 4
using UnityEngine;

public class HeroManagerPro : Singleton<HeroManagerPro>
{
	public UnitInfo.UnitType selectedTab;
	public HeroPro selectedHero;

	public void SetTabCollidersInactive(UnitInfo.UnitType tab, bool inactive)
	{
	}

	public void SetChosenHeroDisplayColliderActiveness(bool active)
	{
	}
}
