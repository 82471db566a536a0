using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// W1-W9: world map, preparation screen, reward screen. Each test builds the few objects its scene would hold.
public class WorldMapTests : TestWorld
{
	/// <summary>
	/// Gives each tappable object its own grid cell, so no two colliders overlap and a tap never
	/// lands on the wrong one.
	/// </summary>
	int spot;

	// ---- saves ----

	// raidcraftplayer.rcp as PlayerProgress.SaveData writes it; won: battles won today
	void Progress(int level, string scene = "Mission1", int units = 3, int premium = 0, int mapProgress = 0, params int[] won)
	{
		// Each entry is mission$count$timestamp|. Stamping it with now makes it count as won
		// today.
		string battles = string.Concat(won.Select(b => b + "$1$" + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + "|"));
		// Field order is fixed: 3 map progress, 5 gold (200), 6 premium, 8 last scene, 9 units. W2
		// reads fields 4, 8 and 9 back.
		File.WriteAllText(Path.Combine(dataPath, "raidcraftplayer.rcp"), string.Join("@@@@", level, 0, 0, mapProgress, 0, 200, premium, 1,
			scene, units, 1, DateTime.Now.ToBinary(), battles));
	}

	static UnitInfo Hero(UnitInfo.UnitType type, UnitInfo.Teams team = UnitInfo.Teams.Friendly, bool resting = false, bool chosen = false, bool inBattle = false)
	{
		var u = new UnitInfo(IDManager.GetUnitID(), type) { myTeam = team, chosenForBattle = chosen, inBattle = inBattle };
		if (resting)
		{
			// A fallen hero whose rest begins now is still resting when the scene loads.
			u.healthStatus = UnitInfo.HealthStatus.Fallen;
			u.restStartTime = DateTime.Now;
			u.isResting = true;
		}
		// The hero is written to raidcraftunits.rcu, so the scene under test loads it from disk
		// like any saved hero.
		u.SaveData();
		return u;
	}

	// the saved heroes' fields, as UnitInfo writes them (3 team, 5 inBattle, 7 chosenForBattle, 17 isResting)
	string[][] Saved()
	{
		// Heroes are separated by @@@@ and fields by '|'. RemoveEmptyEntries drops the empty piece
		// after the last separator.
		return File.ReadAllText(Path.Combine(dataPath, "raidcraftunits.rcu")).Split(new[] { "@@@@" }, StringSplitOptions.RemoveEmptyEntries)
			.Select(s => s.Split('|')).ToArray();
	}

	// ---- objects ----

	static void Set(object o, string field, object value)
	{
		// Stands in for inspector wiring. A misspelt field name makes GetField return null and
		// throws.
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
	}

	static GameObject Child(GameObject parent, string name = "child")
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	static T Child<T>(GameObject parent) where T : Component
	{
		return Child(parent, typeof(T).Name).AddComponent<T>();
	}

	// a tappable object: a collider on the UI layer at a place of its own in front of the camera
	GameObject Hit(GameObject g)
	{
		g.layer = 5;
		g.AddComponent<BoxCollider>();
		// Nine cells per row, 1.5 apart, at z 10. Spot 0 sits at (-6, -4.5) and spot 10 at (-4.5,
		// -3).
		g.transform.position = new Vector3(-6f + spot % 9 * 1.5f, -4.5f + spot / 9 * 1.5f, 10f);
		spot++;
		return g;
	}

	GameObject Button(GameObject parent, string name)
	{
		GameObject b = Hit(Child(parent, name));
		Child(b, "icon");
		Child<UILabel>(b);
		b.AddComponent<RCButton>();
		return b;
	}

	// camera, input and the managers every scene here has
	static void Basics()
	{
		// The MainCamera tag is what Camera.main looks for.
		Engine.Build("Main Camera", g => { g.tag = "MainCamera"; g.AddComponent<Camera>().orthographic = true; });
		Engine.Build("Managers", g =>
		{
			g.AddComponent<TouchEventHandler>();
			g.AddComponent<PlayerProgress>();
			g.AddComponent<UnitManager>();
			g.AddComponent<SceneManager>();
			g.AddComponent<CoRoutiner>();
		});
	}

	static void Tap(GameObject g)
	{
		Engine.Tap(g);
		Engine.Frames(2); // RCButton reports a tap after its short press animation
	}

	// ---- world map scene ----

	GameObject popup;
	List<GameObject> missions = new List<GameObject>();

