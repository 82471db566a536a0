/*
 * Tests that player progress, saved heroes, hero growth, resting, the chosen language and
 * generated names come back after the game's save and reload paths. Each test builds scene objects
 * with Make and runs Engine.Frame so their start-up code loads saved data. Engine.Reset(dataPath)
 * stands in for a restart: the world is cleared but the data directory stays, so files written
 * before are read again. NewHero creates and registers a friendly unit for the roster tests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests : TestWorld
{
	[Fact]
	public void P1_NewGameStartsWith200GoldAndProgressSurvivesTheScene()
	{
		PlayerProgress progress = Make<PlayerProgress>("PlayerProgress");
		// The frame lets PlayerProgress run its start-up load; on an empty data directory the test
		// expects new-game values of 200 gold and level 1.
		Engine.Frame();
		Assert.Equal(200, progress.Gold);
		Assert.Equal(1, progress.Level);

		progress.Gold = 345;
		progress.ExpCurrent = 130;
		UnityEngine.Object.Destroy(progress.gameObject);
		Engine.Frame();

		PlayerProgress loaded = Make<PlayerProgress>("PlayerProgress");
		Engine.Frame();
		Assert.Equal(345, loaded.Gold);
		// 130 experience at level 1 is expected to become level 2 with 10 left over, which puts
		// the level-1 threshold at 120.
		Assert.Equal(2, loaded.Level);
		Assert.Equal(10, loaded.ExpCurrent);
		// AddExp is static and acts on the live instance, so the loaded object goes from 10 to 10
		// + 20 = 30.
		PlayerProgress.AddExp(20);
		Assert.Equal(30, loaded.ExpCurrent);
	}

	[Fact]
	public void P1_RewardsShrinkForABattleAlreadyWon()
	{
		Make<PlayerProgress>("PlayerProgress");
		Engine.Frame();
		int fresh = PlayerProgress.GetMinGoldForBattle(2);
		// An unwon battle 2 is expected to pay at least 125 + 120 - 5 = 240 gold.
		Assert.Equal(125 + 120 - 5, fresh);

		PlayerProgress.SetCurrentBattle(2);
		PlayerProgress.WonBattle();
		Assert.True(PlayerProgress.HasWonBattle(2));
		// Once won, the minimum drops to 60% rounded up: ceil(240 * 0.6) = 144.
		Assert.Equal(Mathf.CeilToInt(fresh * 0.6f), PlayerProgress.GetMinGoldForBattle(2));

		// a Danish phone writes its times with dots; the save must still read back
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("da-DK");
		// The finally block puts the old culture back even if an assert fails, so later tests
		// don't run under da-DK.
		try
		{
			PlayerProgress.SaveData();
			Engine.Reset(dataPath);
			Make<PlayerProgress>("PlayerProgress");
			Engine.Frame();
			Assert.True(PlayerProgress.HasWonBattle(2));
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	/// <summary>
	/// The unit is registered at once, so IDManager and UnitManager.GetAllUnits see it before it is
	/// ever saved.
	/// </summary>
	static UnitInfo NewHero(UnitInfo.UnitType type)
	{
		UnitInfo u = new UnitInfo(IDManager.GetUnitID(), type);
		u.myTeam = UnitInfo.Teams.Friendly;
		UnitManager.RegisterUnit(u);
		return u;
	}

	[Fact]
	public void P2_RosterRoundTripKeepsAttributesAbilitiesAndPassives()
	{
		Make<UnitManager>("UnitManager");
		Engine.Frame();
		UnitInfo shield = NewHero(UnitInfo.UnitType.ShieldMaiden);
		shield.Armor.AddBaseValue(2);
		shield.chosenForBattle = true;
		shield.passiveAbilities.Add(new EncouragedAbility());
		// Only the owner is passed to Init; the reload must keep these three passives in the order
		// they were added.
		PassiveAbility super = SuperEncouragedAbility.empty();
		super.Init(null, null, shield);
		shield.passiveAbilities.Add(super);
		shield.passiveAbilities.Add(new SuperFearingAbility());
		UnitInfo archer = NewHero(UnitInfo.UnitType.Archer);
		shield.SaveData();
		archer.SaveData();
		Assert.NotEqual(0, shield._id);
		Assert.NotEqual(shield._id, archer._id);

		Engine.Reset(dataPath);
		Make<UnitManager>("UnitManager");
		Engine.Frame();
		var units = UnitManager.GetAllUnits();
		Assert.Equal(2, units.Count);
		UnitInfo s = units.Single(u => u.type == UnitInfo.UnitType.ShieldMaiden);
		Assert.Equal(shield.unitName, s.unitName);
		Assert.Equal(shield.Armor.GetBaseValue(), s.Armor.GetBaseValue());
		Assert.Equal(Balancing.Units().GetCommonUnitAttributes(UnitInfo.UnitType.ShieldMaiden).Health, s.Health.GetValue());
		Assert.True(s.chosenForBattle);
		Assert.Equal(new[] { typeof(EncouragedAbility), typeof(SuperEncouragedAbility), typeof(SuperFearingAbility) },
			s.passiveAbilities.Select(p => p.GetType()));
		// The test never sets normalAttack, so a loaded unit must rebuild it.
		Assert.NotNull(s.normalAttack);
		Assert.Single(UnitManager.GetAllUnitsChosenForBattle());
		Assert.Equal(units.Count, units.Select(u => u._id).Distinct().Count());

		UnitInfo.RemoveManyFromSave(units.Where(u => u.type == UnitInfo.UnitType.Archer).ToList());
		Assert.Single(UnitInfo.LoadUnits());
		UnitInfo.RemoveAllData();
		Assert.Empty(UnitInfo.LoadUnits());
	}

	[Fact]
	public void P2_NewIdsNeverClashWithSavedOrLiveHeroes()
	{
		Make<UnitManager>("UnitManager");
		Engine.Frame();
		// Four berserkers are saved, then the first two are removed from the save and from
		// UnitManager, so only the last two IDs stay in use.
		var ids = Enumerable.Range(0, 4).Select(i => NewHero(UnitInfo.UnitType.Berserker)).ToList();
		ids.ForEach(u => u.SaveData());
		UnitInfo.RemoveManyFromSave(ids.Take(2).ToList());
		UnitManager.UnRegisterUnit(ids[0]);
		UnitManager.UnRegisterUnit(ids[1]);
		int next = IDManager.GetUnitID();
		Assert.NotEqual(0, next);
		Assert.DoesNotContain(next, ids.Skip(2).Select(u => u._id));
	}

	[Fact]
	public void P3_XpRaisesLevelsAndClassGrowth()
	{
		UnitInfo jug = new UnitInfo(1, UnitInfo.UnitType.Juggernaut);
		int baseHealth = jug.Health.GetBaseValue();
		// 370 experience: 120 reaches level 2, 240 more reaches level 3, 10 is left, and base
		// health rises by 1 per level gained while current health follows it.
		jug.ExperiencePoints = 120 + 240 + 10;
		Assert.Equal(3, jug.Level);
		Assert.Equal(10, jug.ExperiencePoints);
		Assert.Equal(baseHealth + 2, jug.Health.GetBaseValue());
		Assert.Equal(jug.Health.GetBaseValue(), jug.Health.GetValue());

		UnitInfo maiden = new UnitInfo(2, UnitInfo.UnitType.ShieldMaiden);
		int ap = maiden.ActionPoints.GetBaseValue();
		// Nine single steps are expected to add 9 health over the balancing value but only 1
		// action point.
		for (int i = 0; i < 9; i++) maiden.Level++;
		Assert.Equal(Balancing.Units().GetCommonUnitAttributes(UnitInfo.UnitType.ShieldMaiden).Health + 9, maiden.Health.GetBaseValue());
		Assert.Equal(ap + 1, maiden.ActionPoints.GetBaseValue());
	}

	[Fact]
	public void P3_RestingHeroRecoversWhenItsTimeIsUp()
	{
		Make<CoRoutiner>("CoRoutiner");
		UnitInfo hero = new UnitInfo(IDManager.GetUnitID(), UnitInfo.UnitType.Berserker);
		hero.healthStatus = UnitInfo.HealthStatus.Fallen;
		hero.Health.SetValue(0);
		hero.BeginResting();
		hero.chosenForBattle = true;
		// With the start moved 15 seconds back, rest time still remains, so a rest lasts longer
		// than 15 seconds.
		hero.restStartTime = DateTime.Now - TimeSpan.FromSeconds(15);
		Assert.True(hero.RestingTimeLeft > 0);
		hero.SaveData();

		Make<UnitManager>("UnitManager");
		Engine.Frame();
		UnitInfo loaded = UnitManager.GetAllUnits().Single();
		// A resting hero is expected to load without its battle selection.
		Assert.True(loaded.isResting);
		Assert.False(loaded.chosenForBattle);
		// Moving the start 30 seconds back and running 2.1 seconds of engine time must end the
		// rest, restore full health and rewrite the save.
		loaded.restStartTime = DateTime.Now - TimeSpan.FromSeconds(30);
		Engine.RunSeconds(2.1f);
		Assert.False(loaded.isResting);
		Assert.Equal(UnitInfo.HealthStatus.Default, loaded.healthStatus);
		Assert.Equal(loaded.Health.GetBaseValue(), loaded.Health.GetValue());
		string[] saved = File.ReadAllText(Path.Combine(dataPath, "raidcraftunits.rcu")).Split('|');
		// The units save is split on '|'; its third and eighteenth fields must now read Default
		// and 0.
		Assert.Equal(new[] { "Default", "0" }, new[] { saved[2], saved[17] });
	}

	[Fact]
	public void P4_LanguageSwitchIsSavedAndLabelsFollow()
	{
		RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.English);
		UILabel label = Make<UILabel>("EndTurn", l => l.gameObject.AddComponent<UILocalizeString>());
		// Both private text fields are set through reflection; the world label's field takes the
		// number 1.
		typeof(UILocalizeString).GetField("text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(label.GetComponent<UILocalizeString>(), "UI_EndTurn");
		UILabel world = Make<UILabel>("Options", l => typeof(UIWorldLocalizeString).GetField("text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(l.gameObject.AddComponent<UIWorldLocalizeString>(), 1));
		Engine.Frame();
		string english = label.text;
		string englishMenu = world.text;

		RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.Danish);
		Engine.Frame();
		Assert.NotEqual(english, label.text);
		Assert.Equal(RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_EndTurn), label.text);
		Assert.NotEqual(englishMenu, world.text);
		Assert.Equal((int)RCLocalization.LocalizationLanguage.Danish, PlayerPrefs.GetInt("Language"));

		// a restart reads the saved language before any label asks for it; an unloaded label no longer follows
		string danish = label.text;
		Application.LoadLevel("WorldMap");
		Engine.Frame();
		Engine.Reset(dataPath);
		// Clearing the private static instance makes RCLocalization start over and read the stored
		// language before any label asks.
		typeof(RCLocalization).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Assert.Equal(danish, RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_EndTurn));
		RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.English);
		// The label belongs to the unloaded scene, so switching to English leaves its Danish text.
		Assert.Equal(danish, label.text);
	}

	[Fact]
	public void P5_HeroesGetGeneratedNames()
	{
		// Twenty names with the flag alternating true and false; all must be non-empty and at
		// least two must differ.
		var names = Enumerable.Range(0, 20).Select(i => NameGenerator.GetName(NameGenerator.NameGenerator_Type.Random, i % 2 == 0)).ToList();
		Assert.All(names, n => Assert.False(string.IsNullOrEmpty(n)));
		Assert.True(names.Distinct().Count() > 1);
	}
}
