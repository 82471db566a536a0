using System.Collections.Generic;

/// <summary>
/// The game's numbers: the base attributes of each unit class and the resources a player starts with.
/// </summary>
public static class Balancing
{
	/// <summary>
	/// Base attributes shared by every unit of a class (before levels and abilities).
	/// </summary>
	public class CommonUnitAttributes
	{
		public int Health;
		public int ActionPoints;
		public int Armor;
		public int Shield;
		public int MinNormalAttack;
		public int MaxNormalAttack;
		public int MinRange;
		public int MaxRange;

		public CommonUnitAttributes(int health, int actionPoints, int armor, int shield, int minNormalAttack, int maxNormalAttack, int minRange, int maxRange)
		{
			Health = health;
			ActionPoints = actionPoints;
			Armor = armor;
			Shield = shield;
			MinNormalAttack = minNormalAttack;
			MaxNormalAttack = maxNormalAttack;
			MinRange = minRange;
			MaxRange = maxRange;
		}
	}

	public class UnitBalancing
	{
		private Dictionary<UnitInfo.UnitType, CommonUnitAttributes> attributes = new Dictionary<UnitInfo.UnitType, CommonUnitAttributes>()
		{
			// health, action points, armor, shield, min and max attack, min and max range
			{ UnitInfo.UnitType.Archer,       new CommonUnitAttributes(6,  4, 0, 0, 2, 3, 2, 4) },
			{ UnitInfo.UnitType.Berserker,    new CommonUnitAttributes(8,  4, 1, 0, 3, 4, 1, 1) },
			{ UnitInfo.UnitType.Juggernaut,   new CommonUnitAttributes(10, 3, 3, 0, 2, 4, 1, 1) },
			{ UnitInfo.UnitType.ShieldMaiden, new CommonUnitAttributes(9,  3, 2, 1, 2, 3, 1, 1) },
			{ UnitInfo.UnitType.WarBringer,   new CommonUnitAttributes(8,  4, 1, 0, 2, 4, 1, 2) },
			{ UnitInfo.UnitType.StandardUnit, new CommonUnitAttributes(5,  3, 0, 0, 1, 2, 1, 1) },
		};

		public CommonUnitAttributes GetCommonUnitAttributes(UnitInfo.UnitType type)
		{
			return attributes[type];
		}

		public CommonUnitAttributes GetCommonUnitAttributes(BaseUnit unit)
		{
			return GetCommonUnitAttributes(unit.MyType);
		}
	}

	/// <summary>
	/// What a new player has and can hold.
	/// </summary>
	public class StartResourceValues
	{
		public int FoodMax = 100;
		public int GoldMax = 99999;
		public int Food = 100;
		public int Gold = 200;
		public int Premium = 0;
	}

	private static UnitBalancing units = new UnitBalancing();
	private static StartResourceValues startResources = new StartResourceValues();

	public static UnitBalancing Units()
	{
		return units;
	}

	public static StartResourceValues StartResources()
	{
		return startResources;
	}
}
