/*
 * Shows a turn banner for about two seconds. ShowFeedback picks the text by team and by whether
 * the battle is multiplayer, then Update hides the banner once more than two seconds have passed.
 * Hiding calls every registered completion callback in list order, whether the banner timed out or
 * HideFeedback was called directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FeedbackBattlefield : MonoBehaviour {
	static FeedbackBattlefield staticRef;
	GameObject labelGameObject;
	UILabel label;

	DateTime startTime;
	public delegate void OnFeedbackComplete();
	public List<OnFeedbackComplete> OnFeedbackCompleteDelegates = new List<OnFeedbackComplete>();

	private bool isShowing;

	// Use this for initialization
	void Awake () 
	{
		staticRef = this;
		labelGameObject = transform.gameObject;
		label = transform.GetChild(1).GetComponent<UILabel>();
		labelGameObject.SetActive(false);
	}

	public static FeedbackBattlefield GetInstance()
	{
		return staticRef;
	}
	
	// Update is called once per frame
	void Update () {
		if(isShowing)
		{
			// DateTime.Now is wall-clock time, so this delay ignores Unity's time scale and
			// pausing.
			if((DateTime.Now - startTime).TotalSeconds > 2)
			{
				HideFeedback();
			}
		}
	}

	public void ShowFeedback(UnitInfo.Teams team){
		labelGameObject.SetActive(true);

		BattlefieldInteractions battleInteractions = BattlefieldInteractions.GetBattlefieldInteractions();
		// Without a BattlefieldInteractions instance, the single-player texts are used.
		if(battleInteractions != null && battleInteractions.Multiplayer)
		{
			if(team == UnitInfo.Teams.Friendly)
			{
				label.text=RCLocalization.GetString(RCLocalization.RCLocalizationInput.Player1Turn);
			}
			else
			{
				label.text=RCLocalization.GetString(RCLocalization.RCLocalizationInput.Player2Turn);
			}
		}
		else 
		{
			if(team == UnitInfo.Teams.Friendly) 
			{
				label.text=RCLocalization.GetString(RCLocalization.RCLocalizationInput.YourTurn);
			}
			else
			{
				label.text=RCLocalization.GetString(RCLocalization.RCLocalizationInput.EnemyTurn);
			}
		}
		isShowing = true;
		startTime = DateTime.Now;
	}

	public void HideFeedback(){
		isShowing = false;
		labelGameObject.SetActive(false);

		for(int i=0;i<OnFeedbackCompleteDelegates.Count;++i)
		{
			OnFeedbackCompleteDelegates[i]();
		}
	}


}