	void WorldMapScene(int count = 3)
	{
		Basics();
		popup = Engine.Build("LevelInfoScreen", g =>
		{
			Child(g, "frame");
			Child<UISprite>(g);
			GameObject d = Child(g, "description");
			Child<UILabel>(d); Child<UILabel>(d);
			GameObject r = Child(g, "rewards");
			Child<UILabel>(r); Child(r); Child(r); Child<UILabel>(r); Child<UILabel>(r);
			GameObject b = Child(g, "buttons");
			// Creation order makes PopupButton(0) the raid button and PopupButton(1) the return
			// button.
			Button(b, "raid"); Button(b, "return");
			g.AddComponent<LevelInfoScreen>();
		});
		Engine.Build("WorldMap", g => g.AddComponent<WorldMap>());
		for (int i = 0; i < count; i++)
		{
			// A per-iteration copy, so the lambda never sees i after the loop has moved on.
			int n = i;
			missions.Add(Engine.Build("Mission" + n, g =>
			{
				Hit(g);
				g.AddComponent<UISprite>();
				var bf = g.AddComponent<WorldMap_Battlefield>();
				bf.BattleFieldNumber = n;
				bf.MaxUnits = 2;
				// Mission 0 opens the tutorial scene. MissionLock expects the tutorial to load.
				bf.sceneName = n == 0 ? "Tutorial" : "Mission" + n;
			}));
		}
		// One frame lets the components start, so the dots are coloured before the test asserts on
		// them.
		Engine.Frame();
	}

	string PopupText(int group, int label) { return popup.transform.GetChild(group).GetChild(label).GetComponent<UILabel>().text; }
	GameObject PopupButton(int i) { return popup.transform.GetChild(4).GetChild(i).gameObject; }
	Color Dot(int i) { return missions[i].GetComponent<UISprite>().color; }

