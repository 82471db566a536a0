using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

/// <summary>
/// Player progress class that handles things like, current gold and exp, current experience level and whether the tutorial has been completed or not.
/// It does so in part by recording what battle has last been won.
/// </summary>
public class PlayerProgress : Singleton<PlayerProgress>
{
	#region CONSTANTS
	private const int startGold = 200;
	private const int startpremium = 0;

	private const int expRange = 10;
	private const int expIncreasePerBattle = 60;
	private const int expBase = 125;

	private const int goldRange = 10;
	private const int goldIncreasePerBattle = 60;
	private const int goldBase = 125;

	// Separators for save data
	private const string level0Seperator = "@@@@";
	/// <summary>
	/// Save nesting: top-level fields are split by "@@@@", completed battles by "|", and each
	/// battle's fields by "$".
	/// </summary>
	private const string level1Separator = "|";
	private const string level2Separator = "$";
	private const string level3Separator = ";";
	private const string level4Separator = "&";
	/// <summary>
	/// Default battle scene. A non-empty value matters because load drops empty fields, which would
	/// shift every later index.
	/// </summary>
	private const string notPresent = "!";
	/// <summary>
	/// Must match the ParseExact format in LoadCompletedBattles. Uses the invariant culture on both
	/// sides.
	/// </summary>
	private const string dateFormat = "dd-MM-yyyy HH:mm:ss";

	/// <summary>
	/// Share of the reward kept when a battle has been won before, e.g. 185 becomes ceil(111.0) =
	/// 111.
	/// </summary>
	private const float completedRate = 0.6f;
	#endregion

	#region DELEGATES
	/// <summary>
	/// Delegate for leveling up, which calls every level gained
	/// </summary>
	/// <param name="level"></param>
	public delegate void LevelingUp(int level);

	/// <summary>
	/// Delegate for updating the player experience
	/// </summary>
	public delegate void PlayerExpUpdatedEvent();

	/// <summary>
	/// Delegate for updating the player's gold, if it changes
	/// </summary>
	public delegate void PlayerGoldUpdatedEvent();

	/// <summary>
	/// Delegate for the PlayerprogressLoad. This is called when the data has finished loading
	/// </summary>
	public delegate void PlayerProgressLoadEvent();
	#endregion

	#region EVENT DEFINITIONS
	/// <summary>
	/// Subscribe to this event, if you want to know when the playerprogress has been loaded
	/// </summary>
	public event PlayerProgressLoadEvent OnPlayerProgressLoaded;

	/// <summary>
	/// Subscribe to this event, if you want to know when the player gold has updated
	/// </summary>
	public event PlayerGoldUpdatedEvent OnGoldUpdated;

	/// <summary>
	/// Subscribe to this event, if you want to know when the player exp has updated
	/// </summary>
	public event PlayerExpUpdatedEvent OnExpUpdated;

	/// <summary>
	/// Subscribe to this event, if you want to know when the player levels up
	/// </summary>
	public event LevelingUp LevelUpEvent;
	#endregion

	// In editor label for updating the current player gold
	[SerializeField] UILabel goldDisplay;
	[SerializeField] UILabel premiumDisplay;

	#region Holder _variables
	private int _expNeeded;
	private int _expCurrent;
	private int _worldMapProgress = 0;
	private int _currentBattle = 0;
	private int _level = 1;
	private bool myTurn = true;
	private string _battleScene = notPresent;
	private int numUnitsForBattle = 3;

	private int goldLeft = 0;

	private bool finishedTutorial;
	private int _gold;
	private int _premium;
	public DateTime lastCoinTime = new DateTime();
	#endregion

	private Dictionary<int, CompletedBattle> _completedBattles;

	/// <summary>
	/// Culture info for all times in savedata
	/// </summary>
	CultureInfo provider = CultureInfo.InvariantCulture;

	/// <summary>
	/// Defaults of Speed of gold and exp animations on result panel
	/// </summary>
	int speed = 1;

	#region Properties


	/// <summary>
	/// Which battle is the current running battle
	/// </summary>
	public int CurrentBattle
	{
		get { return this._currentBattle; }
		set { _currentBattle = value; }
	}

	/// <summary>
	/// Are we on the tutorial? Has the player already played through it?
	/// </summary>
	public bool FinishedTutorial
	{
		get { return finishedTutorial; }
		set { finishedTutorial = value; }
	}


	/// <summary>
	/// How many units/heroes has the player selected to use for the current battle?
	/// </summary>
	public int NumUnitsForBattle
	{
		get { return numUnitsForBattle; }
		set { numUnitsForBattle = value; }
	}

