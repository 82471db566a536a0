/*
 * Exercises the battle end to end. Each test builds a battle scene through BattleScene and drives
 * it with taps, drags, pinches, key presses and frame steps from Engine. It then checks tiles,
 * units, UI objects found by name, and the save file raidcraftunits.rcu in dataPath. Battle and
 * Duel fix Random.seed to 7 before building, so rolls repeat from run to run, and they keep the
 * interactions object in bfi, which Settle and the turn checks read. The tile and unit helpers
 * only work once a scene is built. Tests that need rolls to succeed set QA.QA_ROLL_TRUE and clear
 * it in a finally block, so no later test inherits it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The battle (issue 3): jobs B1-B12 started where a player starts them, then the rules they rest on.
// Each test builds the host's battle scene (host/BattleScene.cs) in a fresh save folder.
public class BattleTests : TestWorld
{
	/// <summary>
	/// Friendly spawns are typed Std, and the hero list passed to Battle decides which hero stands
	/// there: Duel's Berserker is found by type on its tile in B5.
	/// </summary>
	static readonly UnitInfo.Teams F = UnitInfo.Teams.Friendly, E = UnitInfo.Teams.Enemy;
	static readonly UnitInfo.UnitType Std = UnitInfo.UnitType.StandardUnit;
	/// <summary>
	/// An empty rock list, so a duel's board has no rocks; Battle passes null on to
	/// BattleScene.Build when no list is given.
	/// </summary>
	static readonly int[][] NoRocks = new int[0][];

	/// <summary>
	/// Set by each scene build: by Battle, and directly in B2, B11 and the tutorial test. Settle
	/// reads the current team and the running action from it.
	/// </summary>
	BattlefieldInteractions bfi;

	// Three heroes of level 2 (Berserker, Archer, Juggernaut unless given), the mission spawns unless given
	BattlefieldInteractions Battle(List<BattleScene.Spawn> spawns = null, int[][] rocks = null, params UnitInfo.UnitType[] heroes)
	{
		// Fixing the seed before the heroes and the scene are made keeps damage rolls and similar
		// chances the same in every run.
		Random.seed = 7;
		// With no hero types given, the raid is Berserker, Archer and Juggernaut; B1 finds them on
		// (1,1), (1,3) and (1,5).
		BattleScene.MakeHeroesIfNoneChosen(2, heroes.Length > 0 ? heroes : new[] { UnitInfo.UnitType.Berserker, UnitInfo.UnitType.Archer, UnitInfo.UnitType.Juggernaut });
		bfi = BattleScene.Build(spawns, false, rocks);
		// Half a second of play lets the scene's start-up run, including the selection of the
		// first hero, before a test taps anything.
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
	// the turn banner hides itself after two seconds of real time, so its text is read whether shown or not
	static string Banner() { return FeedbackBattlefield.GetInstance().transform.GetChild(1).GetComponent<UILabel>().text; }
	static BaseTile T(int x, int y) { return BattleScene.Tile(x, y); }
	/// <summary>
	/// Reads whatever unit stands on the tile now, so after a move it must be called again; tests
	/// keep a BaseUnit reference when they follow one unit across tiles.
	/// </summary>
	static BaseUnit U(int x, int y) { return T(x, y).GetUnit(); }
	static void Tap(int x, int y) { Engine.Tap(T(x, y).gameObject); }
	static void Tap(string name) { Engine.Tap(Obj(name)); }
	static void Play(float seconds = 4f) { Engine.RunSeconds(seconds); }
	// Runs until the current action has been shown (or it ended the turn)
	void Settle() { UnitInfo.Teams team = bfi.GetCurrentTeam(); for (int i = 0; i < 300 && bfi.IsPerformingAction() && bfi.GetCurrentTeam() == team; i++) Engine.Frame(); }
	static string Text(RCLocalization.RCLocalizationInput key) { return RCLocalization.GetString(key); }

	// a tutorial sequence over the tiles, as the tutorial map sets it (TutorialGUI with its sprites)
	static void BuildTutorial(List<ScriptedSequences.ScriptedSequence> sequences)
	{
		// The atlas is filled with every sprite name the tutorial uses, each 100 by 100, before
		// TutorialGUI is added to the same object.
		Engine.Build("TutorialGUI", go =>
		{
			UIAtlas atlas = go.AddComponent<UIAtlas>();
			foreach (string name in new[] { "tutorBasic", "tutorLookingDown", "tutorCheer", "tutorAngry", "speechBubble", "pointingHand", "button" })
				atlas.spriteList.Add(new UIAtlas.Sprite { name = name, outer = new Rect(0, 0, 100, 100) });
			go.AddComponent<TutorialGUI>();
		});
		// Built after the scene, because the sequences refer to its tiles.
		Make<ScriptedSequences>("ScriptedSequences", s => s.Sequences = sequences);
	}

	// ---- the jobs ----

	[Fact]
	public void B1_MissionSetupSpawnsTheRaidAndEnemiesOnTilesFillsPortraitsAndSelectsAHero()
	{
		Battle();
		Assert.Equal(UnitInfo.UnitType.Berserker, U(1, 1).MyType);
		Assert.Equal(UnitInfo.UnitType.Juggernaut, U(1, 5).MyType);
		Assert.Equal(F, U(1, 3).GetTeam());
		Assert.True(U(6, 3).IsAIControlled() && U(6, 3).GetTeam() == E && U(6, 5).MyType == UnitInfo.UnitType.Archer);
		// Portrait2 belongs to the second hero, the Archer. Portrait4 does not exist, since the
		// raid has three heroes.
		Assert.Equal("UiPortraitCharArcher", Obj("Portrait2").transform.GetChild(0).GetChild(1).GetComponent<UISprite>().spriteName);
		Assert.Null(Obj("Portrait4"));
		// The scene's start-up selects the first hero, at (1,1).
		Assert.Same(T(1, 1), bfi.GetSelectedTile());
	}

	[Fact]
	public void B2_ResumePutsHeroesBackOnTheirSavedTilesAndTheSavedTurnOwnerContinues()
	{
		Battle();
		int guard = U(1, 5).ID;
		// Links the Archer to the Juggernaut, so the save can be checked to keep that link as the
		// guard's ID.
		U(1, 3).AddPassiveAbility(new InterceptedAbility(U(1, 5)));
		// The Berserker is still selected from the start-up, so this tap moves it to (2,0).
		Tap(2, 0);
		Play(2);
		// Ending the turn saves the battle. Engine.Reset then clears the scene but keeps dataPath,
		// and Build without spawns brings the saved battle back.
		Tap("EndTurnButton");
		Engine.Reset(dataPath);
		bfi = BattleScene.Build();
		Assert.Contains("Ability_Passive_Intercepted;1;-1;" + guard, File.ReadAllText(Path.Combine(dataPath, "raidcraftunits.rcu")));
		Engine.Frames(2);
		Assert.Equal(UnitInfo.UnitType.Berserker, U(2, 0).MyType);
		Assert.Equal(UnitInfo.UnitType.Archer, U(1, 3).MyType);
		// The turn was ended before the save, so the enemy owns the turn after the reload.
		Assert.Equal(E, bfi.GetCurrentTeam());
		BaseUnit berserker = U(2, 0);
		Assert.True(T(3, 1).MoveUnitToTile(berserker, true));	// a load's override puts a unit even on a rock
		Assert.Same(berserker, U(3, 1));
		Assert.Same(T(3, 1), berserker.GetTile());
		Assert.False(T(2, 0).HasUnit());
		// A turn-reset Attribute that is written with Serialize and read back must still reset on
		// the player's turn: built with 4, 1, 1, it reads 1 after OnMyPlayerTurn.
		Attribute held = Attribute.Deserialize(new Attribute(RCLocalization.RCLocalizationInput.Attribute_ActionPoints, 4, 1, 1, Attribute.ResetCondition.Turn).Serialize(";"), ";");
		held.OnMyPlayerTurn();
		Assert.Equal(1, held.GetValue());
	}

	[Fact]
	public void B3_TapAHeroHighlightsItsReachableTilesAndShowsItsAbilityButton()
	{
		Battle();
		// (2,4) lies within the Archer's move range and is highlighted; (7,0) is out of range.
		Tap(1, 3);
		Assert.Same(T(1, 3), bfi.GetSelectedTile());
		Assert.Contains("highlight", T(2, 4).renderer.sharedMaterial.name);
		Assert.DoesNotContain("highlight", T(7, 0).renderer.sharedMaterial.name);
		// The Archer has one ability, so AbilityButton1 exists and AbilityButton2 does not.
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
		// The move costs the x difference plus the y difference, 2 + 1 = 3, so 4 - 3 = 1 action
		// point is left.
		Assert.Equal(4 - 3, archer.ActionPoints.GetValue());
		// The move is written into the unit's info as well as its transform.
		Assert.Equal(3, archer.unitInfo.xCoord);
		Assert.False(T(1, 3).HasUnit());
	}

	[Fact]
	public void B5_TapAnEnemyOutOfReachMovesNextToItAndAttacksAFallenUnitLeaves()
	{
		// The foe at (3,0) is two columns from the Berserker, so the hero first walks next to it,
		// onto (2,1), and then attacks.
		Duel(UnitInfo.UnitType.Berserker, Foe(3, 0), Foe(6, 5));
		BaseUnit foe = U(3, 0);
		// With 1 health, any hit is fatal, whatever the roll.
		foe.Health.SetValue(1);
		Tap(3, 0);
		Play();
		Assert.Equal(UnitInfo.UnitType.Berserker, U(2, 1).MyType);
		Assert.True(foe.unitInfo.fallen);
		Assert.False(T(3, 0).HasUnit());
		// Unity's overloaded equality makes the destroyed unit compare equal to null, although the
		// reference is still held.
		Assert.True(foe == null);
	}

	[Fact]
	public void B6_WhirlwindFromItsButtonHitsAllAdjacentEnemiesAndGoesOnCooldown()
	{
		// The foes at (2,1) and (2,2) both touch the Berserker at (1,1). The one at (6,5) is out
		// of reach and must keep its full 5 health.
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), Foe(2, 2), Foe(6, 5));
		BaseUnit a = U(2, 1), b = U(2, 2), c = U(6, 5);
		Tap("AbilityButton1");
		Tap(2, 1);
		// The test expects one aimed tile to hit both neighbours, start the cooldown, tint the
		// button away from white and end the hero's turn.
		Assert.True(U(1, 1).ActiveAbilities[0].OnCooldown);
		Assert.NotEqual(Color.white, Obj("AbilityButton1").GetComponent<UISprite>().color);
		Assert.True(a.Health.GetValue() < 5 && b.Health.GetValue() < 5);
		Assert.Equal(5, c.Health.GetValue());
		Assert.True(U(1, 1).HasEndedTurn());
		Play();
		Assert.False(bfi.waitingForIconAnimation);
		// Each survivor's health bar shows its health over the maximum of 5, to 3 decimals. A unit
		// killed by the blow tests false and is skipped.
		foreach (BaseUnit u in new[] { a, b })
			if (u) Assert.Equal(u.Health.GetValue() / 5f, HealthBars.GetHealthBar(u).GetComponent<UISlider>().sliderValue, 3);
	}

	[Fact]
	public void B7_EndTurnPassesTheTurnShowsTheBannerSavesAndResetsActionPoints()
	{
		Battle();
		Tap(1, 3);
		// The Archer steps from (1,3) to (2,3); once spaces are removed, the save holds its
		// coordinates as |2|3|.
		Tap(2, 3);
		Play(2);
		Tap("EndTurnButton");
		Assert.Equal(E, bfi.GetCurrentTeam());
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.EnemyTurn), Banner());
		// GetComponentInChildren skips inactive objects, so the end-turn button has no active
		// label during the enemy's turn.
		Assert.Null(Obj("EndTurnButton").GetComponentInChildren<UILabel>());
		Assert.Contains("|2|3|", File.ReadAllText(Path.Combine(dataPath, "raidcraftunits.rcu")).Replace(" ", ""));
		// Up to 900 frames let the AI play out its turn.
		for (int i = 0; i < 900 && bfi.GetCurrentTeam() != F; i++) Engine.Frame();
		Tap(1, 0);	// in the pause that starts the turn: not taken
		Play(2);
		Assert.Equal(F, bfi.GetCurrentTeam());
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.YourTurn), Banner());
		// Action points are back at 4 for the Archer that moved and for the Berserker that did
		// not.
		Assert.Equal(4, U(2, 3).ActionPoints.GetValue());
		Assert.Equal(4, U(1, 1).ActionPoints.GetValue());
	}

	[Fact]
	public void B8_TheAIMovesAndAttacksThenPassesTheTurnBack()
	{
		// Ending the turn at once leaves the foe on (2,1) free to attack the Berserker; 20 seconds
		// cover the whole AI turn.
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), Foe(6, 5));
		Tap("EndTurnButton");
		Play(20);
		Assert.True(U(1, 1).Health.GetValue() < 8);
		// The portrait's second child is its health slider, which must drop below full along with
		// the hero's health.
		Assert.True(Obj("Portrait1").transform.GetChild(1).GetComponent<UISlider>().sliderValue < 1f);
		// The foe on (6,5) leaves its tile, so the AI moves as well as attacks.
		Assert.False(T(6, 5).HasUnit());
		Assert.Equal(F, bfi.GetCurrentTeam());
		// The counter starts at 1, so the player's turn, the enemy's turn and the player's turn
		// again make 3.
		Assert.Equal(3, bfi.currentTurn);
	}

	[Fact]
	public void B9_KillingTheLastEnemyWinsShowsVictoryAndATapLoadsTheRewardScene()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1));
		UnitInfo.Teams laughed = UnitInfo.Teams.None;
		// TeamWinEvent is static, so the handler is removed in finally; otherwise it would outlive
		// this test.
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
		// A tap on the finished screen loads the VictoryScreen scene.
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
		// The drag starts on the screen point of tile (4,2) and goes 200 pixels right; the camera
		// must end more than 1 unit further left.
		Engine.Drag(from, from + new Vector2(200, 0));
		Assert.True(cam.position.x < before.x - 1f);
		ZoomGUI gui = Make<ZoomGUI>("ZoomGUI");
		// Holding plus for 0.3 seconds must zoom in to somewhere between 0.5 and 0.9.
		Engine.SetKey(KeyCode.Plus, true);
		Play(0.3f);
		Engine.SetKey(KeyCode.Plus, false);
		float zoom = CameraController.instance.zoom;
		Assert.True(zoom < 0.9f && zoom >= 0.5f);
		// CameraController sets orthographicSize to its base size times the zoom, and this scene's
		// base size is 7: a zoom of 0.8, for example, gives 5.6.
		Assert.Equal(7f * zoom, Camera.main.orthographicSize, 3);
		// ZoomGUI's x scale must equal the zoom.
		Assert.Equal(zoom, gui.transform.localScale.x, 3);
	}

	[Fact]
	public void B11_TutorialPromptsAMoveAndAnAttackAndRefusesOthers()
	{
		Random.seed = 7;
		// The scene is built as a tutorial (true), with a Berserker at (1,1) and a single foe at
		// (3,1).
		bfi = BattleScene.Build(new List<BattleScene.Spawn> { new BattleScene.Spawn(1, 1, F, UnitInfo.UnitType.Berserker, 1, false), Foe(3, 1) }, true, NoRocks);
		// First a YourTurn dialogue, then a prompted move from (1,1) to (2,1), then a prompted
		// attack from (2,1) on (3,1).
		var seq = new List<ScriptedSequences.ScriptedSequence>
		{
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.Dialogue, Input = "YourTurn" },
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.GoToTile, PromptUser = true, UserTile = T(1, 1), TargetTile = T(2, 1) },
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.NormalAttackUnit, PromptUser = true, UserTile = T(2, 1), TargetTile = T(3, 1) },
		};
		BuildTutorial(seq);
		Play(0.5f);
		Assert.Equal(F, U(1, 1).GetTeam());
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.YourTurn), Obj("UI Label").GetComponent<UILabel>().text);
		// The end-turn button's collider is off during the tutorial, so it cannot be tapped, and
		// an Arrow Parent object exists for the prompt.
		Assert.False(Obj("EndTurnButton").collider.enabled);
		Assert.NotNull(Obj("Arrow Parent"));
		// (1,2) is not the prompted tile, so the hero must stay on (1,1).
		Tap(1, 1);
		Tap(1, 2);
		Play(1);
		Assert.True(T(1, 1).HasUnit());
		// The prompted tile is taken: the hero moves to (2,1).
		Tap(2, 1);
		Play(2);
		Assert.True(T(2, 1).HasUnit());
		Tap(3, 1);
		Play();
		// The prompted attack takes the foe from 5 to 1 health, a hit of 4.
		Assert.Equal(5 - 4, U(3, 1).Health.GetValue());
	}

	[Fact]
	public void TutorialForcedMovesWaitsAndPassesTheTurn()
	{
		// Without PromptUser, the GoToTile step moves the hero by itself. Wait with Input 2 holds
		// two seconds, and then NextTurn hands the turn to the enemy.
		bfi = BattleScene.Build(new List<BattleScene.Spawn> { new BattleScene.Spawn(1, 1, F, UnitInfo.UnitType.Berserker, 1, false), Foe(4, 1) }, true, NoRocks);
		BuildTutorial(new List<ScriptedSequences.ScriptedSequence>
		{
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.GoToTile, UserTile = T(1, 1), TargetTile = T(2, 1) },
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.Wait, Input = "2" },
			new ScriptedSequences.ScriptedSequence { Event = ScriptedSequences.ScriptedEvent.NextTurn },
		});
		// After one second the move is done and the turn is still the player's; the next two
		// seconds cover the wait and the turn change.
		Play(1);
		Assert.Equal(UnitInfo.UnitType.Berserker, U(2, 1).MyType);
		Assert.Equal(F, bfi.GetCurrentTeam());
		Play(2);
		Assert.Equal(E, bfi.GetCurrentTeam());
	}

	[Fact]
	public void B12_HoldingAPortraitSelectsItsHeroAndSlidesInItsInfoATapHidesIt()
	{
		Battle();
		// Each unit of the default battle has a health bar, six in all.
		Assert.Equal(6, Object.FindObjectsOfType<HealthBar>().Length);
		// Holding Portrait2 for half a second selects the Archer at (1,3) and shows the info
		// screen with its portrait; releasing hides the screen.
		Engine.Press(Obj("Portrait2"));
		Engine.Stay(0.5f);
		Assert.Same(T(1, 3), bfi.GetSelectedTile());
		CharacterInfoScreen info = CharacterInfoScreen.instance();
		Assert.True(info.gameObject.activeSelf && info.isShowing);
		Assert.Equal("UiPortraitCharArcher", info.transform.GetChild(1).GetChild(0).GetComponent<UISprite>().spriteName);
		Engine.Release();
		Assert.False(info.isShowing);
	}

	// ---- the rules ----

	[Fact]
	public void SpecialAbilities_ChargeLeapsInDisorientationReturnsHomeInspireHeals()
	{
		// Juggernaut, ShieldMaiden and WarBringer stand on (1,1), (1,3) and (1,5). The two near
		// foes get 20 health so that no ability kills them.
		Battle(new List<BattleScene.Spawn> { S(1, 1, F, Std), S(1, 3, F, Std), S(1, 5, F, Std), Foe(4, 1), Foe(4, 3), Foe(6, 5) }, NoRocks,
			UnitInfo.UnitType.Juggernaut, UnitInfo.UnitType.ShieldMaiden, UnitInfo.UnitType.WarBringer);
		BaseUnit jug = U(1, 1), maiden = U(1, 3), foe1 = U(4, 1), foe2 = U(4, 3);
		foe1.Health.SetValue(20);
		foe2.Health.SetValue(20);
		Tap("AbilityButton1");
		Tap(4, 1);
		// Charge on (4,1) lands the Juggernaut on (3,1), the tile before the foe, and hurts it.
		Assert.Same(jug, U(3, 1));
		Assert.True(foe1.Health.GetValue() < 20);
		Settle();
		// Once the action settles, the selection passes to the next hero, the ShieldMaiden.
		Assert.Same(T(1, 3), bfi.GetSelectedTile());
		Tap("AbilityButton1");
		Tap(4, 3);
		Settle();
		// Her ability leaves her on her own tile and position, disorients the foe and takes at
		// most 1 health from it.
		Assert.Same(maiden, U(1, 3));
		Assert.Equal(T(1, 3).transform.position, maiden.transform.position);
		Assert.Contains(foe2.PassiveAbilities, p => p is DisorientatedAbility);
		Assert.InRange(foe2.Health.GetValue(), 19, 20);
		maiden.Health.SetValue(3);
		Assert.Same(T(1, 5), bfi.GetSelectedTile());
		Tap("AbilityButton1");
		Tap(1, 3);
		// The WarBringer's ability on the ShieldMaiden at 3 health brings her to 5 or 6.
		Assert.InRange(maiden.Health.GetValue(), 5, 6);
		BaseUnit leader = U(1, 5);
		while (leader.unitInfo.Level < 9) leader.unitInfo.Level++;
		maiden.Health.SetValue(1);
		BaseTile from = T(1, 5), to = T(1, 3);
		new Encourage(from, leader).UseAbility(ref from, ref to);
		Assert.InRange(maiden.Health.GetValue(), 6, 8);
		maiden.Health.SetValue(8);
		new Encourage(from, leader).UseAbility(ref from, ref to);
		Assert.Equal(9, maiden.Health.GetValue());
	}

	[Fact]
	public void BurningArrowSetsTheTilesAroundOnFireWhichHurtTheEnemyOnItsTurn()
	{
		Duel(UnitInfo.UnitType.Archer, Foe(3, 1), Foe(6, 5));
		BaseUnit foe = U(3, 1);
		foe.Health.SetValue(20);
		Tap("AbilityButton1");
		Tap(3, 1);
		int afterArrow = foe.Health.GetValue();
		Assert.True(afterArrow < 20);
		Settle();
		// A fire effect appears on (3,2), a tile next to the target.
		Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("archerEffects_grp") && t.position == T(3, 2).transform.position);
		// The settled arrow ends the player's turn, and at the start of the enemy's turn the fire
		// burns the foe for 1 more.
		Assert.Equal(E, bfi.GetCurrentTeam());
		Assert.Equal(afterArrow - 1, foe.Health.GetValue());
	}

	[Fact]
	public void AStarGoesAroundRocksCountsDiagonalsDoubleAndFindsNoWayIntoWalledTiles()
	{
		// Three rocks wall in (0,0), and (3,1) to (3,4) form a wall between (2,2) and (4,2). The
		// cheapest way goes up to (2,0), across (3,0) and down column 4: six straight steps
		// costing 1 each.
		int[][] rocks = { new[] { 1, 0 }, new[] { 0, 1 }, new[] { 1, 1 }, new[] { 3, 1 }, new[] { 3, 2 }, new[] { 3, 3 }, new[] { 3, 4 }, new[] { 2, 5 } };
		Battle(new List<BattleScene.Spawn> { S(2, 2, F, Std), Foe(5, 5), Foe(6, 0) }, rocks, UnitInfo.UnitType.Berserker);
		BaseUnit hero = U(2, 2);
		List<BaseTile> path = AStarNavigation.AStarPath(T(2, 2), T(4, 2), bfi, hero);
		Assert.Same(T(2, 2), path[0]);
		Assert.Same(T(4, 2), path[path.Count - 1]);
		Assert.DoesNotContain(path, t => !t.isAccessible);
		Assert.Equal(6, hero.GetMoveToPathCost(path));
		// (2,4) to (3,5) is one diagonal step costing 2, the same as the tile distance 1 + 1.
		Assert.Equal(new[] { T(2, 4), T(3, 5) }, AStarNavigation.AStarPath(T(2, 4), T(3, 5), bfi, hero));
		Assert.Equal(2, T(2, 4).GetCostBetweenTwoTouchingTiles(T(3, 5)));
		Assert.Equal(2, bfi.GetTileDistance(T(2, 4).GetPosition(), T(3, 5).GetPosition()));
		// Tile distance adds the x and y differences: from (2,2) to (5,1) that is 3 + 1 = 4.
		Assert.Equal(4, bfi.GetTileDistance(T(2, 2).GetPosition(), T(5, 1).GetPosition()));
		Assert.Equal(4, hero.GetMoveToPathCost(AStarNavigation.AStarPath(T(2, 2), T(0, 4), bfi, hero)));
		// There is no path to (0,0), which is walled in, to the rock on (3,2), or to a null tile.
		Assert.Null(AStarNavigation.AStarPath(T(2, 2), T(0, 0), bfi, hero));
		Assert.Null(AStarNavigation.AStarPath(T(2, 2), T(3, 2), bfi, hero));
		Assert.Null(AStarNavigation.AStarPath(T(2, 2), null, bfi, hero));
		// (5,5) holds a foe, so only with the final true does the path reach it.
		Assert.Null(AStarNavigation.AStarPath(T(2, 2), T(5, 5), bfi, hero));
		Assert.Same(T(5, 5), AStarNavigation.AStarPath(T(2, 2), T(5, 5), bfi, hero, true).Last());
		Assert.False(hero.CanMoveTo(T(6, 5)) && hero.GetAcessibleTiles().Contains(T(6, 4)));
	}

	[Fact]
	public void DamageIsHalvedByArmorNotOnCriticalHitsShieldsBlockSomeAndFireIgnoresBoth()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), Foe(6, 5));
		BaseUnit hero = U(1, 1), foe = U(2, 1);
		ActiveAbility attack = hero.NormalAttack;
		foe.Health.SetValue(1000);
		foe.Armor.SetValue(10);
		// Armor 10 halves a hit of 4 to 2. With the true flag, a critical hit by the test's name,
		// armor is ignored and the full 4 lands.
		Assert.Equal(2, foe.OnDamageTaken(4, T(1, 1), attack));
		Assert.Equal(4, foe.OnDamageTaken(4, T(1, 1), attack, true));
		Assert.Equal(6, attack.GetDamage(T(1, 1), T(2, 1), true));
		Assert.Equal(6, hero.ActiveAbilities[0].GetDamage(T(1, 1), T(2, 1), true));
		// With the critical flag the normal attack and the first active ability both deal 6;
		// without it the roll is 3 or 4.
		Assert.InRange(attack.GetDamage(T(1, 1), T(2, 1)), 3, 4);
		foe.Armor.SetValue(0);
		foe.Shield.SetValue(1);
		// With shield 1, 200 hits of 3 are tried, and between 1 and 40 of them must be blocked to
		// 0.
		int blocked = Enumerable.Range(0, 200).Count(i => foe.OnDamageTaken(3, T(1, 1), attack) == 0);
		Assert.InRange(blocked, 1, 40);
		foe.Armor.SetValue(10);
		BurningTile fire = new BurningTile(hero.unitInfo);
		// Burning-tile damage of 2 gets through both armor 10 and the shield on all 50 tries.
		Assert.True(Enumerable.Range(0, 50).All(i => foe.OnDamageTaken(2, T(1, 1), fire) == 2));
		// Health left: 1000, minus 2 + 4 = 6 from the first two hits, minus 3 for each of the 200
		// shield tries, plus 3 back for each blocked one, minus 50 × 2 = 100 from the fire.
		Assert.Equal(1000 - 6 - 200 * 3 + blocked * 3 - 100, foe.Health.GetValue());
	}

	[Fact]
	public void ClassProcsJuggernautDecimatesArmorArcherPiercesIt()
	{
		Battle(new List<BattleScene.Spawn> { S(1, 1, F, Std), S(1, 3, F, Std), Foe(2, 1), Foe(3, 3), Foe(6, 5) }, NoRocks,
			UnitInfo.UnitType.Juggernaut, UnitInfo.UnitType.Archer);
		BaseUnit foe1 = U(2, 1), foe2 = U(3, 3);
		foe1.Health.SetValue(50);
		foe1.Armor.SetValue(3);
		foe2.Health.SetValue(50);
		// Forces chance rolls to succeed: the Juggernaut's attack on (2,1) decimates the armor to
		// 0, and the Archer's on (3,3) pierces armor.
		QA.QA_ROLL_TRUE = true;
		try
		{
			Tap(2, 1);
			Assert.Equal(0, foe1.Armor.GetValue());
			Settle();
			Tap(3, 3);
			Assert.Contains(foe2.PassiveAbilities, p => p is ArmorPiercedAbility);
		}
		finally { QA.QA_ROLL_TRUE = false; }
		UnitInfo archer = U(1, 3).unitInfo, jug = U(1, 1).unitInfo;
		while (archer.Level < 5) archer.Level++;
		while (jug.Level < 5) jug.Level++;
		// At level 5, ArmorPiercingArrow's maximum is 3 times the normal attack's; the other three
		// abilities reach 2 times.
		Assert.Equal(3 * archer.normalAttack.GetMaxDamage(), new ArmorPiercingArrow(archer).GetMaxDamage());
		Assert.Equal(2 * archer.normalAttack.GetMaxDamage(), new BurningArrow(T(1, 3), U(1, 3)).GetMaxDamage());
		Assert.Equal(2 * jug.normalAttack.GetMaxDamage(), new DecimateArmor(jug).GetMaxDamage());
		Assert.Equal(2 * jug.normalAttack.GetMaxDamage(), new Charge(T(1, 1), U(1, 1)).GetMaxDamage());
	}

	[Fact]
	public void KnockbackPushesTheTargetAwayAndFromLevel7HurtsIt()
	{
		Duel(UnitInfo.UnitType.ShieldMaiden, Foe(1, 2), Foe(2, 1), Foe(1, 0), Foe(6, 5));
		BaseUnit maiden = U(1, 1), up = U(1, 2), right = U(2, 1), edge = U(1, 0);
		BaseTile from = T(1, 1), to = T(1, 2);
		// The foe at (1,2) is pushed one tile further from the ShieldMaiden, to (1,3). Below level
		// 7, Knockback deals no damage.
		new Knockback(from, maiden).UseAbility(ref from, ref to);
		Assert.Same(up, U(1, 3));
		Assert.Equal(0, new Knockback(maiden.unitInfo).GetMaxDamage());
		while (maiden.unitInfo.Level < 7) maiden.unitInfo.Level++;
		int hp = maiden.Health.GetValue();
		right.Health.SetValue(50);
		to = T(2, 1);
		// At level 7, the foe at (2,1) goes to (3,1) and loses health, while the ShieldMaiden's
		// own health stays the same.
		new Knockback(from, maiden).UseAbility(ref from, ref to);
		Assert.Same(right, U(3, 1));
		Assert.Equal(hp, maiden.Health.GetValue());
		Assert.True(right.Health.GetValue() < 50);
		to = T(1, 0);
		// The tile behind (1,0) would be y = -1, off the board, so that foe stays where it is.
		new Knockback(from, maiden).UseAbility(ref from, ref to);
		Assert.Same(edge, U(1, 0));
	}

	[Fact]
	public void WarSongBuffsAreTakenBackAtTheBattlesEnd()
	{
		// Each of the five preparation buffs is tried on two new units, one at 1 health and one at
		// full. At battle end both attacks fall back to the unbuffed maximum, full health stays as
		// it was, and the buff leaves the list.
		foreach (System.Func<UnitInfo, PassiveAbility> buff in new System.Func<UnitInfo, PassiveAbility>[] { u => new PrepBuff1Ability(u),
			u => new PrepBuff2Ability(u), u => new PrepBuff3Ability(u), u => new PrepBuff4Ability(u), u => new PrepBuff5Ability(u) })
		{
			UnitInfo hurt = new UnitInfo(IDManager.GetUnitID(), Std), whole = new UnitInfo(IDManager.GetUnitID(), Std);
			int max = hurt.normalAttack.GetMaxDamage(), hp = whole.Health.GetValue();
			hurt.passiveAbilities.Add(buff(hurt));
			whole.passiveAbilities.Add(buff(whole));
			hurt.Health.SetValue(1);
			hurt.passiveAbilities[0].OnBattleEnd(hurt);
			whole.passiveAbilities[0].OnBattleEnd(whole);
			Assert.Equal(max, hurt.normalAttack.GetMaxDamage());
			Assert.Equal(max, whole.normalAttack.GetMaxDamage());
			Assert.Equal(hp, whole.Health.GetValue());
			Assert.Empty(hurt.passiveAbilities);
		}
	}

	[Fact]
	public void TheTurnEndsByItselfWhenNoHeroHasMovesLeft()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(3, 1), Foe(6, 5));
		// The diagonal step to (2,2) costs 2 of the 4 points, so the turn goes on; the attack on
		// (3,1) uses up what is left, and the turn passes by itself.
		Tap(2, 2);
		Settle();
		Assert.Equal(F, bfi.GetCurrentTeam());
		Tap(3, 1);
		Settle();
		Assert.Equal(E, bfi.GetCurrentTeam());
	}

	[Fact]
	public void AllHeroesFallenIsADefeatAFallenFoeDoesNotLaugh()
	{
		// A WarBringer foe at (1,2), at 1 health and with no shield, falls to the Berserker. When
		// the enemy's turn then kills the Berserker at 1 health, the fallen WarBringer must not
		// laugh.
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), S(1, 2, E, UnitInfo.UnitType.WarBringer));
		// 30000 samples at 1000 per second make a 30-second clip, long enough that it would still
		// be playing after 6 seconds.
		Audio laugh = new Audio(AudioName.Warbringer_Laugh) { audioClip = AudioClip.Create("laugh", 30000, 1, 1000, false) };
		Make<AudioClips>("AudioClips", c => c.audios = new[] { laugh });
		U(1, 1).Health.SetValue(1);
		U(1, 1).Armor.SetValue(0);
		U(1, 2).Health.SetValue(1);
		U(1, 2).Shield.SetValue(0);
		Tap(1, 2);
		Settle();
		Tap("EndTurnButton");
		Play(6);
		Assert.False(laugh.source != null && laugh.source.isPlaying);
		Assert.False(StaticInfo.hasWon);
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.UI_EndScreenDefeat), Obj("BattleFinishedScreen").GetComponentInChildren<UILabel>().text);
		Assert.Null(Obj("EndTurnButton").GetComponentInChildren<UILabel>());
	}

	[Fact]
	public void SurrenderAsksFirstNoGoesBackYesIsADefeat()
	{
		Battle();
		Tap("SurrenderButton");
		// No closes the popup and does not end the battle.
		Tap("NoButton");
		Assert.Null(Obj("SurrenderPopup"));
		Assert.Null(Obj("BattleFinishedScreen"));
		Tap("SurrenderButton");
		Tap("YesButton");
		Play(1);
		Assert.Equal(Text(RCLocalization.RCLocalizationInput.UI_EndScreenDefeat), Obj("BattleFinishedScreen").GetComponentInChildren<UILabel>().text);
	}

	[Fact]
	public void PinchZoomStaysWithinTheLimitsAndTheIntroZoomsToTheSelectedHero()
	{
		Battle();
		Make<BattleFieldZoomStart>("BattleFieldZoomStart");
		// Within 3 seconds, BattleFieldZoomStart zooms the camera to 0.65.
		Play(3);
		Assert.Equal(0.65f, CameraController.instance.zoom, 2);
		Vector2 c = new Vector2(512, 384);
		// Each pinch is relative to the zoom at its start. Spreading the fingers from 40 to 600
		// pixels apart stops at this scene's closest zoom, 0.5; closing them again stops at the
		// farthest, 1.2.
		Engine.Pinch(c - new Vector2(20, 0), c + new Vector2(20, 0), c - new Vector2(300, 0), c + new Vector2(300, 0));
		Assert.Equal(0.5f, CameraController.instance.zoom, 3);
		Engine.Pinch(c - new Vector2(300, 0), c + new Vector2(300, 0), c - new Vector2(20, 0), c + new Vector2(20, 0));
		Assert.Equal(1.2f, CameraController.instance.zoom, 3);
	}

	[Fact]
	public void WarBringersFearMakesTheFoeFleeAwayFromHim()
	{
		Duel(UnitInfo.UnitType.WarBringer, Foe(2, 1), Foe(6, 5));
		BaseUnit foe = U(2, 1);
		foe.Health.SetValue(50);
		QA.QA_ROLL_TRUE = true;
		// With rolls forced, the WarBringer's attack frightens the foe, which flees to more than 3
		// tiles from (1,1).
		try { Tap(2, 1); }
		finally { QA.QA_ROLL_TRUE = false; }
		Settle();
		Assert.True(foe.GetTile().GetDistance(T(1, 1)) > 3);
	}

	[Fact]
	public void AnimationEventsDamageTheirUnitFlashesRestoreAndAGoneUnitLeavesTheSpeedChange()
	{
		Duel(UnitInfo.UnitType.Berserker, Foe(2, 1), Foe(6, 5));
		BaseUnit foe = U(2, 1);
		foe.Armor.SetValue(0);
		foe.Shield.SetValue(0);
		Animation anim = null;
		// A handler with Idle and Attack clips and one event 0.2 seconds into Attack.
		AnimationHandler handler = Make<AnimationHandler>("UnitAnimation", h =>
		{
			anim = h.gameObject.AddComponent<Animation>();
			anim.clips = new[] { new AnimationClip { name = "Idle" }, new AnimationClip { name = "Attack" } };
			h.animationEvents = new[] { new AnimationHandler.AnimationEvent { animation = AnimationHandler.Animations.Attack, time = 0.2f } };
		});
		Engine.Frame();
		// The event deals 2 to the foe, which has no armor or shield: after half a second its
		// health is 5 - 2 = 3.
		handler.SetWaitEvent(foe, AnimationHandler.Animations.Attack, 2, T(1, 1), U(1, 1).NormalAttack);
		handler.Play(AnimationHandler.Animations.Attack);
		Play(0.5f);
		Assert.Equal(5 - 2, foe.Health.GetValue());
		SkinnedMeshRenderer skin = new GameObject("Skin").AddComponent<SkinnedMeshRenderer>();
		skin.transform.parent = foe.transform;
		Material own = skin.material;
		// Two flashes in a row, the second one green, must leave the skin with its own material
		// after half a second.
		foe.OnTakeDamageEffect();
		foe.OnTakeDamageEffect(Color.green);
		Play(0.5f);
		Assert.Same(own, skin.material);
		// Once the handler is destroyed, a change of time speed must not reach its Animation, so
		// Attack's speed stays 1. TimeWrapper.speed is static, so it is reset in finally.
		Object.Destroy(handler.gameObject);
		Engine.Frame();
		float speed;
		try { TimeWrapper.speed = 2f; speed = anim["Attack"].speed; }
		finally { TimeWrapper.speed = 1f; }
		Assert.Equal(1f, speed);
	}
}
