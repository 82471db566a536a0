using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The battle (issue 3): jobs B1-B12 started where a player starts them, then the rules they rest on.
// Each test builds the host's battle scene (host/BattleScene.cs) in a fresh save folder.
public class BattleTests : TestWorld
{
	static readonly UnitInfo.Teams F = UnitInfo.Teams.Friendly, E = UnitInfo.Teams.Enemy;
	static readonly UnitInfo.UnitType Std = UnitInfo.UnitType.StandardUnit;
	static readonly int[][] NoRocks = new int[0][];

	BattlefieldInteractions bfi;

	// Three heroes of level 2 (Berserker, Archer, Juggernaut unless given), the mission spawns unless given
	BattlefieldInteractions Battle(List<BattleScene.Spawn> spawns = null, int[][] rocks = null, params UnitInfo.UnitType[] heroes)
	{
		Random.seed = 7;
		BattleScene.MakeHeroesIfNoneChosen(2, heroes.Length > 0 ? heroes : new[] { UnitInfo.UnitType.Berserker, UnitInfo.UnitType.Archer, UnitInfo.UnitType.Juggernaut });
		bfi = BattleScene.Build(spawns, false, rocks);
		Engine.RunSeconds(0.5f);
		return bfi;
	}

	// One hero (the first hero type) at (1,1) against the given enemies
	BattlefieldInteractions Duel(UnitInfo.UnitType hero, params BattleScene.Spawn[] enemies)
	{
		var spawns = new List<BattleScene.Spawn> { S(1, 1, F, Std) };
		spawns.AddRange(enemies);
		return Battle(spawns, NoRocks, hero);
	}

	static BattleScene.Spawn S(int x, int y, UnitInfo.Teams team, UnitInfo.UnitType type) { return new BattleScene.Spawn(x, y, team, type); }
	static BattleScene.Spawn Foe(int x, int y) { return S(x, y, E, Std); }
	static GameObject Obj(string name) { return GameObject.Find(name); }
	static BaseTile T(int x, int y) { return BattleScene.Tile(x, y); }
	static BaseUnit U(int x, int y) { return T(x, y).GetUnit(); }
	static void Tap(int x, int y) { Engine.Tap(T(x, y).gameObject); }
	static void Tap(string name) { Engine.Tap(Obj(name)); }
	static void Play(float seconds = 4f) { Engine.RunSeconds(seconds); }
	static string Text(RCLocalization.RCLocalizationInput key) { return RCLocalization.GetString(key); }

	// ---- the jobs ----

	[Fact]
	public void B1_MissionSetupSpawnsTheRaidAndEnemiesOnTilesFillsPortraitsAndSelectsAHero()
	{
		Battle();
		Assert.Equal(UnitInfo.UnitType.Berserker, U(1, 1).MyType);
		Assert.Equal(UnitInfo.UnitType.Juggernaut, U(1, 5).MyType);
		Assert.Equal(F, U(1, 3).GetTeam());
		Assert.True(U(6, 3).IsAIControlled() && U(6, 3).GetTeam() == E && U(6, 5).MyType == UnitInfo.UnitType.Archer);
		Assert.Equal("UiPortraitCharArcher", Obj("Portrait2").transform.GetChild(0).GetChild(1).GetComponent<UISprite>().spriteName);
		Assert.Null(Obj("Portrait4"));
		Assert.Same(T(1, 1), bfi.GetSelectedTile());
	}

	[Fact]
	public void B2_ResumePutsHeroesBackOnTheirSavedTilesAndTheSavedTurnOwnerContinues()
	{
		Battle();
		Tap(2, 0);
		Play(2);
		Tap("EndTurnButton");
		Engine.Reset(dataPath);
		bfi = BattleScene.Build();
		Engine.Frames(2);
		Assert.Equal(UnitInfo.UnitType.Berserker, U(2, 0).MyType);
		Assert.Equal(UnitInfo.UnitType.Archer, U(1, 3).MyType);
		Assert.Equal(E, bfi.GetCurrentTeam());
	}

