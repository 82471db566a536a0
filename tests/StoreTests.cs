/*
 * Drives the store pages, currency purchases, XP boosts, the war song buff and the metrics uploads
 * through taps, then checks currencies, hero abilities, saved heroes and uploaded lines. Store
 * builds the shared scene (camera, touch handler, progress, unit manager, read-outs, confirmation
 * labels) and runs before anything is tapped. Button gives each tappable object its own x position
 * through the slot counter, and Buy and WarSong keep what they build in instance fields for the
 * test to tap or inspect afterwards. The metrics tests store a local MetricsServer address under
 * Database.serverKey and poll with Until while frames keep running.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Store and metrics (issue 5): S1-S8 from a tap on the offer and its confirm button, then the store rules.
public class StoreTests : TestWorld
{
	/// <summary>
	/// Counts the buttons built in a test, so each gets its own x position: -5, -3.5, -2 and so on.
	/// </summary>
	int slot;
	ConfirmationsManager confirmations;
	DisplayPremium premiumReadOut;
	DisplayGold goldReadOut;

	public StoreTests()
	{
		// xUnit builds a new instance for every test, so this static flag is set again before each
		// one.
		Database.tryConnection = true;
	}

	static PlayerProgress Progress { get { return PlayerProgress.instance; } }

	static void Set(object target, string field, object value)
	{
		// GetField returns null for an unknown name, so a mistyped field name throws a
		// NullReferenceException here.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static UILabel Label(GameObject parent, string name = "Label")
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<UILabel>();
	}

	// a tappable object (UI layer, box collider) at its own place on the screen
	GameObject Button(string name, GameObject parent = null, Action<GameObject> wire = null)
	{
		return Engine.Build(name, go => {
			// Layer 5 is the UI layer and the box collider gives a tap something to hit.
			go.layer = 5;
			go.AddComponent<BoxCollider>();
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.position = new Vector3(-5f + 1.5f * slot++, 0f, 0f);
			if (wire != null) wire(go);
		});
	}

	// a closed popup; the game's buttons open it, the test opens it with SetActive
	static GameObject Popup(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// an offer card: its labels are children 0-3, amount/battles and cost are set in the scene
	GameObject Offer<T>(string amountField, int amount, int cost) where T : MonoBehaviour
	{
		return Button(typeof(T).Name, null, go => {
			// The labels and fields are in place before Build activates the object, so the offer's
			// start-up code finds them.
			for (int i = 0; i < 4; i++) Label(go, "Label" + i);
			T offer = go.AddComponent<T>();
			Set(offer, amountField, amount);
			Set(offer, "cost", cost);
		});
	}

	// the store screen: camera, touch, progress (loaded, then given level and currencies), saved heroes, read-outs, confirmations
	void Store(int premium = 0, int gold = 200, int level = 1, int heroes = 0, int chosen = 0)
	{
		// Heroes are saved before UnitManager exists, so its start-up load is what registers them;
		// the first chosen heroes are marked for battle.
		for (int i = 0; i < heroes; i++) {
			UnitInfo hero = new UnitInfo(IDManager.GetUnitID(), UnitInfo.UnitType.Berserker);
			hero.myTeam = UnitInfo.Teams.Friendly;
			hero.chosenForBattle = i < chosen;
			hero.SaveData();
		}
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographic = true;
		cam.transform.position = new Vector3(0f, 0f, -10f);
		Make<TouchEventHandler>("TouchEventHandler");
		Make<PlayerProgress>("PlayerProgress");
		// PlayerProgress loads during this frame; the given premium, gold and level then overwrite
		// what it loaded.
		Engine.Frame();
		Progress.Premium = premium;
		Progress.Gold = gold;
		Progress.Level = level;
		Make<UnitManager>("UnitManager");
		premiumReadOut = Make<DisplayPremium>("DisplayPremium", d => Label(d.gameObject));
		goldReadOut = Make<DisplayGold>("DisplayGold", d => Label(d.gameObject));
		confirmations = Make<ConfirmationsManager>("Confirmations", c => {
			// Each confirmation field gets its own child label, which Confirmation later reads
			// back.
			foreach (string f in new[] { "premium", "gold", "selectedHeroes", "all" }) Set(c, f, Label(c.gameObject, f));
		});
	}

	GameObject offer, popup, confirm;

	// an offer, its confirmation popup and confirm button: tap the offer, open the popup (as the game's buttons do), tap confirm
	void Buy<TOffer, TConfirm>(string amountField, int amount, int cost) where TOffer : MonoBehaviour where TConfirm : MonoBehaviour
	{
		offer = Offer<TOffer>(amountField, amount, cost);
		popup = Popup("Confirmation");
		confirm = Button("Confirm", popup, g => g.AddComponent<TConfirm>());
		// The frame runs start-up code before any tap; the popup is opened by hand between the two
		// taps.
		Engine.Frame();
		Engine.Tap(offer);
		popup.SetActive(true);
		Engine.Tap(confirm);
	}

	string Confirmation(string field)
	{
		return ((UILabel)typeof(ConfirmationsManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(confirmations)).text;
	}

	static bool Flashes(MonoBehaviour readOut)
	{
		// Five frames give a flash time to start; a read-out counts as flashing when it has grown
		// past scale 1 and its label is no longer white.
		Engine.Frames(5);
		return readOut.transform.localScale.x > 1f && readOut.GetComponentInChildren<UILabel>().color != Color.white;
	}

	static int Boosts<T>(UnitInfo hero)
	{
		return hero.passiveAbilities.OfType<T>().Count();
	}

	[Fact]
	public void S1_StoreAndHeroBoostPagesSwitch_NoHeroesShowsWarning()
	{
		Store();
		GameObject store = new GameObject("Store"), resources = new GameObject("Resources"), boosts = new GameObject("HeroXPBoosts");
		GameObject main = new GameObject("BoostsMain"), selection = new GameObject("HeroSelection"), warning = Popup("Warning");
		Make<StoreManager>("StoreManager", m => { Set(m, "store", store); Set(m, "resources", resources); Set(m, "heroXPBoosts", boosts); });
		Make<HeroXPBoostsManager>("HeroXPBoostsManager", m => { Set(m, "heroXPBoosts", main); Set(m, "heroSelection", selection); });
		GameObject toResources = Button("ToResources", null, g => g.AddComponent<GoToResources>());
		GameObject toStore = Button("ToStore", null, g => g.AddComponent<GoToStore>());
		GameObject toBoosts = Button("ToBoosts", null, g => Set(g.AddComponent<GoToHeroXPBoostsMain>(), "warning", warning));
		GameObject toSelection = Button("ToSelection", null, g => g.AddComponent<GoToHeroSelection>());
		GameObject toMain = Button("ToMain", null, g => g.AddComponent<GoToHeroXPBoosts>());
		Engine.Frame();

		Engine.Tap(toResources);
		Assert.True(resources.activeSelf && !store.activeSelf && !boosts.activeSelf);
		// With no heroes saved, the boosts button is expected to open the warning and stay on the
		// resources page.
		Engine.Tap(toBoosts);
		Assert.True(warning.activeSelf && resources.activeSelf);
		Engine.Tap(toStore);
		Assert.True(store.activeSelf && !resources.activeSelf);
		Engine.Tap(toSelection);
		Assert.True(selection.activeSelf && !main.activeSelf);
		Engine.Tap(toMain);
		Assert.True(main.activeSelf && !selection.activeSelf);
	}

	[Fact]
	public void S1_HeroBoostPageOpensWithHeroes()
	{
		Store(heroes: 1);
		GameObject store = new GameObject("Store"), boosts = new GameObject("HeroXPBoosts"), warning = Popup("Warning");
		Make<StoreManager>("StoreManager", m => { Set(m, "store", store); Set(m, "heroXPBoosts", boosts); });
		GameObject toBoosts = Button("ToBoosts", null, g => Set(g.AddComponent<GoToHeroXPBoostsMain>(), "warning", warning));
		Engine.Frame();

		// With one saved hero the same button opens the boosts page and the warning stays closed.
		Engine.Tap(toBoosts);
		Assert.True(boosts.activeSelf && !store.activeSelf && !warning.activeSelf);
	}

	[Fact]
	public void S2_GetRuneTokens_FreeAsTheGameSays()
	{
		Store();
		// Rune tokens are free: premium rises by the amount 10 although the offer's cost is 5, and
		// gold stays at 200.
		Buy<BuyPremiumDescribtion, BuyPremium>("amount", 10, 5);
		Assert.Contains("graduation game", Confirmation("premium"));
		Assert.Equal(10, Progress.Premium);
		Assert.Equal(200, Progress.Gold);
		int listeners = TouchListeners();
		// Destroying the popup must drop exactly one touch handler, the confirm button's.
		UnityEngine.Object.Destroy(popup);
		Engine.Frame();
		Assert.Equal(listeners - 1, TouchListeners());
	}

	[Fact]
	public void S3_BuyGoldWithRuneTokens()
	{
		Store(premium: 7);
		Buy<BuyGoldDescribtion, BuyGold>("amount", 500, 5);
		Assert.StartsWith("500 ", Confirmation("gold"));
		// 7 rune tokens minus the cost 5 leaves 2, and gold goes from 200 to 700.
		Assert.Equal(2, Progress.Premium);
		Assert.Equal(700, Progress.Gold);
		// A second confirm can't pay 5 out of 2, so nothing is spent and the premium read-out
		// flashes.
		Engine.Tap(confirm);
		Assert.Equal(2, Progress.Premium);
		Assert.True(Flashes(premiumReadOut));
	}

	[Fact]
	public void S4_XPBoostForAllHeroes_CostsPerHero()
	{
		Store(premium: 10, heroes: 3);
		Make<HeroXPBoostsManager>("HeroXPBoostsManager");
		// The cost 2 is per hero: three heroes make 6, so 10 becomes 4, and each saved hero's
		// single XP boost serializes ending in the 3 battles.
		Buy<BuyBoostAllDescribtion, BuyBoostAll>("battles", 3, 2);
		Assert.Equal("Boost ALL\nheroes the next\n3 battles.", offer.transform.GetChild(1).GetComponent<UILabel>().text);
		Assert.StartsWith("6 ", offer.transform.GetChild(2).GetComponent<UILabel>().text);
		Assert.EndsWith("For: 6", Confirmation("all"));
		Assert.Equal(4, Progress.Premium);
		Assert.All(UnitInfo.LoadUnits(), h => Assert.EndsWith("3", h.passiveAbilities.OfType<XPBoostAbility>().Single().Serialize("|")));
	}

	[Fact]
	public void S5_XPBoostForSelectedHeroes_CostsPerChosenHero()
	{
		// Two of three heroes are chosen, so 3 per chosen hero makes 6 and premium goes from 10 to
		// 4.
		Store(premium: 10, heroes: 3, chosen: 2);
		Make<HeroXPBoostsManager>("HeroXPBoostsManager");
		Make<SelectedHeroesDisplay>("SelectedHeroes");
		GameObject offer = Offer<BuyBoostSelectedHeroesDescribtion>("battles", 5, 3);
		GameObject popup = Popup("SelectedConfirmation");
		GameObject describe = Button("Describe", null, g => g.AddComponent<BuyBoostSelectedHeroesConfirmationDescribtion>());
		GameObject confirm = Button("Confirm", popup, g => g.AddComponent<BuyBoostSelectedHeroes>());
		Engine.Frame();

		Engine.Tap(offer);
		// Tapping the describe button fills the selected-heroes text before the popup opens.
		Engine.Tap(describe);
		Assert.StartsWith("Boost 2 heroes", Confirmation("selectedHeroes"));
		Assert.EndsWith("For: 6", Confirmation("selectedHeroes"));
		popup.SetActive(true);
		Engine.Tap(confirm);
		Assert.Equal(4, Progress.Premium);
		// Only the two chosen heroes get a boost, and buying clears every battle selection.
		Assert.Equal(new[] { 1, 1, 0 }, UnitManager.GetAllFriendlyUnits().Select(Boosts<XPBoostAbility>));
		Assert.Empty(UnitManager.GetAllUnitsChosenForBattle());
		// Each saved boost serializes ending in the 5 battles bought.
		Assert.Equal(new[] { "5", "5" }, UnitInfo.LoadUnits().SelectMany(h => h.passiveAbilities).Select(b => b.Serialize(";").Split(';').Last()));
	}

	// the war song screen: stat labels at child 2/2/(1,3,5), buy buttons opening the confirmation box, whose button pays
	static GameObject LastOf(GameObject parent, int children)
	{
		// Adds the given number of empty children and returns the last, at index children - 1;
		// with 0 it adds none and returns null.
		GameObject last = null;
		for (int i = 0; i < children; i++) {
			last = new GameObject("Child" + i);
			last.transform.parent = parent.transform;
		}
		return last;
	}

	GameObject box, pay, buyGold, buyPremium;

	GlobalBuffScreen WarSong()
	{
		// Three labels take indices 0 to 2 and a fourth child holds the pay button, so the
		// question text is read from child 2.
		GameObject confirmation = box = Popup("BoostConfirmation");
		for (int i = 0; i < 3; i++) Label(confirmation, "Label" + i);
		confirmation.AddComponent<BoostConfirmation>();
		pay = Button("Pay", LastOf(confirmation, 1), o => o.AddComponent<BuyBoost>());
		GameObject gold = buyGold = Button("BuyGold", null, o => { Label(o); o.AddComponent<BuyBuffButton>().confirmationBox = confirmation; });
		GameObject premium = buyPremium = Button("BuyPremium", null, o => {
			Label(o);
			BuyBuffButton b = o.AddComponent<BuyBuffButton>();
			b.confirmationBox = confirmation;
			b.isPremium = true;
		});
		return Make<GlobalBuffScreen>("GlobalBuffScreen", s => {
			// Three children, then three more under the last: the stat labels sit under child 2 of
			// child 2, the path Stat reads.
			GameObject stats = LastOf(LastOf(s.gameObject, 3), 3);
			for (int i = 0; i < 6; i++) Label(stats, "Stat" + i);
			Set(s, "buyGoldButton", gold);
			Set(s, "buyPremiumButton", premium);
			Set(s, "boughtObject", new GameObject("Bought"));
			Set(s, "info", new GameObject("Info"));
			Set(s, "goldLabel", Label(s.gameObject, "GoldCost"));
			Set(s, "premiumLabel", Label(s.gameObject, "PremiumCost"));
		});
	}

	static string Stat(GlobalBuffScreen screen, int index)
	{
		return screen.transform.GetChild(2).GetChild(2).GetChild(index).GetComponent<UILabel>().text;
	}

	[Fact]
	public void S6_WarSongForRuneTokens()
	{
		Store(premium: 5, heroes: 2);
		GlobalBuffScreen screen = WarSong();
		Engine.Frame();
		// At level 1 the screen shows attack +1-2 and a rune token price of 2; paying takes 5 to 3
		// and gives every hero, live and saved, one PrepBuff1Ability.
		Assert.Equal("+1-2", Stat(screen, 1));
		Assert.Equal("2", ((UILabel)typeof(GlobalBuffScreen).GetField("premiumLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen)).text);

		Engine.Tap(buyPremium);
		Assert.True(box.activeSelf);
		Assert.Equal("Buy Warsong\nfor Rune Tokens?", box.transform.GetChild(2).GetComponent<UILabel>().text);
		Engine.Tap(pay);
		Assert.False(box.activeSelf);
		Assert.Equal(3, Progress.Premium);
		Assert.All(UnitManager.GetAllFriendlyUnits(), h => Assert.Equal(1, Boosts<PrepBuff1Ability>(h)));
		Assert.All(UnitInfo.LoadUnits(), h => Assert.Equal(1, Boosts<PrepBuff1Ability>(h)));
	}

	[Fact]
	public void S7_ReadOutsShowGoldRuneTokensAndLevel()
	{
		Store(premium: 4, gold: 250, level: 3);
		UILabel level = Make<UILabel>("PlayerLevel", l => l.gameObject.AddComponent<PlayerLevelLabel>());
		Engine.Frame();
		Assert.Equal("250", goldReadOut.GetComponentInChildren<UILabel>().text);
		Assert.Equal("4", premiumReadOut.GetComponentInChildren<UILabel>().text);
		Assert.Equal("Player Level: 3", level.text);

		// Changes made after the first frame show on the next: 250 + 30 = 280 and level 3 becomes
		// 4.
		Progress.Gold += 30;
		Progress.Level++;
		Engine.Frame();
		Assert.Equal("280", goldReadOut.GetComponentInChildren<UILabel>().text);
		Assert.Equal("Player Level: 4", level.text);
	}

	// ---- metrics (S8) ----

	MetricsServer Server()
	{
		// A fresh uploads file per server keeps each server's lines apart within the data path.
		MetricsServer server = new MetricsServer(0, Path.Combine(dataPath, "uploads-" + Guid.NewGuid().ToString("N") + ".txt"));
		PlayerPrefs.SetString(Database.serverKey, server.Address);
		return server;
	}

	// frames go on while the requests travel
	static bool Until(Func<bool> done)
	{
		// Up to 1000 rounds of one frame and a 5 ms sleep, at least 5 seconds in all; the last
		// check gives the result.
		for (int i = 0; i < 1000 && !done(); i++) {
			Engine.Frame();
			Thread.Sleep(5);
		}
		return done();
	}

	[Fact]
	public void S8_HeartbeatShopVisitAndPurchaseReachTheServer()
	{
		using (MetricsServer server = Server()) {
			Store(premium: 7);
			Make<MetricsController>("MetricsController");
			Buy<BuyGoldDescribtion, BuyGold>("amount", 500, 5);
			Engine.Frames(5);
			popup.SetActive(false);

			// Expected are a shop visit for the 500-gold category, the purchase paid with 5
			// premium, and a timer line; with the server reached, no Logfiles folder is made.
			Assert.True(Until(() => server.Uploads().Any(l => l.StartsWith("Shop\t") && l.Contains("Category=Gold500"))));
			Assert.True(Until(() => server.Uploads().Any(l => l.StartsWith("BuyItem\t") && l.Contains("TypePayment=Premium;Price=5;Item=Gold"))));
			Assert.True(Until(() => server.Uploads().Any(l => l.StartsWith("Timer\t"))));
			Assert.False(Directory.Exists(Path.Combine(dataPath, "Logfiles")));
		}
	}

	[Fact]
	public void S8_WithoutConnectionSceneChangeGoesToLogfilesAndOutAtTheNextStart()
	{
		string closed;
		// The address of an already disposed server is stored, and the scene change is expected to
		// be kept in Logfiles/ChangeScene.txt.
		using (MetricsServer gone = Server()) closed = gone.Address;
		PlayerPrefs.SetString(Database.serverKey, closed);
		Store();
		Make<SceneManager>("SceneManager");
		Make<MetricsController>("MetricsController");
		GameObject storeButton = Button("StoreButton", null, g => { g.AddComponent<RCButton>(); g.AddComponent<StoreButton>(); });
		// PremiumShop is registered with an empty setup so the store button has a scene to change
		// to.
		Engine.RegisterScene("PremiumShop", () => { });
		Engine.Frame();

		Engine.Tap(storeButton);
		string kept = Path.Combine(dataPath, "Logfiles", "ChangeScene.txt");
		Assert.True(Until(() => File.Exists(kept)));
		Assert.Contains("ToScene=PremiumShop", File.ReadAllText(kept));

		// After a restart with a live server, the kept line must be uploaded and its file deleted.
		Engine.Reset(dataPath);
		using (MetricsServer server = Server()) {
			Make<MetricsController>("MetricsController");
			Engine.Frame();
			Assert.False(File.Exists(kept));
			Assert.True(Until(() => server.Uploads().Any(l => l.StartsWith("ChangeScene\t") && l.Contains("ToScene=PremiumShop"))));
		}
	}

	// ---- store rules ----

	[Fact]
	public void TooFewRuneTokens_NothingSpent_PremiumReadOutFlashes()
	{
		Store(premium: 5, heroes: 3);
		Make<HeroXPBoostsManager>("HeroXPBoostsManager");
		// Three heroes at 2 each need 6 but only 5 are held, so nothing is spent, no hero gets a
		// boost and the premium read-out flashes.
		Buy<BuyBoostAllDescribtion, BuyBoostAll>("battles", 2, 2);
		Assert.Equal(5, Progress.Premium);
		Assert.All(UnitManager.GetAllFriendlyUnits(), h => Assert.Equal(0, Boosts<XPBoostAbility>(h)));
		Assert.True(Flashes(premiumReadOut));
	}

	[Fact]
	public void TooLittleGoldForTheWarSong_NothingSpent_GoldReadOutFlashes()
	{
		// With one hero at level 1 the gold price is 2 × 110 = 220, as in the theory below, so 219
		// is one short.
		Store(gold: 219, heroes: 1);
		WarSong();
		Engine.Frame();

		Engine.Tap(buyGold);
		Engine.Tap(pay);
		// The box closes even though the purchase fails.
		Assert.False(box.activeSelf);
		Assert.Equal(219, Progress.Gold);
		Assert.Equal(0, Boosts<PrepBuff1Ability>(UnitManager.GetAllFriendlyUnits()[0]));
		Assert.True(Flashes(goldReadOut));
	}

	[Theory]
	[InlineData(1, 2, typeof(PrepBuff1Ability), "+1-2", "+2", "+0")]
	[InlineData(5, 4, typeof(PrepBuff2Ability), "+1-2", "+3", "+0")]
	[InlineData(8, 6, typeof(PrepBuff3Ability), "+1-2", "+3", "+1")]
	[InlineData(12, 10, typeof(PrepBuff4Ability), "+2-3", "+3", "+1")]
	[InlineData(15, 12, typeof(PrepBuff5Ability), "+2-5", "+4", "+1")]
	public void WarSongPriceAndBuffFollowThePlayerLevel(int level, int cost, Type buff, string attack, string health, string armor)
	{
		// Gold equals the price, cost × 110, so a purchase leaves exactly 0; level 8 costs 6 × 110
		// = 660.
		Store(gold: cost * 110, level: level, heroes: 1);
		GlobalBuffScreen screen = WarSong();
		Engine.Frame();
		// Attack, health and armor come from stat labels 1, 3 and 5.
		Assert.Equal(new[] { attack, health, armor }, new[] { Stat(screen, 1), Stat(screen, 3), Stat(screen, 5) });

		Engine.Tap(buyGold);
		Engine.Tap(pay);
		Assert.Equal(0, Progress.Gold);
		Assert.Single(UnitManager.GetAllFriendlyUnits()[0].passiveAbilities, a => a.GetType() == buff);
	}
}