	/// <summary>
	/// Is myTurn?
	/// </summary>
	public bool MyTurn
	{
		get { return myTurn; }
		set { myTurn = value; }
	}

	/// <summary>
	/// What battlescene has been played? Ingame value
	/// </summary>
	public string BattleScene
	{
		get { return _battleScene; }
		set { _battleScene = value; }
	}

	/// <summary>
	/// Set or get the amount of gold the player has
	/// </summary>
	public int Gold
	{
		get { return _gold; }
		set
		{
			// Assign gold amount to member variable
			_gold = value;
			// Send out event to inform update of the gold value
			if (OnGoldUpdated != null) OnGoldUpdated();
			// Update the in scene amount of gold
			if (goldDisplay)
				goldDisplay.text = _gold.ToString();
		}
	}
	
	/// <summary>
	/// Set or get the amount of premium-currency the player has
	/// </summary>
	public int Premium
	{
		get { return _premium; }
		set
		{
			// Assign premium amount to member variable
			_premium = value;
			// Update the in scene amount of premium
			if (premiumDisplay)
				premiumDisplay.text = _premium.ToString();
		}
	}
	
	/// <summary>
	/// Set or get the current experience of the player and handles the level up if it has more exp than capable at current level.
	/// Sends out event on Leveling up, as well as on ending this method.
	/// </summary>
	public int ExpCurrent
	{
		get { return _expCurrent; }
		// Stored exp is exp within the current level, and the loop can level up several times. At
		// level 1 with thresholds 120, 240 and 360, setting 400 gives level 2 with 280, then level
		// 3 with 40. A negative value never lowers the level.
		set
		{
			// Assign EXP amount to member variable
			_expCurrent = value;
			// Handles multi-level-up
			while (_expCurrent >= ExpNeeded)
			{
				// Save away the needed experience before level up
				int overflowXP = ExpNeeded;
				// Lever up
				Level++;
				// Assign the curent value, minus the overflow
				_expCurrent -= overflowXP;
				// Send of the leveling up event, so that more might know it happened
				if (LevelUpEvent != null) LevelUpEvent(Level);
			}
			// Send out event to inform update of the experience value
			if (OnExpUpdated != null) OnExpUpdated();
		}
	}

	/// <summary>
	/// Gets the exp needed for the next level up, according to the player's current level
	/// </summary>
	public int ExpNeeded
	{
		// The per-level threshold grows by 120 each level: 120 to reach level 2, 240 to reach
		// level 3.
		get { return CalculateExpForLevel(Level + 1); }
	}

	/// <summary>
	/// Gets the exp needed for the level plus specified amount over the current level, e.g. when levelup over more than 1 level
	/// </summary>
	/// <param name="nextLevels"></param>
	/// <returns>Exp needed for reaching the specified level</returns>
	public int ExpNeededForNextLevel(int nextLevels)
	{
		// An argument of 1 gives the same value as ExpNeeded.
		return CalculateExpForLevel(Level + nextLevels);
	}
	
	/// <summary>
	/// Set or get the players current world map progress via the battle id
	/// </summary>
	public int WorldMapProgress
	{
		get { return _worldMapProgress; }
		set { _worldMapProgress = value; }
	}
	
	/// <summary>
	/// Set or get the player current level
	/// </summary>
	public int Level
	{
		get { return _level; }
		set { _level = value; }
	}

	#endregion

	/// <summary>
	/// Queues gold for Update to add gradually; Gold itself is unchanged until then.
	/// </summary>
	public void GoldLerp(int gold)
	{
		goldLeft += gold;
	}

	void Update()
	{
		if (goldLeft > 0) {
			// The step is 1 + goldLeft / 20 and never exceeds goldLeft. For example, 100 pending
			// adds 6 this frame, and under 20 pending adds 1 per frame. Each step fires
			// OnGoldUpdated.
			speed = 1 + goldLeft / 20;
			Gold += goldLeft - speed < 0 ? goldLeft : speed;
			goldLeft -= goldLeft - speed < 0 ? goldLeft : speed;
		}
	}

	void OnDestroy()
	{
		// Pending animated gold is added before saving so it is not lost.
		Gold += goldLeft;
		goldLeft = 0;
		SaveData ();
	}


	#region Experience/gold static methods

