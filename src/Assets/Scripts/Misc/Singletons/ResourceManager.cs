/*
 * Holds the player's food, gold and premium currency, starting from the balancing values. Setters
 * clamp food and gold to the range 0 to max, and premium to at least 0.
 */
using UnityEngine;
using System.Collections.Generic;


public class ResourceManager : Singleton<ResourceManager>
{
	private int _currentFood;
	private int _currentGold;
	private int _currentPremium;

	private int _maxFood;
	private int _maxGold;
	private int _maxPremium;

	public int CurrentFood 
	{ 
		get{ return _currentFood;}
		set
		{
			if(value < 0) value = 0;
			if(value > MaxFood) value = MaxFood;
			_currentFood = value;
		}
	}

	public int CurrentGold 
	{ 
		get{return _currentGold;}
		set
		{
			if (value < 0) value = 0;
			if(value > MaxGold) value = MaxGold;
			_currentGold = value;
		}
	}

	public int CurrentPremium 
	{ 
		get{return _currentPremium;}
		set
		{
			if (value < 0) value = 0;
			_currentPremium = value;
		}
	}

	public int MaxFood 
	{ 
		get { return _maxFood;}
		set{_maxFood = value;}
	}
	
	public int MaxGold 
	{ 
		get { return _maxGold;}
		set{_maxGold = value;}
	}
	
	/// <summary>
	/// Maxima are set first because the current-value setters clamp against them. With a max of 0,
	/// a starting food of 50 would become 0.
	/// </summary>
	void Start()
	{
		MaxFood = Balancing.StartResources().FoodMax;
		MaxGold = Balancing.StartResources().GoldMax;

		CurrentFood = Balancing.StartResources().Food;
		CurrentGold = Balancing.StartResources().Gold;
		CurrentPremium = Balancing.StartResources().Premium;
	}

	/// <summary>
	/// Battle cost is the sum of unit levels: levels 2, 3 and 5 cost 10, and an empty list costs 0.
	/// </summary>
	public int CalculateBattleCost(List<BaseUnit> units)
	{
		int cost = 0;
		foreach (BaseUnit unit in units)
		{
			cost += unit.GetLevel();
		}
		return cost;
	}
}