	[Fact]
	public void W1_TapOnOpenMissionShowsItsPopup()
	{
		Progress(1);
		WorldMapScene();
		Assert.False(popup.activeSelf);
		Tap(missions[1]);
		Assert.True(popup.activeSelf);
		Assert.Equal("Mission 1", PopupText(2, 0));
		Assert.Equal(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission1), PopupText(2, 1));
		Assert.Equal("180 - 190", PopupText(3, 3));
		Assert.Equal("180 - 190", PopupText(3, 4));
	}

	[Fact]
	public void PopupRewardsCountOnlyTheTappedMissionsWinsOfTheLastDay()
	{
		// mission 1 won three times, the last two days ago; the last raid was the tutorial
		File.WriteAllText(Path.Combine(dataPath, "raidcraftplayer.rcp"), string.Join("@@@@", 1, 0, 0, 1, 0, 200, 0, 1, "Tutorial", 3, 1,
			DateTime.Now.ToBinary(), "1$3$" + (DateTime.Now - TimeSpan.FromDays(2)).ToString("dd-MM-yyyy HH:mm:ss") + "|"));
		WorldMapScene();
		Tap(missions[1]);
		Assert.Equal("109 - 115", PopupText(3, 3));
	}

	[Fact]
	public void W2_LetsRaidSavesTheMissionAndLoadsPreparation_LetsNotCloses()
	{
		Progress(1, scene: "Tutorial");
		Hero(UnitInfo.UnitType.Berserker);
		WorldMapScene();
		Tap(missions[1]);
		// The return button only closes the popup; nothing is saved.
		Tap(PopupButton(1));
		Assert.False(popup.activeSelf);
		Tap(missions[1]);
		Tap(PopupButton(0));
		Assert.Equal("PreparationScreen", Application.loadedLevelName);
		string[] save = File.ReadAllText(Path.Combine(dataPath, "raidcraftplayer.rcp")).Split(new[] { "@@@@" }, StringSplitOptions.None);
		// The units field now holds 2, the battlefield's MaxUnits, instead of the 3 written by
		// Progress.
		Assert.Equal(new[] { "1", "Mission1", "2" }, new[] { save[4], save[8], save[9] });
		Assert.Equal(1, StaticInfo.mission);
	}

	[Fact]
	public void W3_NewGameGivesFreshProgressThreeStarterHeroesAndRefreshedDots()
	{
		// Wins on missions 1 and 2 at level 3 make dot 2 green before the new game, so the test
		// can show it changing.
		Progress(3, won: new[] { 1, 2 });
		Hero(UnitInfo.UnitType.Juggernaut, resting: true);
		WorldMapScene();
		GameObject confirm = Engine.Build("NewGameConfirm", g => Hit(Child(g, "yes")).AddComponent<DeleteAllDataButton>());
		Engine.Frame();
		Assert.Equal(Color.green, Dot(2));
		UnitManager.GetAllUnits()[0].restStartTime = DateTime.Now - TimeSpan.FromMinutes(1); // the old hero's rest ends after the new game
		Tap(confirm.transform.GetChild(0).gameObject);
		// Gives the new-game coroutines time to finish before the save is read.
		Engine.RunSeconds(2f);
		Assert.False(confirm.activeSelf);
		Assert.Equal(1, PlayerProgress.instance.Level);
		Assert.Equal(200, PlayerProgress.instance.Gold);
		Assert.Equal(new[] { "Berserker", "Berserker", "Archer" }, Saved().Select(f => f[1]));
		Assert.Equal(new[] { 2, 1, 1 }, UnitManager.GetAllFriendlyUnits().Select(u => u.Level));
		Assert.Equal(Color.white, Dot(1));
		Assert.NotEqual(Color.white, Dot(2));
	}

	[Fact]
	public void MissionLock_LockedMissionDoesNotOpenAndDotsFollowProgress()
	{
		// With the tutorial won and map progress 1, dots 0 and 1 are green, 2 is open (white), and
		// 3 stays locked.
		Progress(2, mapProgress: 1, won: new[] { 0 });
		WorldMapScene(4);
		Assert.Equal(new[] { Color.green, Color.green, Color.white }, new[] { Dot(0), Dot(1), Dot(2) });
		Assert.NotEqual(Color.white, Dot(3));
		Tap(missions[3]);
		Assert.False(popup.activeSelf);
		Tap(missions[0]);
		Assert.Equal("TUTORIAL", PopupText(2, 0));
		Tap(PopupButton(0));
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	// ---- preparation screen ----

	GameObject prep, strip, infoScreen;
	GameObject[] pages = new GameObject[5];

	GameObject Card(GameObject page)
	{
		GameObject c = Hit(Child(page, "card"));
		Child<UISprite>(c);
		Child<UILabel>(c);
		Child(c, "resting");
		GameObject info = Child(c, "info");
		// The info button needs the strip's SelectedHeroesDisplay, so PrepScene builds the strip
		// before the tab pages.
		Set(Hit(Child(info, "infoButton")).AddComponent<ShowCharcterInfoScreen>(), "heroDisplay", strip.GetComponent<SelectedHeroesDisplay>());
		c.AddComponent<HeroPro>();
		c.AddComponent<GetUnitInfoFromClickedHero>();
		return c;
	}

	void PrepScene(int cards = 2)
	{
		Basics();
		prep = Engine.Build("PrepScreen1", g => { });
		strip = Engine.Build("ChosenHeroes", g =>
		{
			for (int i = 0; i < 3; i++)
			{
				GameObject s = Hit(Child(g, "slot" + i));
				// Four sprites per slot. Strip() treats an enabled child 1 as a filled slot.
				for (int k = 0; k < 4; k++) Child<UISprite>(s);
				s.AddComponent<RCButton>();
				s.AddComponent<HeroSlotScript>();
			}
			var shd = g.AddComponent<SelectedHeroesDisplay>();
			Set(shd, "prepScreen1", prep);
			// Passing true includes inactive slots, so every slot gets its display wired.
			foreach (HeroSlotScript hs in g.GetComponentsInChildren<HeroSlotScript>(true)) Set(hs, "SHDisplay", shd);
			g.AddComponent<DisplayFreeSlotsForBattle>();
		});
		string[] tabs = { "archers", "berserkers", "juggernauts", "shieldMaidens", "warBringers" };
		Engine.Build("HeroTabs", g =>
		{
			var hm = g.AddComponent<HeroManagerPro>();
			var tm = g.AddComponent<TabManager>();
			for (int t = 0; t < 5; t++)
			{
				pages[t] = Child(g, tabs[t]);
				for (int i = 0; i < cards; i++) Card(pages[t]);
				// Only the first tab's page starts active.
				pages[t].SetActive(t == 0);
				Set(hm, tabs[t], pages[t]);
				Set(tm, tabs[t], pages[t]);
			}
		});
		infoScreen = Engine.Build("CharacterInfo", g =>
		{
			Hit(g);
			Child(g, "top");
			GameObject p = Child(g, "portrait"); Child<UISprite>(p); Child<UISprite>(p);
			GameObject n = Child(g, "names"); Child<UILabel>(n); Child<UILabel>(n); Child<UILabel>(n);
			for (int a = 0; a < 2; a++) { GameObject ab = Child(g, "ability"); Child<UISprite>(ab); Child<UILabel>(ab); Child<UILabel>(ab); }
			GameObject st = Child(g, "stats");
			for (int s = 0; s < 4; s++) { GameObject row = Child(st, "stat"); Child(row); Child<UILabel>(row); Child<UILabel>(row); }
			GameObject l = Child(g, "level"); Child<UILabel>(l); Child<UILabel>(l); Child<UISlider>(l);
			g.AddComponent<CharacterInfoScreen>();
			g.AddComponent<DisableCharInfoAndEnableColiders>();
		});
		Engine.Build("UnitUnlocks", g => g.AddComponent<UnitUnlocks>());
		// Two frames let the managers load the heroes and fill the cards and strip.
		Engine.Frames(2);
	}

	GameObject CardOf(int tab, int i) { return pages[tab].transform.GetChild(i).gameObject; }
	HeroSlotScript Slot(int i) { return strip.transform.GetChild(i).GetComponent<HeroSlotScript>(); }
	/// <summary>
	/// An empty slot reads as null.
	/// </summary>
	string[] Strip() { return Enumerable.Range(0, 3).Select(i => Slot(i).transform.GetChild(1).GetComponent<UISprite>().enabled ? Slot(i).uInfo.unitName : null).ToArray(); }

	[Fact]
	public void W4_CardsPerClassTabAndTabSwitching()
	{
		Progress(1);
		UnitInfo b1 = Hero(UnitInfo.UnitType.Berserker), b2 = Hero(UnitInfo.UnitType.Berserker);
		Hero(UnitInfo.UnitType.Archer);
		PrepScene(3);
		GameObject tabBar = Engine.Build("TabBar", g =>
		{
			for (int t = 0; t < 5; t++) { GameObject tab = Child(g, "tab"); Child<UILabel>(tab); Child<UISprite>(tab); Child<UISprite>(tab); }
			g.AddComponent<HighlightHeroTabsManager>();
		});
		GameObject berserkerTab = Engine.Build("BerserkerTab", g => { Hit(g); g.AddComponent<GoToBerserkerTab>(); g.AddComponent<HighlightTabBerserker>(); });
		Engine.Frame();
		Tap(berserkerTab);
		Assert.True(pages[1].activeSelf);
		Assert.False(pages[0].activeSelf);
		Assert.Equal(UnitInfo.UnitType.Berserker, HeroManagerPro.instance.selectedTab);
		Assert.Equal(6, tabBar.transform.GetChild(1).GetChild(0).GetComponent<UILabel>().depth);
		Assert.Equal(new[] { b1.unitName, b2.unitName }, new[] { 0, 1 }.Select(i => CardOf(1, i).transform.GetChild(1).GetComponent<UILabel>().text));
		// Only two berserkers exist, so the third card stays hidden; the archer page shows a
		// single card.
		Assert.False(CardOf(1, 2).activeSelf);
		Assert.True(CardOf(0, 0).activeSelf);
		Assert.False(CardOf(0, 1).activeSelf);
	}

	[Fact]
	public void W5_TapCardsChoosesHeroes_SlotRemovesOne_ClearAll()
	{
		Progress(1);
		UnitInfo a = Hero(UnitInfo.UnitType.Archer), b = Hero(UnitInfo.UnitType.Archer);
		PrepScene();
		GameObject clear = Engine.Build("Clear", g => { Hit(g); g.AddComponent<ClearSelectedSlots>(); });
		Engine.Frame();
		Tap(CardOf(0, 1));
		Tap(CardOf(0, 0));
		Assert.Equal(new[] { a.unitName, b.unitName, null }, Strip());
		// Field 7 (chosenForBattle) is saved as "1" as soon as a card is tapped.
		Assert.Equal(new[] { "1", "1" }, Saved().Select(f => f[7]));
		Tap(Slot(0).gameObject);
		Assert.Equal(new[] { b.unitName, null, null }, Strip());
		Tap(clear);
		Assert.Equal(new string[3], Strip());
		Assert.Equal(new[] { "0", "0" }, Saved().Select(f => f[7]));
	}

	[Fact]
	public void RaidLimit_RestingAndChosenRefused_FullRaidFlashesTheMissionsSlots()
	{
		// units: 2 caps the raid at two heroes.
		Progress(1, units: 2);
		UnitInfo chosen = Hero(UnitInfo.UnitType.Archer, chosen: true);
		Hero(UnitInfo.UnitType.Archer, resting: true);
		Hero(UnitInfo.UnitType.Berserker);
		Hero(UnitInfo.UnitType.Berserker);
		PrepScene();
		// A hero saved as chosen is already in the strip when the scene opens.
		Assert.Equal(new[] { chosen.unitName, null, null }, Strip());
		// Child 2 is the resting marker on the resting archer's card.
		Assert.True(CardOf(0, 1).transform.GetChild(2).gameObject.activeSelf);
		Tap(CardOf(0, 1));
		Tap(CardOf(0, 0));
		// Neither tap changes the save: the resting hero and the hero already chosen are both
		// refused.
		Assert.Equal(new[] { "1", "0", "0", "0" }, Saved().Select(f => f[7]));
		TabManager.SwitchToBerserkerTab();
		Engine.Frame();
		Tap(CardOf(1, 0));
		Tap(CardOf(1, 1));
		// The first berserker fills the second place. The second berserker is refused because the
		// limit of 2 is reached.
		Assert.Equal(new[] { "1", "0", "1", "0" }, Saved().Select(f => f[7]));
		UISprite[] frames = Enumerable.Range(0, 3).Select(i => Slot(i).transform.GetChild(0).GetComponent<UISprite>()).ToArray();
		// Only the mission's two slots flash red; the third slot is outside the limit.
		Assert.Equal(new[] { Color.red, Color.red, Color.white }, frames.Select(f => f.color));
		// The flash is over within 0.4 s.
		Engine.RunSeconds(0.4f);
		Assert.All(frames, f => Assert.Equal(Color.white, f.color));
	}

	[Fact]
	public void W6_InfoScreenFromCardAndClosing()
	{
		Progress(1);
		UnitInfo a = Hero(UnitInfo.UnitType.Archer);
		PrepScene();
		Assert.False(infoScreen.activeSelf);
		// Card child 3 is "info" and its child 0 is the info button.
		Tap(CardOf(0, 0).transform.GetChild(3).GetChild(0).gameObject);
		Assert.True(infoScreen.activeSelf);
		Assert.Equal(a.unitName, infoScreen.transform.GetChild(2).GetChild(0).GetComponent<UILabel>().text);
		// Colliders behind the info screen stay off while it is open, so taps cannot reach the
		// cards or slots.
		Assert.False(CardOf(0, 0).GetComponent<BoxCollider>().enabled);
		Assert.False(Slot(0).GetComponent<BoxCollider>().enabled);
		// The info screen has its own collider, and tapping it closes the screen.
		Tap(infoScreen);
		Assert.False(infoScreen.activeSelf);
		Assert.True(CardOf(0, 0).GetComponent<BoxCollider>().enabled);
		Assert.True(Slot(0).GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void W7_RaidButtonLoadsTheMissionsBattleAndLetsRaidKeepsPlaying()
	{
		Progress(1, scene: "Mission2");
		Hero(UnitInfo.UnitType.Archer, chosen: true);
		Engine.Build("AudioClips", g =>
		{
			var clips = g.AddComponent<AudioClips>();
			// Five-second clips are still playing when the test asserts. Array order makes index 1
			// Lets_Raid and index 2 Music_Map.
			clips.audios = new[] { AudioName.Effects_Button, AudioName.Lets_Raid, AudioName.Music_Map }
				.Select(n => new Audio(n) { audioClip = AudioClip.Create(n.ToString(), 44100 * 5, 1, 44100, false) }).ToArray();
		});
		PrepScene();
		GameObject raid = Engine.Build("RaidButton", g => { Hit(g); g.AddComponent<RCButton>(); g.AddComponent<RaidButton>(); });
		Engine.Frame();
		// Music must be playing first for the test to show that the raid tap stops it.
		AudioManager.Play(AudioName.Music_Map);
		Tap(raid);
		Assert.Equal("Mission2", Application.loadedLevelName);
		Audio[] audios = AudioClips.instance.audios;
		Assert.True(audios[1].source.isPlaying);
		Assert.False(audios[2].source.isPlaying);
	}

	[Fact]
	public void W8_HealRestingHeroForRuneTokens()
	{
		Progress(1, premium: 5);
		UnitInfo resting = Hero(UnitInfo.UnitType.Archer, resting: true);
		PrepScene();
		GameObject heal = null, healPopup = null;
		Engine.Build("Popups", g =>
		{
			healPopup = Child(g, "heal popup");
			healPopup.SetActive(false);
			heal = Hit(Child(healPopup, "heal"));
			heal.AddComponent<BuyRestingTimeReset>();
		});
		// Wires the card so that tapping it opens the heal popup.
		Set(CardOf(0, 0).AddComponent<GameObjectHandler>(), "activate", new List<GameObject> { healPopup });
		Engine.Frame();
		Tap(CardOf(0, 0));
		Assert.True(healPopup.activeSelf);
		Tap(heal);
		Assert.Equal(4, PlayerProgress.instance.Premium);
		Assert.False(CardOf(0, 0).transform.GetChild(2).gameObject.activeSelf);
		// Field 2 (health) returns to Default and field 17 (isResting) returns to 0.
		Assert.Equal(new[] { "Default", "0" }, Saved().Select(f => new[] { f[2], f[17] }).Single());
	}

	// ---- reward screen ----

	GameObject victory, unlocks;

	void VictoryScene()
	{
		Basics();
		unlocks = Engine.Build("Unlocks", g =>
		{
			var u = g.AddComponent<Unlocks>();
			for (int i = 0; i < 3; i++)
			{
				GameObject o = Child(g, "unlock");
				u.unlockObjects.Add(o);
				u.unlockSprites.Add(o.AddComponent<UISprite>());
				u.unlockLabels.Add(Child<UILabel>(o));
				GameObject t = Child(o, "type");
				u.typeObjects.Add(t);
				u.unlockTypes.Add(t.AddComponent<UISprite>());
			}
		});
		victory = Engine.Build("VictoryScreen", g =>
		{
			Hit(Child(g, "background"));
			Child<UILabel>(g);
			GameObject p = Child(g, "player");
			Child<UISlider>(p); Child<UILabel>(p); Child<UILabel>(p); Child<UILabel>(p);
			GameObject us = Child(g, "units");
			for (int i = 0; i < 3; i++)
			{
				GameObject u = Child(us, "unit");
				Child<UISprite>(u); Child<UISprite>(u); Child<UILabel>(u);
				GameObject sl = Child<UISlider>(u).gameObject;
				Child(sl); Child(sl); Child<UILabel>(sl);
				Child<ParticleSystem>(u);
			}
			GameObject ok = Hit(Child(g, "ok"));
			Child(ok); Child<UILabel>(ok);
			// OK stays hidden until every reward stage has run.
			ok.SetActive(false);
			GameObject un = Child(g, "unlocks");
			Child(un); Child<UILabel>(un);
			GameObject r = Child(g, "rewards");
			Child(r); Child(r); Child<UILabel>(r); Child<UILabel>(r); Child<UILabel>(r);
			g.AddComponent<VictoryScreen>();
		});
	}

	// the battle won mission 1 with two heroes against one enemy and hands the rewards over (BattlefieldInteractions)
	UnitInfo[] WonBattle(int xp, int gold, int mission = 1)
	{
		Progress(1, scene: "Mission1");
		Hero(UnitInfo.UnitType.Berserker, inBattle: true);
		Hero(UnitInfo.UnitType.Archer, inBattle: true);
		Hero(UnitInfo.UnitType.Archer, UnitInfo.Teams.Enemy, inBattle: true);
		Basics();
		// The managers need a frame to load the saved heroes before SetUnitsInBattle reads them.
		Engine.Frame();
		StaticInfo.SetUnitsInBattle();
		StaticInfo.mission = mission;
		StaticInfo.xpToGive = xp;
		StaticInfo.goldToGive = gold;
		// Registered before LoadLevel so the load builds VictoryScene.
		Engine.RegisterScene("VictoryScreen", VictoryScene);
		Application.LoadLevel("VictoryScreen");
		Engine.Frame();
		return StaticInfo.GetUnitsInBattle().ToArray();
	}

	GameObject OkButton { get { return victory.transform.GetChild(4).gameObject; } }

	[Fact]
	public void W9_TapSkipsTheCountAndOkLoadsWorldMap()
	{
		UnitInfo[] heroes = WonBattle(130, 150);
		Engine.Frame();
		Tap(victory.transform.GetChild(0).gameObject);
		// Polls for up to 100 frames until the OK button appears.
		for (int i = 0; i < 100 && !OkButton.activeSelf; i++) Engine.Frame();
		Assert.True(OkButton.activeSelf);
		// 130 xp lifts level 1 to level 2 and leaves 10, so the step costs 120.
		Assert.Equal(new[] { 2, 2 }, heroes.Select(h => h.Level));
		Assert.Equal(new[] { 10, 10 }, heroes.Select(h => h.ExperiencePoints));
		Assert.Equal(2, PlayerProgress.instance.Level);
		Assert.Equal(10, PlayerProgress.instance.ExpCurrent);
		// 200 starting gold + 150 reward = 350.
		Assert.Equal(350, PlayerProgress.instance.Gold);
		Tap(OkButton);
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}

	[Fact]
	public void TutorialRewardTappedAfterThePlayersCountStillGivesTheHeroesNoXp()
	{
		// Mission 0 is the tutorial, where the heroes get no xp.
		UnitInfo[] heroes = WonBattle(130, 40, 0);
		UILabel expLeft = victory.transform.GetChild(2).GetChild(2).GetComponent<UILabel>();
		// Waits until the player's count has finished (label empty, level 2) before tapping, so
		// the skip comes after that count.
		for (int i = 0; i < 500 && (expLeft.text != string.Empty || PlayerProgress.instance.Level < 2); i++)
		{
			Engine.Frame();
			Thread.Sleep(10);
		}
		Tap(victory.transform.GetChild(0).gameObject);
		for (int i = 0; i < 100 && !OkButton.activeSelf; i++) Engine.Frame();
		Assert.True(OkButton.activeSelf);
		Assert.Equal(2, PlayerProgress.instance.Level);
		Assert.Equal(new[] { 1, 1 }, heroes.Select(h => h.Level));
		Assert.Equal(new[] { 0, 0 }, heroes.Select(h => h.ExperiencePoints));
	}

	[Fact]
	public void RewardStages_CountUpLevelUpUnlocksAndTheSaveLeft()
	{
		UnitInfo[] heroes = WonBattle(130, 40);
		// A 30-second clip is still playing when the test asserts.
		Audio levelUp = new Audio(AudioName.Effects_LevelUp) { audioClip = AudioClip.Create("LevelUp", 44100 * 30, 1, 44100, false) };
		Engine.Build("AudioClips", g => g.AddComponent<AudioClips>().audios = new[] { levelUp });
		UILabel gold = victory.transform.GetChild(6).GetChild(3).GetComponent<UILabel>();
		for (int i = 0; i < 500 && !OkButton.activeSelf; i++)
		{
			Engine.Frame();
			Thread.Sleep(10); // the screen waits a second between stages
		}
		Assert.True(OkButton.activeSelf);
		// 200 starting gold + 40 reward = 240.
		Assert.Equal("240", gold.text);
		Assert.Equal(2, PlayerProgress.instance.Level);
		Assert.NotEqual(Vector3.zero, victory.transform.localPosition); // level-up shake
		Assert.True(levelUp.source.isPlaying);
		Assert.Equal(new[] { "UiPortraitCharShieldMaiden", "UiStatIconAllAroundBoost" },
			unlocks.GetComponent<Unlocks>().unlockSprites.Take(2).Select(s => s.spriteName));
		// Only two unlocks come with level 2, so the third unlock object stays hidden.
		Assert.True(unlocks.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(unlocks.transform.GetChild(2).gameObject.activeSelf);
		Assert.Equal(new[] { 2, 2 }, heroes.Select(h => h.Level));
		Assert.Equal(new[] { 10, 10 }, heroes.Select(h => h.ExperiencePoints));
		string[][] saved = Saved();
		// Only the two friendly heroes remain in the saved file; the enemy is not saved.
		Assert.Equal(new[] { "Friendly", "Friendly" }, saved.Select(f => f[3]));
		// After the battle each hero is saved as out of battle (field 5 is 0) and resting (field
		// 17 is 1).
		Assert.All(saved, f => Assert.Equal(new[] { "0", "1" }, new[] { f[5], f[17] }));
		Assert.StartsWith("2@@@@", File.ReadAllText(Path.Combine(dataPath, "raidcraftplayer.rcp")));
	}
}