	/// <summary>
	/// Calculates the player gold or exp, reduced for battles that have already been won
	/// </summary>
	/// <returns>The gold or exp.</returns>
	/// <param name="value">Value.</param>
	/// <param name="battlefieldNumber">Battlefield number.</param>
	public static int CalculateGoldOrExp(int value, int battlefieldNumber)
	{
		// A first-time win gets the full value with no floor.
		if (HasWonBattle(battlefieldNumber))
		{
			
			value = Mathf.CeilToInt(System.Convert.ToSingle(value) * completedRate);
			// Reading the count may reset it to 1 if the last win is over 24 hours old. It also
			// moves lastWin to now.
			int divisor = CountBattleWins(battlefieldNumber);
			try
			{
				// Example for 185 with the 0.6 rate giving 111: 1 win stays 111, 2 wins halve it
				// to 56, and 3 wins quarter it to 28, which is raised to 30.
				value = Mathf.RoundToInt(System.Convert.ToSingle(value)/(divisor > 1 ? 2*(divisor-1) : 1));
				value = Mathf.Max(value, 30);
				
			} catch (DivideByZeroException) {
				Debug.LogError("Divide by zero in calculation of XP for level " + battlefieldNumber + ". Please tell Kim.");
			}	
			return value;
		}
		return value;
	}

	public static int GetMinExpForBattle(int battleNumber)
	{
		// Exp range is 125 + 60 * n, plus or minus 5, e.g. battle 2 gives 240 and 250. Each bound
		// is reduced separately for repeat wins.
		return CalculateGoldOrExp(expBase + expIncreasePerBattle * battleNumber - expRange / 2, battleNumber);
	}

	public static int GetMaxExpForBattle(int battleNumber)
	{
		return CalculateGoldOrExp(expBase + expIncreasePerBattle * battleNumber + expRange / 2, battleNumber);
	}

	public static int GetExpForBattle(int battleNumber)
	{
		// Unity's integer Random.Range excludes the maximum, so battle 2 yields 240 to 249.
		return UnityEngine.Random.Range(GetMinExpForBattle(battleNumber), GetMaxExpForBattle(battleNumber));
	}

	public static int GetMinGoldForBattle(int battleNumber)
	{
		// Gold uses the same constants as exp, so the unreduced numbers are identical.
		return CalculateGoldOrExp(goldBase + goldIncreasePerBattle * battleNumber - goldRange / 2, battleNumber);
	}

	public static int GetMaxGoldForBattle(int battleNumber)
	{
		return CalculateGoldOrExp(goldBase + goldIncreasePerBattle * battleNumber + goldRange / 2, battleNumber);
	}

	public static int GetGoldForBattle(int battleNumber)
	{
		return UnityEngine.Random.Range(GetMinGoldForBattle(battleNumber), GetMaxGoldForBattle(battleNumber));
	}

	/// <summary>
	/// Static method for giving the player amount of exp
	/// </summary>
	/// <param name="exp"></param>
	public static void AddExp(int exp)
	{
		PlayerProgress.instance.ExpCurrent += exp;
	}

	/// <summary>
	/// Static method for giving the player amount of gold
	/// </summary>
	/// <param name="gold"></param>
	public static void AddGold(int gold)
	{
		PlayerProgress.instance.Gold += gold;
	}

	/// <summary>
	/// This method calculates the exp needed for a current or any other level
	/// </summary>
	/// <param name="level"></param>
	/// <returns>Exp needed to reach the specified level</returns>
	public int CalculateExpForLevel(int level)
	{
		// Level 1 gives 0, level 2 gives 120, level 5 gives 480.
		return (level - 1) * 120;
	}

	/// <summary>
	/// Use this to tell PlayerProgress you have won a battle
	/// </summary>
	public static void WonBattle()
	{
		// World map progress only ever increases.
		if (PlayerProgress.instance._currentBattle > PlayerProgress.instance.WorldMapProgress)
		{
			PlayerProgress.instance.WorldMapProgress = PlayerProgress.instance._currentBattle;
		}
		
		if (PlayerProgress.instance._completedBattles != null)
		{
			if (!PlayerProgress.instance._completedBattles.ContainsKey(PlayerProgress.instance._currentBattle))
			{
				// A new entry already counts as one win made now. Repeat wins increment without a
				// 24-hour check, because the reset happens lazily in RefreshWonBattle.
				PlayerProgress.instance._completedBattles.Add(PlayerProgress.instance._currentBattle, new CompletedBattle());
			}
			else
			{
				PlayerProgress.instance._completedBattles[PlayerProgress.instance._currentBattle].WonBattle();
			}
		}
	}