	[Fact]
	public void B3_TapAHeroHighlightsItsReachableTilesAndShowsItsAbilityButton()
	{
		Battle();
		Tap(1, 3);
		Assert.Same(T(1, 3), bfi.GetSelectedTile());
		Assert.Contains("highlight", T(2, 4).renderer.sharedMaterial.name);
		Assert.DoesNotContain("highlight", T(7, 0).renderer.sharedMaterial.name);
		Assert.Equal("UiAbilityIconArcherBurningArrow", Obj("AbilityButton1").GetComponent<UISprite>().spriteName);
		Assert.Null(Obj("AbilityButton2"));
	}

	[Fact]
	public void B4_TapAReachableTileWalksTheHeroThereAndSpendsActionPoints()
	{
		Battle();
		Tap(1, 3);
		Tap(3, 4);
		Play(2);
		BaseUnit archer = U(3, 4);
		Assert.Equal(UnitInfo.UnitType.Archer, archer.MyType);
		Assert.Equal(T(3, 4).transform.position, archer.transform.position);
		Assert.Equal(4 - 3, archer.ActionPoints.GetValue());
		Assert.Equal(3, archer.unitInfo.xCoord);
		Assert.False(T(1, 3).HasUnit());
	}

	[Fact]
	public void B5_TapAnEnemyOutOfReachMovesNextToItAndAttacksAFallenUnitLeaves()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(3, 0), Foe(6, 5));
		BaseUnit foe = U(3, 0);
		foe.Health.SetValue(1);
		Tap(3, 0);
		Play();
		Assert.Equal(UnitInfo.UnitType.Berserker, U(2, 1).MyType);
		Assert.True(foe.unitInfo.fallen);
		Assert.False(T(3, 0).HasUnit());
		Assert.True(foe == null);
	}

	[Fact]
	public void B6_WhirlwindFromItsButtonHitsAllAdjacentEnemiesAndGoesOnCooldown()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), Foe(2, 2), Foe(6, 5));
		BaseUnit a = U(2, 1), b = U(2, 2), c = U(6, 5);
		Tap("AbilityButton1");
		Tap(2, 1);
		Assert.True(U(1, 1).ActiveAbilities[0].OnCooldown);
		Assert.NotEqual(Color.white, Obj("AbilityButton1").GetComponent<UISprite>().color);
		Assert.True(a.Health.GetValue() < 5 && b.Health.GetValue() < 5);
		Assert.Equal(5, c.Health.GetValue());
		Assert.True(U(1, 1).HasEndedTurn());
	}

	[Fact]
	public void B7_EndTurnPassesTheTurnShowsTheBannerSavesAndResetsActionPoints()
	{
		Battle();
		Tap(1, 3);
		Tap(2, 3);
		Play(2);
		Tap("EndTurnButton");
		Assert.Equal(E, bfi.GetCurrentTeam());
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.EnemyTurn), Obj("FeedbackBattlefield").GetComponentInChildren<UILabel>().text);
		Assert.Null(Obj("EndTurnButton").GetComponentInChildren<UILabel>());
		Assert.Contains("|2|3|", File.ReadAllText(Path.Combine(dataPath, "raidcraftunits.rcu")).Replace(" ", ""));
		Play(20);
		Assert.Equal(F, bfi.GetCurrentTeam());
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.YourTurn), Obj("FeedbackBattlefield").GetComponentInChildren<UILabel>().text);
		Assert.Equal(4, U(2, 3).ActionPoints.GetValue());
	}

	[Fact]
	public void B8_TheAIMovesAndAttacksThenPassesTheTurnBack()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), Foe(6, 5));
		Tap("EndTurnButton");
		Play(20);
		Assert.True(U(1, 1).Health.GetValue() < 8);
		Assert.False(T(6, 5).HasUnit());
		Assert.Equal(F, bfi.GetCurrentTeam());
		Assert.Equal(3, bfi.currentTurn);
	}

	[Fact]
	public void B9_KillingTheLastEnemyWinsShowsVictoryAndATapLoadsTheRewardScene()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1));
		UnitInfo.Teams laughed = UnitInfo.Teams.None;
		BattlefieldInteractions.OnTeamWinEvent laugh = t => laughed = t;
		BattlefieldInteractions.TeamWinEvent += laugh;
		try
		{
			U(2, 1).Health.SetValue(1);
			Tap(2, 1);
			Play();
		}
		finally { BattlefieldInteractions.TeamWinEvent -= laugh; }
		Assert.Equal(F, laughed);
		Assert.True(StaticInfo.hasWon);
		Assert.True(StaticInfo.goldToGive > 0);
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.UI_EndScreenVictory), Obj("BattleFinishedScreen").GetComponentInChildren<UILabel>().text);
		Tap("BattleFinishedScreen");
		Assert.Equal("VictoryScreen", Application.loadedLevelName);
	}

	[Fact]
	public void B10_DragPansTheCameraAndThePlusKeyZoomsInWithTheGUI()
	{
		Battle();
		Transform cam = Camera.main.transform;
		Vector3 before = cam.position;
		Vector2 from = Engine.ScreenPointOf(T(4, 2).gameObject);
		Engine.Drag(from, from + new Vector2(200, 0));
		Assert.True(cam.position.x < before.x - 1f);
		ZoomGUI gui = Make<ZoomGUI>("ZoomGUI");
		Engine.SetKey(KeyCode.Plus, true);
		Play(0.3f);
		Engine.SetKey(KeyCode.Plus, false);
		float zoom = CameraController.instance.zoom;
		Assert.True(zoom < 0.9f && zoom >= 0.5f);
		Assert.Equal(7f * zoom, Camera.main.orthographicSize, 3);
		Assert.Equal(zoom, gui.transform.localScale.x, 3);
	}

	[Fact]
	public void B11_TutorialPromptsAMoveAndAnAttackAndRefusesOthers()
	{
		Random.seed = 7;
		bfi = BattleScene.Build(new List<BattleScene.Spawn> { new BattleScene.Spawn(1, 1, F, UnitInfo.UnitType.Berserker, 1, false), Foe(3, 1) }, true, NoRocks);
		var seq = new List<ScriptedSequences.ScriptedSequence>
		{
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.Dialogue, Input = "YourTurn" },
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.GoToTile, PromptUser = true, UserTile = T(1, 1), TargetTile = T(2, 1) },
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.NormalAttackUnit, PromptUser = true, UserTile = T(2, 1), TargetTile = T(3, 1) },
		};
		BattleScene.BuildTutorial(seq);
		Play(0.5f);
		Assert.Equal(F, U(1, 1).GetTeam());
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.YourTurn), Obj("UI Label").GetComponent<UILabel>().text);
		Assert.False(Obj("EndTurnButton").collider.enabled);
		Assert.NotNull(Obj("Arrow Parent"));
		Tap(1, 1);
		Tap(1, 2);
		Play(1);
		Assert.True(T(1, 1).HasUnit());
		Tap(2, 1);
		Play(2);
		Assert.True(T(2, 1).HasUnit());
		Tap(3, 1);
		Play();
		Assert.Equal(5 - 4, U(3, 1).Health.GetValue());
	}

	[Fact]
	public void B12_HoldingAPortraitSelectsItsHeroAndSlidesInItsInfoATapHidesIt()
	{
		Battle();
		Assert.Equal(6, Object.FindObjectsOfType<HealthBar>().Length);
		Engine.Press(Obj("Portrait2"));
		Engine.Stay(0.5f);
		Assert.Same(T(1, 3), bfi.GetSelectedTile());
		CharacterInfoScreen info = CharacterInfoScreen.instance();
		Assert.True(info.gameObject.activeSelf && info.isShowing);
		Assert.Equal("UiPortraitCharArcher", info.transform.GetChild(1).GetChild(0).GetComponent<UISprite>().spriteName);
		Engine.Release();
		Assert.False(info.isShowing);
	}
}
