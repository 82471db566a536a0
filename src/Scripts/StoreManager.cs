/*
 * Switches among three store pages (the main store, resources and hero XP boosts) so only the
 * requested one stays active. Awake builds the page list once from whichever inspector fields are
 * assigned. The static methods reach that list through the Singleton instance, so they depend on
 * Awake having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : Singleton<StoreManager> {
	
	[SerializeField] private GameObject store;
	[SerializeField] private GameObject resources;
	[SerializeField] private GameObject heroXPBoosts;
	
	private List<GameObject> pages =  new List<GameObject>();
	
	
	
	
	private void Awake()
	{	
		// An unassigned field is logged and left out of the list, so it is never toggled later.
		if (Singleton<StoreManager>.instance.store != null) {
			pages.Add(store);
		}
		else {
			print("GameObject Store not set");
		}
		
		if (Singleton<StoreManager>.instance.resources != null) {
			pages.Add(resources);
		}
		else {
			print("GameObject Resources not set");
		}
		
		if (Singleton<StoreManager>.instance.heroXPBoosts != null) {
			pages.Add(heroXPBoosts);
		}
		else {
			print("GameObject HeroBoosts not set");
		}
	}
	
	
	
	
	/// <summary>
	/// Pages are compared by reference; every listed page other than the target is deactivated.
	/// </summary>
	private static void SwitchToPage(GameObject page){
		
		foreach(GameObject go in Singleton<StoreManager>.instance.pages){
			if(go == page){
				go.SetActive(true);
			}else{
				go.SetActive(false);
			}
		}
	}
	
	public static void SwitchToStorePage() {
		// Checking the field first means an unassigned page only logs, instead of
		// SwitchToPage(null) hiding every page.
		if (Singleton<StoreManager>.instance.store != null) {
			SwitchToPage(Singleton<StoreManager>.instance.store);
		}
		else {
			print("GameObject not set");	
		}
	}
	
	public static void SwitchToResourcesPage() {
		// Same guard as the store page: an unassigned resources page logs and leaves the current
		// page showing.
		if (Singleton<StoreManager>.instance.resources != null) {
			SwitchToPage(Singleton<StoreManager>.instance.resources);
		}
		else {
			print("GameObject not set");	
		}
	}
	
	public static void SwitchToHeroBoostsPage() {
		if (Singleton<StoreManager>.instance.heroXPBoosts != null) {
			SwitchToPage(Singleton<StoreManager>.instance.heroXPBoosts);
		}
		else {
			print("GameObject not set");	
		}
	}
}
