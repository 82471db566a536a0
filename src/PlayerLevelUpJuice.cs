/*
 * Pulses a level label. Each queued level snaps the scale to 96, then Update shrinks it one unit
 * per frame until x reaches 44, which takes about 52 frames for a single pulse.
 */
using UnityEngine;

public class PlayerLevelUpJuice : Singleton<PlayerLevelUpJuice> 
{
	private Transform myTransform;
	private UILabel levelLabel;

	private int levelsToAdd;
	private bool isShowingJuice;
	
	void Awake () 
	{
		myTransform = transform;
		levelLabel = gameObject.GetComponent<UILabel>();
	}
	
	// Use this for initialization
	void Start () 
	{
		isShowingJuice = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(levelsToAdd > 0)
		{
			transform.localScale = new Vector3(96, 96, 1);
			levelsToAdd = levelsToAdd - 1;
			isShowingJuice = true;
		}
		else if(isShowingJuice)
		{
			GoDownInSize();
		}
	}

	/// <summary>
	/// Each call queues exactly one pulse, whatever the argument. Pending pulses hold the scale at
	/// 96 for one frame each.
	/// </summary>
	public void AddLevelJuice(int level)
	{
		levelsToAdd += 1;
	}

	private void GoDownInSize()
	{
		myTransform.localScale = new Vector3(myTransform.localScale.x - 1, myTransform.localScale.y - 1, 1);
		if(myTransform.localScale.x <= 44)
		{
			isShowingJuice = false;
		}
	}
}
