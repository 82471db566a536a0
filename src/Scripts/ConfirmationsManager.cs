/*
 * Holds the amount and cost of the last offer tapped, which the Buy...Describtion scripts write.
 * It routes a description string to one of four inspector-assigned labels by confirmation type.
 */
using UnityEngine;

public class ConfirmationsManager : MonoBehaviour {
	
	[HideInInspector] public int amount;
	[HideInInspector] public int cost;
	public enum ConfirmationTypes{premium, gold, selectedHeroes, all};
	
	public static ConfirmationsManager instance;
	
	[SerializeField] private UILabel premium;
	[SerializeField] private UILabel gold;
	[SerializeField] private UILabel selectedHeroes;
	[SerializeField] private UILabel all;
	
	private void Awake(){
		// Set in Awake, so code that uses instance from Start onward finds it assigned.
		instance = this;
	}
	
	/// <summary>
	/// Only the label that matches the type changes; the other three keep their previous text.
	/// </summary>
	public void ChangeDescribtion(string describtion, ConfirmationTypes confirmationType){
		if(confirmationType == ConfirmationTypes.premium){
			premium.text = describtion;
		}	
		if(confirmationType == ConfirmationTypes.gold){
			gold.text = describtion;
		}	
		if(confirmationType == ConfirmationTypes.selectedHeroes){
			selectedHeroes.text = describtion;
		}	
		if(confirmationType == ConfirmationTypes.all){
			all.text = describtion;
		}	
		
	}
}