	public static bool HasWonBattle(int battle)
	{
		if (PlayerProgress.instance._completedBattles == null)
			return false;

		return PlayerProgress.instance._completedBattles.ContainsKey(battle) && PlayerProgress.instance._completedBattles[battle].numWins > 0;
	}

	public static int CountBattleWins(int battle)
	{
		if (PlayerProgress.instance._completedBattles == null)
			return 0;

		RefreshWonBattle (battle);

		// The battle must already be in the dictionary; the only caller here checks HasWonBattle
		// first.
		return PlayerProgress.instance._completedBattles[battle].numWins;
	}

	public static void RefreshWonBattle(int battle)
	{
		if (PlayerProgress.instance._completedBattles == null)
			return;		

		if (!PlayerProgress.instance._completedBattles.ContainsKey(battle))
			return;

		// Wins older than 24 hours collapse to a single win, and the timestamp restarts from now.
		if (PlayerProgress.instance._completedBattles [battle].lastWin < DateTime.Now - TimeSpan.FromHours(24))
		{
			PlayerProgress.instance._completedBattles [battle].lastWin = DateTime.Now;
			PlayerProgress.instance._completedBattles [battle].numWins = 1;
		}
	}

	private static string CompletedBattlesString()
	{
		string ret = string.Empty;
		if (PlayerProgress.instance._completedBattles != null)
		{
			foreach (var battle in PlayerProgress.instance._completedBattles)
			{
				// Each entry is written as id$wins$date| and the trailing "|" is dropped on load
				// by RemoveEmptyEntries.
				ret += battle.Key + level2Separator + battle.Value.numWins + level2Separator + battle.Value.lastWin.ToString (dateFormat, PlayerProgress.instance.provider);
				ret += level1Separator;
			}
		}

		return ret;
	}
	#endregion

	/// <summary>
	/// Sets the current battle.
	/// </summary>
	/// <param name="battleID">Battle ID.</param>
	public static void SetCurrentBattle(int battleID)
	{
		PlayerProgress.instance._currentBattle = battleID;
	}

	/// <summary>
	/// Saves the data.
	/// </summary>
	public static void SaveData()
	{
		// The same path is built in DeleteData and Start. Field order here must match the indices
		// read in Start. If no battles are completed, the final field is empty and load sees only
		// 12 entries.
		string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftplayer.rcp";

		if (!File.Exists(path)) // If file doesn't exist, make one, close it, so another time when we'll save, we wont find an empty file
			File.CreateText(path).Close();

		// Save away level data as a string to be used by the loadFunction
		string levelData = PlayerProgress.instance.Level + level0Seperator + PlayerProgress.instance.ExpNeeded + level0Seperator + 
			PlayerProgress.instance.ExpCurrent + level0Seperator + PlayerProgress.instance.WorldMapProgress + 
			level0Seperator + PlayerProgress.instance._currentBattle + level0Seperator + PlayerProgress.instance.Gold + 
			level0Seperator + PlayerProgress.instance.Premium + level0Seperator + (PlayerProgress.instance.MyTurn ? "1" : "0") + level0Seperator + 
			PlayerProgress.instance.BattleScene + level0Seperator + PlayerProgress.instance.numUnitsForBattle + level0Seperator + 
			(PlayerProgress.instance.finishedTutorial ? "1" : "0") + level0Seperator + PlayerProgress.instance.lastCoinTime.ToBinary().ToString() + level0Seperator + 
			CompletedBattlesString();

		// Write it to file :)
		File.WriteAllText(path, levelData);
	}

	public static void DeleteData()
	{
		string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftplayer.rcp";
		
		if (File.Exists (path))
			File.Delete (path);

		if (PlayerPrefs.HasKey ("BuyHeroTutorial"))
			PlayerPrefs.DeleteKey ("BuyHeroTutorial");

		// With the file gone, Start writes defaults back into memory. MyTurn, BattleScene and
		// NumUnitsForBattle are not reset there and keep their current values.
		instance.Start ();
	}

