/*
 * Switches between two pages, the XP boosts page and the hero selection page, so only the
 * requested one stays active. Static methods reach the fields through the Singleton instance, so
 * buttons can switch pages without holding a reference. It also carries the battles and cost of
 * the last boost offer tapped.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroXPBoostsManager : Singleton<HeroXPBoostsManager> {

	[SerializeField] private GameObject heroXPBoosts;
	[SerializeField] private GameObject heroSelection;
	/// <summary>
	/// Written by BuyBoostSelectedHeroesDescribtion on each tap, and zero until one is tapped.
	/// </summary>
	[HideInInspector] public int battles = 0;
	[HideInInspector] public int cost = 0;
	
	private List<GameObject> pages =  new List<GameObject>();
	
	
	private void Awake()
	{	
		// Only assigned pages enter the list; an unassigned one is logged and never toggled.
		if (Singleton<HeroXPBoostsManager>.instance.heroXPBoosts != null) {
			pages.Add(heroXPBoosts);
		}
		else {
			print("GameObject Main not set");
		}
		
		if (Singleton<HeroXPBoostsManager>.instance.heroSelection != null) {
			pages.Add(heroSelection);
		}
		else {
			print("GameObject HeroTabs not set");
		}
	}
	
	
	
	
	/// <summary>
	/// Pages are matched by reference: the equal page is activated and every other listed page is
	/// deactivated.
	/// </summary>
	private static void SwitchToPage(GameObject page){
		
		foreach(GameObject go in Singleton<HeroXPBoostsManager>.instance.pages){
			if(go == page){
				go.SetActive(true);
			}else{
				go.SetActive(false);
			}
		}
	}
	
	public static void SwitchToHeroXPBoostsPage() {
		// This null guard stops SwitchToPage(null) from hiding every page; an unassigned page only
		// logs.
		if (Singleton<HeroXPBoostsManager>.instance.heroXPBoosts != null) {
			SwitchToPage(Singleton<HeroXPBoostsManager>.instance.heroXPBoosts);
		}
		else {
			print("GameObject not set");	
		}
	}
	
	public static void SwitchToHeroSelectionPage() {
		if (Singleton<HeroXPBoostsManager>.instance.heroSelection != null) {
			SwitchToPage(Singleton<HeroXPBoostsManager>.instance.heroSelection);
		}
		else {
			print("GameObject not set");	
		}
	}
}
