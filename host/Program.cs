using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for one mission battle against AI enemies, driven by typed commands:
///   tap <object name>   tap that object through the camera (e.g. "tap (2, 3)", "tap EndTurnButton"),
///                       then let the game run until what it started (and the AI's turn) is over
///   wait <seconds>      let the game run
///   quit                leave
/// After each command it prints what the game logged and a text view of the board.
/// Arguments: [save folder] [random seed]; the folder defaults to raidcraft-host in the temp folder.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "raidcraft-host");
		Directory.CreateDirectory(dataPath);
		Engine.Quiet = true;
		Engine.Reset(dataPath);
		if (args.Length > 1)
		{
			UnityEngine.Random.seed = int.Parse(args[1]);
		}
		if (BattleScene.MakeHeroesIfNoneChosen(2, UnitInfo.UnitType.Berserker, UnitInfo.UnitType.Archer, UnitInfo.UnitType.Juggernaut))
		{
			Console.WriteLine("Made three heroes for the raid.");
		}
		Console.WriteLine("Save folder: " + dataPath);
		// The reward scene's part for the save: the enemies leave it, the heroes leave the battle and rest
		Engine.RegisterScene("VictoryScreen", () => Engine.Build("Managers", go =>
		{
			go.AddComponent<PlayerProgress>();
			go.AddComponent<UnitManager>();
		}));
		BattleScene.Build();
		Engine.RunSeconds(1f);
		Print();
		Console.WriteLine("Commands: tap <object name> | wait <seconds> | quit");

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			string command = line.Split(' ')[0].ToLowerInvariant();
			string rest = line.Substring(command.Length).Trim();
			if (command == "quit")
			{
				break;
			}
			else if (command == "tap")
			{
				GameObject target = GameObject.Find(rest);
				if (target == null)
				{
					Console.WriteLine("No object named '" + rest + "'.");
					continue;
				}
				Engine.Tap(target);
				Settle();
			}
			else if (command == "wait")
			{
				float seconds;
				if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
				{
					Console.WriteLine("wait <seconds>");
					continue;
				}
				Engine.RunSeconds(seconds);
			}
			else
			{
				Console.WriteLine("Commands: tap <object name> | wait <seconds> | quit");
				continue;
			}
			Print();
			if (Application.loadedLevelName == "VictoryScreen")
			{
				Engine.Frame();
				StaticInfo.SaveUnits();
				Console.WriteLine("Battle over: " + (StaticInfo.hasWon ? "victory" : "defeat") + ", " + StaticInfo.xpToGive + " XP, " + StaticInfo.goldToGive + " gold.");
				break;
			}
		}
		return 0;
	}

	static int logged;

	// Runs until what a tap started (a walk, an attack, the AI's turn) is over: a second without action (at most two minutes)
	static void Settle()
	{
		int idleFrames = 0;
		for (int i = 0; i < 3600 && idleFrames < 30; i++)
		{
			Engine.Frame();
			BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
			bool busy = bfi != null && (bfi.IsPerformingAction() || bfi.GetCurrentTeam() == UnitInfo.Teams.Enemy);
			idleFrames = busy ? 0 : idleFrames + 1;
		}
	}

	static void Print()
	{
		for (; logged < Engine.Log.Count; logged++)
		{
			Console.WriteLine("  log: " + Engine.Log[logged]);
		}
		Console.WriteLine(BattleScene.Board());
	}
}