	/// <summary>
	/// Starts this instance.
	/// </summary>
	private void Start()
	{
		string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftplayer.rcp";

		if (!File.Exists(path)) // If file doesn't exist, make one, close it, so another time when we'll save, we wont find an empty file
			File.CreateText(path).Close();

		string load = File.ReadAllText(path);

		// If save file is empty, its the first time the game is run possibly.. then load empty file, while setting some default
		if (load.Length == 0)
		{
			// Set default values
			_completedBattles = new Dictionary<int, CompletedBattle>();
			_level = 1;
			_expNeeded = CalculateExpForLevel(_level + 1);
			_expCurrent = 0;
			_worldMapProgress = 0;
			_currentBattle = 0;
			// Set through the properties so listeners and labels update; the other fields bypass
			// events.
			Gold = startGold;
			Premium = startpremium;
			finishedTutorial = false;
			lastCoinTime = DateTime.Now;
		}
		else // otherwise we can assume that there's save data, so load'er
		{
			// Split save data in seperate values
			List<string> loadData = load.Split(new string[] {level0Seperator}, StringSplitOptions.RemoveEmptyEntries).ToList();

			//Encompassing all data in the file
			// 0: level
			// 1: experience needed
			// 2: experience current
			// 3: worldmap progress
			// 4: current battle
			// 5: gold
			// 6: premium
			// 7: myturn
			// 8: battlescene
			// 9: num units for battle

			_level = System.Convert.ToInt32(loadData[0]);
			// Index 1 is saved but ignored; the threshold is recomputed from the level.
			_expNeeded = CalculateExpForLevel(_level + 1);
			_expCurrent = System.Convert.ToInt32(loadData[2]);
			_worldMapProgress = System.Convert.ToInt32(loadData[3]);
			_currentBattle = System.Convert.ToInt32(loadData[4]);
			Gold = System.Convert.ToInt32(loadData[5]);
			Premium = System.Convert.ToInt32(loadData[6]);
			MyTurn = loadData[7] == "1" ? true : false;
			BattleScene = loadData[8];
			numUnitsForBattle = System.Convert.ToInt32(loadData[9]);
			// Index 10 is the tutorial flag. Index 11 is lastCoinTime in DateTime.ToBinary form,
			// which keeps its DateTimeKind.
			finishedTutorial = loadData[10] == "1";
			lastCoinTime = DateTime.FromBinary (System.Convert.ToInt64 (loadData [11]));

			// Index 12 exists only when at least one battle has been won.
			if (loadData.Count > 12) {
				_completedBattles = LoadCompletedBattles(loadData[12]);
			} else {
				_completedBattles = new Dictionary<int, CompletedBattle>();
			}
		}

		// Send out the event, that player has been loaded if it has anyone to be send to
		if (OnPlayerProgressLoaded != null)
			OnPlayerProgressLoaded();
	}

	private Dictionary<int, CompletedBattle> LoadCompletedBattles(string completedBattlesData)
	{
		Dictionary<int, CompletedBattle> ret = new Dictionary<int, CompletedBattle>();
		string[] split = completedBattlesData.Split (new string[]{level1Separator}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string battle in split)
		{
			List<string> data = battle.Split (new string[]{level2Separator}, StringSplitOptions.RemoveEmptyEntries).ToList ();

			CompletedBattle bat;
			if (data.Count > 2) {
				// The date must parse with dateFormat or ParseExact throws.
				bat = new CompletedBattle(Convert.ToInt32 (data [1]), DateTime.ParseExact(data[2], dateFormat, provider));
			} else {
				// Entries without a date are stamped 24 hours ago, so the next count check resets
				// them to one win.
				bat = new CompletedBattle(Convert.ToInt32 (data [1]), DateTime.Now - TimeSpan.FromHours(24));
			}
			// Keys come from a dictionary on save, so a duplicate would make Add throw.
			ret.Add(Convert.ToInt32(data[0]), bat);
		}

		return ret;
	}
}

/// <summary>
/// Completed battles needs information of how many times you have beaten it and when - data container
/// </summary>
public class CompletedBattle 
{
	/// <summary>
	/// Number of wins in battle
	/// </summary>
	public int numWins = 1;

	/// <summary>
	/// Last win is the last time you beat a battle. You can only win a battle once per day, so the last win is relevant to track that.
	/// </summary>
	public DateTime lastWin = DateTime.Now;

	/// <summary>
	/// Defaults mean a new instance represents one win made just now.
	/// </summary>
	public CompletedBattle()
	{

	}

	public CompletedBattle(int wins, DateTime time)
	{
		numWins = wins;
		lastWin = time;
	}

	public void WonBattle()
	{
		numWins++;
		lastWin = DateTime.Now;
	}
}

/// <summary>
/// Quality Assurance act as a class for test data, quality assurance routines etc. Dirty practices written here.
/// </summary>
public class QA : MonoBehaviour 
{

	public static bool QA_ROLL_TRUE = false;

}
