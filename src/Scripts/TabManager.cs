/*
 * Keeps one page per hero class (archers, berserkers, juggernauts, shield maidens and war
 * bringers). It shows only the one requested by the static SwitchTo...Tab methods, which the
 * GoTo...Tab buttons call. Awake fills the page list from the assigned inspector fields in that
 * fixed order. The static methods read the list through the Singleton instance, so they need Awake
 * to have run on that instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class TabManager : Singleton<TabManager> {
	
	[SerializeField] private GameObject archers;
	[SerializeField] private GameObject berserkers;
	[SerializeField] private GameObject juggernauts;
	[SerializeField] private GameObject shieldMaidens;
	[SerializeField] private GameObject warBringers;
	
	/// <summary>
	/// The order in this list matters only for iteration, since pages are matched by reference.
	/// </summary>
	private List<GameObject> pages =  new List<GameObject>();
	
	
	
	
	private void Awake()
	{	
		// A missing field is logged and skipped, and the remaining tabs still switch normally.
		if (Singleton<TabManager>.instance.archers != null) {
			pages.Add(archers);
		}
		else {
			print("GameObject Store not set");
		}
		
		if (Singleton<TabManager>.instance.berserkers != null) {
			pages.Add(berserkers);
		}
		else {
			print("GameObject Resources not set");
		}
		
		if (Singleton<TabManager>.instance.juggernauts != null) {
			pages.Add(juggernauts);
		}
		else {
			print("GameObject Resources not set");
		}
		
		if (Singleton<TabManager>.instance.shieldMaidens != null) {
			pages.Add(shieldMaidens);
		}
		else {
			print("GameObject Resources not set");
		}
		
		if (Singleton<TabManager>.instance.warBringers != null) {
			pages.Add(warBringers);
		}
		else {
			print("GameObject Resources not set");
		}
	}
	
	
	
	
	/// <summary>
	/// Example: passing berserkers activates that page and deactivates archers, juggernauts,
	/// shieldMaidens and warBringers, for each of them that was added.
	/// </summary>
	private static void SwitchToPage(GameObject me){
		
		foreach(GameObject go in Singleton<TabManager>.instance.pages){
			if(go == me){
				go.SetActive(true);
			}else{
				go.SetActive(false);
			}
		}
	}
	
	public static void SwitchToArcherTab() {
		// Checking the field first means an unassigned tab only logs, instead of
		// SwitchToPage(null) hiding every tab.
		if (Singleton<TabManager>.instance.archers != null) {
			SwitchToPage(Singleton<TabManager>.instance.archers);
		}
		else {
			print("GameObject not set");	
		}
	}
	
	public static void SwitchToBerserkerTab() {
		if (Singleton<TabManager>.instance.berserkers != null) {
			SwitchToPage(Singleton<TabManager>.instance.berserkers);
		}
		else {
			print("GameObject not set");	
		}
	}
	
	public static void SwitchToJuggernautTab() {
		if (Singleton<TabManager>.instance.juggernauts != null) {
			SwitchToPage(Singleton<TabManager>.instance.juggernauts);
		}
		else {
			print("GameObject not set");	
		}
	}
	
	public static void SwitchToShieldMaidenTab() {
		if (Singleton<TabManager>.instance.shieldMaidens != null) {
			SwitchToPage(Singleton<TabManager>.instance.shieldMaidens);
		}
		else {
			print("GameObject not set");	
		}
	}
	public static void SwitchToWarBringerTab() {
		// As in the other four methods, only an assigned page is passed on; otherwise the call
		// only logs.
		if (Singleton<TabManager>.instance.warBringers != null) {
			SwitchToPage(Singleton<TabManager>.instance.warBringers);
		}
		else {
			print("GameObject not set");	
		}
	}
}
