/*
 * Maps each RCLocalizationInput key to English or Danish display text and tracks which of the two
 * languages is active. One lazily created instance holds one Dictionary per LocalizationLanguage.
 * SetUpDictionaryEntries fills them once through AddEntries and AddEntry, and GetString looks a
 * key up in the table for currentLanguage. The active language is stored in PlayerPrefs under
 * "Language": GetLanguage reads it back, defaulting to English, and SetCurrentLanguage writes it
 * and raises OnChangedLanguage when the in-memory language changes. Each public static method goes
 * through GetInstance, so the tables are built on first use.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A plain class rather than a MonoBehaviour, so its state lives in the static instance field and
/// not in any scene object.
/// </summary>
public class RCLocalization {

    /// <summary>
    /// Signature for OnChangedLanguage handlers. It takes no arguments, so a handler that needs the
    /// new language calls GetCurrentLanguage, or calls GetString again.
    /// </summary>
    public delegate void ChangedLanguageEvent();

    /// <summary>
    /// Raised by SetCurrentLanguage only when currentLanguage differs from the requested language.
    /// Subscribers can use it to refresh text they got earlier from GetString. Because the event is
    /// static, a subscription stays until it is removed.
    /// </summary>
    public static event ChangedLanguageEvent OnChangedLanguage;

    /// <summary>
    /// Member order matters. Each member's integer value is both its index into the dictionary
    /// array and the number saved in PlayerPrefs, so English is 0 and Danish is 1. Reordering the
    /// members changes what saved preferences mean. Adding a member adds a table that stays empty
    /// unless AddEntries is extended to fill it.
    /// </summary>
    public enum LocalizationLanguage{ English, Danish }

	/// <summary>
	/// Keys for the translatable strings. In this class the values are used only as dictionary
	/// keys, so their order and grouping do not affect lookup. A key with no AddEntries call still
	/// compiles, and GetString returns a fallback message for it rather than throwing.
	/// </summary>
	public enum RCLocalizationInput {

		//Unit Type Names
		Unit_Berserker,
		Unit_Juggernaut,
		Unit_Warbringer,
		Unit_ShieldMaiden,
		Unit_Archer,
		Unit_StandardUnit,

		//Name Generation suffix
		NameGen_TheGreat,
		NameGen_TheStrong,
		NameGen_ThePowerful,
		NameGen_TheSwift,
		NameGen_TheSharp,
		NameGen_TheClever,

		//Ability Name
		Ability_StandardAttack,
		Ability_AmorPiercingArrow,
		Ability_BurningArrow,
		Ability_BurningTile,
		Ability_Charge,
		Ability_DecimateArmor,
		Ability_Disorientation,
		Ability_Encourage,
		Ability_Fear,
		Ability_Intercept,
		Ability_Knockback,
		Ability_UnendingRage,
		Ability_Whirlwind,

		//Ability Description
		Description_UnendingRage,
		Description_DecimateArmor,
		Description_ArmorPiercingArrow,
		Description_Fear,
		Description_Shieldblock,
		Description_Whirlwind,
		Description_Charge,
		Description_FireArrow,
		Description_Inspire,
		Description_Disorientation,

		//Passive Ability name
		Ability_Passive_ArmorPierced,
		Ability_Passive_Encouraged,
		Ability_Passive_Fearing,
		Ability_Passive_Stunned,
		Ability_Passive_Disorientated,
		Ability_Passive_SuperEncouraged,
		Ability_Passive_SuperFearing,
		Ability_Passive_DoubleXP,
		Ability_Passive_Intercepted,
		Ability_Passive_ShopArmor,
		Ability_Passive_ShopSuperArmor,
		Ability_Passive_ShopUltraArmor,
		Ability_Passive_ShopDamagePlus_1_2,
		Ability_Passive_ShopDamagePlus_1_3,
		Ability_Passive_ShopDamagePlus_2_3,
		Ability_Passive_ShopDamagePlus_2_4,
		Ability_Passive_ShopDamagePlus_2_5,
		Ability_Passive_PrepBuff1,
		Ability_Passive_PrepBuff2,
		Ability_Passive_PrepBuff3,
		Ability_Passive_PrepBuff4,
		Ability_Passive_PrepBuff5,

		//Unit attributes
		Attribute_AttackDamage,
		Attribute_Health,
		Attribute_ActionPoints,
		Attribute_Armor,
		Attribute_Shield,
		Attribute_Arrows,
		Attributes_ExperiencePoints,

		//Unit Unlocks
		Unlocks_PassiveUpgrade,
		Unlocks_Whirlwind,
		Unlocks_WhirlwindUpgrade1,
		Unlocks_WhirlwindUpgrade2,
		Unlocks_FireArrow,
		Unlocks_FireArrowUpgrade1,
		Unlocks_FireArrowUpgrade2,
		Unlocks_Charge,
		Unlocks_ChargeUpgrade1,
		Unlocks_ChargeUpgrade2,
		Unlocks_Inspire,
		Unlocks_InspireUpgrade1,
		Unlocks_InspireUpgrade2,
		Unlocks_Disorientation,
		Unlocks_DisorientationUpgrade1,
		Unlocks_DisorientationUpgrade2,

		//Unlock Attributes
		Unlocks_Health,
		Unlocks_MovementPoints,

		//UI Elements
		UI_EndTurn,
		UI_DeployUnits,
		UI_TurnHasEnded,
		UI_Friendly_Team_Win,
		UI_Enemy_Team_Win,
		UI_Button_BackToWorldMap,

		UI_ForfeitButton,
		UI_ExitBattle,
		UI_ForfeitConfirmation,

		UI_EndScreenVictory,
		UI_EndScreenDefeat,

		//Store

		UI_Store_Store,
		UI_Store_Resources,
		UI_Store_HeroXPBoosts,
		UI_Store_HeroXPBoosts_Title,
		UI_Store_HeroSelection,

		//Reward Screen
		UI_Reward_RaidFinished,
		UI_Reward_Rewards,
		UI_Reward_Unlocks,
		UI_Reward_OK,
		UI_Reward_LevelUp,
		UI_Reward_NewClass,
		UI_Reward_ExtraUnit,
		UI_Reward_GlobalBoost,
		UI_Reward_ArcherBoost,
		UI_Reward_BerserkerBoost,
		UI_Reward_JuggernautBoost,
		UI_Reward_ShieldMaidenBoost,
		UI_Reward_WarbringerBoost,

		//Prep sreen
		UI_Prep_Warsong,
		UI_Prep_GlobalInfo,
		UI_Prep_GlobalConfirmationPremium,
		UI_Prep_GlobalConfirmationGold,
		UI_Prep_GlobalBought,

		//FEJLMEDDELSER
		UI_Not_Enoug_Units_Selected_For_Battle_Header,
		UI_Not_Enoug_Units_Selected_For_Battle_Body,

		UI_Hero_Is_Resting_Header,
		UI_Hero_Is_Resting_Body,

		UI_Not_High_Enough_Player_Level_Header,
		UI_Not_High_Enough_Player_Level_Body,

		UI_Limted_Reached_Header,
		UI_Limted_Reached_Body,

		UI_Not_Enough_Gold_Header,
		UI_Not_Enough_Gold_Body,

		UI_Not_Enough_Premium_Header,
		UI_Not_Enough_Premium_Body,

		UI_Confirm,
		UI_Cancel,
		UI_Resting_Reset,
		UI_Tab_Archer,
		UI_Tab_Berserker,
		UI_Tab_Shieldmaiden,
		UI_Tab_Juggernaut,
		UI_Tab_Warbringer,
		UI_Require,
		UI_Recruit_Now,

		UI_Resting,

		UI_Back,
		UI_Next,
		UI_Start,

		UI_Hero,
		UI_Heroes,
		UI_Boost,

		UI_Disclaimer_Body,
		UI_Disclaimer_Header,
		UI_Fake_Store,

		//Main menu
		UI_MenuButton,
		UI_OptionsButton,
		UI_MultiplayerButton,
		UI_CreditsButton,
		UI_ExitGameButton,

		//Language options menu
		UI_DanishButton,
		UI_EnglishButton,
		UI_LanguageLabel,

		UI_ResetDataString,
		UI_AreYouSureString,
		UI_YesIAmString,

		UI_AudioString,
		UI_SoundString,
		UI_MusicString,

		UI_StoreString,

		//World Map
		UI_World_RaidButton,
		UI_World_ReturnButton,
		UI_World_DescriptionHeader,
		UI_World_RewardHeader,

		//Currency types
		Currency_Premium,
		Currency_Gold,

		//Story string inputs
		Story_Tutorial,
		Story_Mission1,
		Story_Mission2,
		Story_Mission3,
		Story_Mission4,
		Story_Mission5,
		Story_Mission6,
		Story_Mission7,
		Story_Mission8,
		Story_Mission9,
		Story_Mission10,
		Story_Mission11,

		Tutorial_Dialogue_0,
		Tutorial_Dialogue_1,
		Tutorial_Dialogue_2,
		Tutorial_Dialogue_3,
		Tutorial_Dialogue_4,
		Tutorial_Dialogue_5,
		Tutorial_Dialogue_6,
		Tutorial_Dialogue_7,
		Tutorial_Dialogue_8,
		Tutorial_Dialogue_9,
		Tutorial_Dialogue_10,
		Tutorial_Dialogue_11,
		Tutorial_Dialogue_12,
		Tutorial_Dialogue_13,
		Tutorial_Dialogue_14,
		Tutorial_Dialogue_15,
		Tutorial_Dialogue_16,
		Tutorial_Dialogue_17,
		Tutorial_Next,

		//Events
		Event_Unit_Shielded,
		Event_Unit_Armor,
		Event_Unit_Critical,

		PlayerLevelString,
		UnitLevelString,

		YourTurn,
		EnemyTurn,
		Player1Turn,
		Player2Turn,

		BFDescription1,
		BFDescription2,
		BFDescription3,
		BFDescription4,
		BFDescription5,
		BFDescription6,
		BFDescription7,
		BFDescription8,
		BFDescription9,
		BFDescription10,
		BFDescription11,

		Continue,
		PressMeText
	};

	/// <summary>
	/// One table per LocalizationLanguage, indexed by the enum's integer value. The tables hold the
	/// same key set because AddEntries always fills English and Danish together. The field is null
	/// until SetUpDictionary runs inside GetInstance.
	/// </summary>
	private Dictionary<RCLocalizationInput, string> [] dictionary;
	/// <summary>
	/// Created lazily by GetInstance. GetCurrentLanguage, GetString and SetCurrentLanguage all
	/// reach the tables through it.
	/// </summary>
	private static RCLocalization instance;
	/// <summary>
	/// In-memory active language, read by GetString. GetLanguage refreshes it from PlayerPrefs and
	/// SetCurrentLanguage assigns it directly. Before GetLanguage first runs it holds the enum
	/// default, English (0).
	/// </summary>
	private LocalizationLanguage currentLanguage;

	/// <summary>
	/// Private, so the only instance is the one GetInstance builds. The constructor does no work;
	/// SetUpDictionary fills the tables afterwards.
	/// </summary>
	private RCLocalization() {
	}

    /// <summary>
    /// Goes through GetLanguage, which rereads PlayerPrefs on every call instead of returning the
    /// cached field. A value written to the "Language" key elsewhere is therefore picked up here,
    /// and copied into currentLanguage for later GetString calls.
    /// </summary>
    public static LocalizationLanguage GetCurrentLanguage()
    {
        return GetInstance().GetLanguage();
    }

    /// <summary>
    /// Resolves the active language from the saved preference, stores it in currentLanguage and
    /// returns the same value. It runs once while GetInstance builds the instance, and again on
    /// every GetCurrentLanguage call.
    /// </summary>
    LocalizationLanguage GetLanguage()
    {
        // HasKey separates a missing preference from a stored 0, since 0 is also English's value.
        if (PlayerPrefs.HasKey("Language"))
        {
            // The stored int is cast to the enum without a range check. It must be 0 or 1 for
            // GetString to find a table, because the value is later used as an index into the
            // dictionary array.
            currentLanguage = (LocalizationLanguage)PlayerPrefs.GetInt("Language");
        }
        else
        {
            // When no "Language" key exists, English is used. Nothing is written back here, so the
            // key stays absent until SetCurrentLanguage is called.
            currentLanguage = LocalizationLanguage.English;
        }

        return currentLanguage;
    }

	/// <summary>
	/// Fills both language tables with one AddEntries call per key, English text first and Danish
	/// second. Each key may appear only once, because Dictionary.Add throws ArgumentException on a
	/// duplicate, and that exception would surface from the first GetInstance call. The calls can
	/// be in any order. A "\n" in a value is a real newline in the returned string, so line layout
	/// is fixed separately for each language.
	/// </summary>
	private void SetUpDictionaryEntries () {
		//Unit types
		AddEntries (RCLocalizationInput.Unit_Berserker, "Berserker", "Berserker");
		AddEntries (RCLocalizationInput.Unit_Juggernaut, "Juggernaut", "Juggernaut");
		AddEntries (RCLocalizationInput.Unit_Warbringer, "Warbringer", "Krigsbringer");
		AddEntries (RCLocalizationInput.Unit_ShieldMaiden, "Shieldmaiden", "Skjoldmø");
		AddEntries (RCLocalizationInput.Unit_Archer, "Archer", "Bueskytte");
		AddEntries (RCLocalizationInput.Unit_StandardUnit, "Squire", "Bonde");
		//NameGen suffix
		AddEntries (RCLocalizationInput.NameGen_TheGreat, "The Great", "Den Store");
		AddEntries (RCLocalizationInput.NameGen_ThePowerful, "The Powerful", "Den Mægtige");
		AddEntries (RCLocalizationInput.NameGen_TheStrong, "The Strong", "Den Stærke");
		AddEntries (RCLocalizationInput.NameGen_TheSwift, "The Swift", "Den Hurtige");
		AddEntries (RCLocalizationInput.NameGen_TheSharp, "The Sharp", "Den Snu");
		AddEntries (RCLocalizationInput.NameGen_TheClever, "The Clever", "Den Smarte");
		//Passive Ability name
		AddEntries (RCLocalizationInput.Ability_Passive_ArmorPierced, "Armor Pierced", "Udrustning gennemboret");
		AddEntries (RCLocalizationInput.Ability_Passive_Encouraged, "Encouraged", "Modiggjort");
		AddEntries (RCLocalizationInput.Ability_Passive_Fearing, "Fearing", "Frygtende");
		AddEntries (RCLocalizationInput.Ability_Passive_Stunned, "Stunned", "Lammet");
		AddEntries (RCLocalizationInput.Ability_Passive_Disorientated, "Slowed", "Langsom-gjort");
		AddEntries (RCLocalizationInput.Ability_Passive_SuperEncouraged, "Super Encouraged", "Super modiggjort");
		AddEntries (RCLocalizationInput.Ability_Passive_SuperFearing, "Super Fearing", "Super frygtende");
		AddEntries (RCLocalizationInput.Ability_Passive_DoubleXP, "Double XP", "Dobbelt XP");
		AddEntries (RCLocalizationInput.Ability_Passive_Intercepted, "Intercept", "Beskyttet");
		//Ability names
		AddEntries (RCLocalizationInput.Ability_StandardAttack, "Standard Attack", "Standardangreb");
		AddEntries (RCLocalizationInput.Ability_AmorPiercingArrow, "Armor Piercing Shot", "Penetrerende Pil");
		AddEntries (RCLocalizationInput.Ability_BurningArrow, "Fire Arrow", "Ildpil");
		AddEntries (RCLocalizationInput.Ability_BurningTile, "Burning Tile", "Brændende felt");
		AddEntries (RCLocalizationInput.Ability_Charge, "Charge", "Fremløb");
		AddEntries (RCLocalizationInput.Ability_DecimateArmor, "Decimate Armor", "Rustningsbanker");
		AddEntries (RCLocalizationInput.Ability_Disorientation, "Disorientation", "Desorientering");
		AddEntries (RCLocalizationInput.Ability_Encourage, "Inspire", "Inspiration");
		AddEntries (RCLocalizationInput.Ability_Fear, "Fear", "Frygt");
		AddEntries (RCLocalizationInput.Ability_Intercept, "Intercept", "Opfange");
		AddEntries (RCLocalizationInput.Ability_Knockback, "Knockback", "Tilbageslag");
		AddEntries (RCLocalizationInput.Ability_UnendingRage, "Unending Rage", "Uendelig Vrede");
		AddEntries (RCLocalizationInput.Ability_Whirlwind, "Whirlwind", "Hvirvelvind");
		//Ability descriptions
		AddEntries (RCLocalizationInput.Description_UnendingRage, "Small chance to attack twice", "Lille chance for at slå to gange");
		AddEntries (RCLocalizationInput.Description_DecimateArmor, "Small chance to remove armor for a round", "Lille chance for at fjerne udrustning i en runde");
		AddEntries (RCLocalizationInput.Description_ArmorPiercingArrow, "Small chance to remove a movement point next turn", "Lille chance for at fjerne et bevægelsespoint næste tur");
		AddEntries (RCLocalizationInput.Description_Fear, "Small chance to make the enemy flee from you", "Lille chance for at fjenden flygter fra ham");
		AddEntries (RCLocalizationInput.Description_Shieldblock, "Small chance to block an attack", "Lille chance for at blokere et angreb");
		AddEntries (RCLocalizationInput.Description_Whirlwind, "Hits all enemies around you", "Rammer alle fjender omkring dig");
		AddEntries (RCLocalizationInput.Description_Charge, "Charges to an enemy in a line to attack", "Løber hen til en fjende for at angribe");
		AddEntries (RCLocalizationInput.Description_FireArrow, "Sets fire to an area", "Sætter ild til et område");
		AddEntries (RCLocalizationInput.Description_Inspire, "Heals friends around you", "Helbreder venner omkring dig");
		AddEntries (RCLocalizationInput.Description_Disorientation, "Attack, remove some movement points, then move back", "Angrib, fjern nogle bevægelses- points, og gå tilbage igen");
		//Unit Attributes
		AddEntries (RCLocalizationInput.Attribute_AttackDamage, "Attack", "Styrke");
		AddEntries (RCLocalizationInput.Attribute_Health, "Health", "Liv");
		AddEntries (RCLocalizationInput.Attribute_ActionPoints, "Movement Points", "Bevægelsespoint");
		AddEntries (RCLocalizationInput.Attribute_Armor, "Armor", "Udrustning");
		AddEntries (RCLocalizationInput.Attribute_Shield, "Shield", "Skjold");
		AddEntries (RCLocalizationInput.Attributes_ExperiencePoints, "Experience Points", "Erfaringspoint");
		//Unit Unlocks
		AddEntries (RCLocalizationInput.Unlocks_PassiveUpgrade, "Greater chance for passive", "Større chance for passiv");
		AddEntries (RCLocalizationInput.Unlocks_Whirlwind, "Unlocks Whirlwind", "Låser Hvirvelvind op");
		AddEntries (RCLocalizationInput.Unlocks_WhirlwindUpgrade1, "Whirlwind deals 1.5x damage", "Hvirvelvind giver 1,5x skade");
		AddEntries (RCLocalizationInput.Unlocks_WhirlwindUpgrade2, "Whirlwind deals 2x damage", "Hvirvelvind giver 2x skade");
		AddEntries (RCLocalizationInput.Unlocks_FireArrow, "Unlocks Fire Arrow", "Låser Ildpil op");
		AddEntries (RCLocalizationInput.Unlocks_FireArrowUpgrade1, "Fire Arrow deals double damage\non hit", "Ildpil gør dobbelt skade når\ndet rammer");
		AddEntries (RCLocalizationInput.Unlocks_FireArrowUpgrade2, "Burning tiles deals extra damage", "Brændende felter gør ekstra skade");
		AddEntries (RCLocalizationInput.Unlocks_Charge, "Unlocks Charge", "Låser Fremløb op");
		AddEntries (RCLocalizationInput.Unlocks_ChargeUpgrade1, "Charge deals double damage", "Fremløb gør dobbelt skade");
		AddEntries (RCLocalizationInput.Unlocks_ChargeUpgrade2, "Charge can move 3 tiles, up from 2", "Fremløb kan flytte 3 felter, op fra 2");
		AddEntries (RCLocalizationInput.Unlocks_Inspire, "Unlocks Inspire", "Låser Inspiration op");
		AddEntries (RCLocalizationInput.Unlocks_InspireUpgrade1, "Inspire now heals for 3 - 5", "Heler nu for 3 - 5");
		AddEntries (RCLocalizationInput.Unlocks_InspireUpgrade2, "Inspire now heals for 5 - 7", "Heler nu for 5 - 7");
		AddEntries (RCLocalizationInput.Unlocks_Disorientation, "Unlocks Disorientation", "Låser Desorientering op");
		AddEntries (RCLocalizationInput.Unlocks_DisorientationUpgrade1, "Disorientation deals 50%\nAttack damage", "Desorientering gør halvt skade\naf Angreb, op fra 25%");
		AddEntries (RCLocalizationInput.Unlocks_DisorientationUpgrade2, "Disorientation deals 100%\nAttack damage", "Desorientering gør fuldt skade\naf Angreb, op fra 50%");
		//Unlock Attributes
		AddEntries (RCLocalizationInput.Unlocks_Health, "+ Health", "+ Liv");
		AddEntries (RCLocalizationInput.Unlocks_MovementPoints, "+ Movement Points", "+ Bevægelsespoints");
		//UI items
		AddEntries (RCLocalizationInput.UI_EndTurn, "End Turn", "Slut tur");
		AddEntries (RCLocalizationInput.UI_DeployUnits, "Begin Battle!", "Begynd kampen!");
		AddEntries (RCLocalizationInput.UI_TurnHasEnded, "Turn has ended", "Turen er slut");
		AddEntries (RCLocalizationInput.UI_Friendly_Team_Win, "You won!", "Du vandt!");
		AddEntries (RCLocalizationInput.UI_Enemy_Team_Win, "You lost!", "Du tabte!");
		AddEntries (RCLocalizationInput.UI_Button_BackToWorldMap, "Go to World Map", "Gå til verdenskortet");
		AddEntries (RCLocalizationInput.UI_ForfeitButton, "Surrender", "Giv op");
		AddEntries (RCLocalizationInput.UI_ExitBattle, "Exit Battle", "Stop Kamp");
		AddEntries (RCLocalizationInput.UI_ForfeitConfirmation, "Sure?", "Sikker?");

		AddEntries (RCLocalizationInput.UI_EndScreenVictory, "Victory!", "Sejr!");
		AddEntries (RCLocalizationInput.UI_EndScreenDefeat, "Defeat!", "Nederlag!");

		//Reward screen
		AddEntries (RCLocalizationInput.UI_Reward_RaidFinished, "Raid Finished!", "Plyndring færdig!");
		AddEntries (RCLocalizationInput.UI_Reward_Rewards, "Rewards", "Belønning");
		AddEntries (RCLocalizationInput.UI_Reward_Unlocks, "Unlocks", "Oplåsninger");
		AddEntries (RCLocalizationInput.UI_Reward_OK, "OK!", "OK!");
		AddEntries (RCLocalizationInput.UI_Reward_LevelUp, "Level up!", "Niveau op!");
		AddEntries (RCLocalizationInput.UI_Reward_NewClass, "New type", "Ny type");
		AddEntries (RCLocalizationInput.UI_Reward_ExtraUnit, "Extra ally", "Ekstra allieret");
		AddEntries (RCLocalizationInput.UI_Reward_GlobalBoost, "Global boost", "Globalt boost");
		AddEntries (RCLocalizationInput.UI_Reward_ArcherBoost, "Archer boost", "Bueskytte-boost");
		AddEntries (RCLocalizationInput.UI_Reward_BerserkerBoost, "Berserker boost", "Berserker-boost");
		AddEntries (RCLocalizationInput.UI_Reward_JuggernautBoost, "Juggernaut boost", "Juggernaut-boost");
		AddEntries (RCLocalizationInput.UI_Reward_ShieldMaidenBoost, "Shield Maiden Boost", "Skjoldmø-boost");
		AddEntries (RCLocalizationInput.UI_Reward_WarbringerBoost, "Warbringer boost", "Krigsbringer-boost");

		//Prep screen
		AddEntries (RCLocalizationInput.UI_Prep_Warsong, "War song", "Slagsang");
		AddEntries (RCLocalizationInput.UI_Prep_GlobalInfo, "Buy boosts for all of your heroes this battle!", "Køb boost til alle dine heroes denne kamp!");
		AddEntries (RCLocalizationInput.UI_Prep_GlobalConfirmationGold, "Buy Warsong\nfor gold?", "Køb Krigshymne\nfor guld?");
		AddEntries (RCLocalizationInput.UI_Prep_GlobalConfirmationPremium, "Buy Warsong\nfor Rune Tokens?", "Køb krigshymne\nfor runesten");
		AddEntries (RCLocalizationInput.UI_Prep_GlobalBought, "Bought!", "Købt!");

		//Store screen

		AddEntries (RCLocalizationInput.UI_Store_Store, "STORE", "BUTIK");
		AddEntries (RCLocalizationInput.UI_Store_Resources, "RESOURCES", "RESSOURCER");
		// These two keys share the same English text but differ in Danish. The plain HeroXPBoosts
		// value has a newline after the hyphen, splitting the word over two lines, while the
		// _Title value keeps it on one line.
		AddEntries (RCLocalizationInput.UI_Store_HeroXPBoosts, "HERO XP BOOSTS", "HELTEERFARINGS-\nBOOSTS");
		AddEntries (RCLocalizationInput.UI_Store_HeroXPBoosts_Title, "HERO XP BOOSTS", "HELTEERFARINGSBOOSTS");

		//Fejlmeddelser
		AddEntries (RCLocalizationInput.UI_Hero_Is_Resting_Header, "This Hero is wounded!", "Denne helt er såret");
		AddEntries (RCLocalizationInput.UI_Hero_Is_Resting_Body, "Though you can persuade\nit to get ready to fight.\nFor a price.", "Du kan dog overtale\nden klar til kamp.\nFor en pris");
		AddEntries (RCLocalizationInput.UI_Not_High_Enough_Player_Level_Header, "Your level is too low!", "Dit level er for lavt");
		AddEntries (RCLocalizationInput.UI_Not_High_Enough_Player_Level_Body,  "Raiding will increase\nyour player level.\nSo Let's Raid!", "Plyndring vil øge\ndit spiller level.\nSå Let's Raid!");
		AddEntries (RCLocalizationInput.UI_Limted_Reached_Header, "Limit Reached", "Grænse Nået");
		AddEntries (RCLocalizationInput.UI_Limted_Reached_Body, "You can only bring so may\nof your finest heroes.\nBesides, a real hero\nknows how to fight fair", "Du kan kun medbringe så mange\naf dine beste helte.\nDesuden ved en rigtig helt\nhvordan man kæmper retfærdigt.");
		AddEntries (RCLocalizationInput.UI_Confirm, "Confirm", "Bekræft");
		AddEntries (RCLocalizationInput.UI_Cancel, "Cancel", "Annuller");
		AddEntries (RCLocalizationInput.UI_Resting_Reset, "Heal Hero\n\nFor: ", "Helbred Helt \n\nFor: ");
		AddEntries (RCLocalizationInput.UI_Tab_Archer, "ARCHER", "BUESKYTTE");
		AddEntries (RCLocalizationInput.UI_Tab_Berserker, "BERSERKER", "BERSERKER");
		AddEntries (RCLocalizationInput.UI_Tab_Shieldmaiden, "SHIELDMAIDEN", "SKJOLDMØ");
		AddEntries (RCLocalizationInput.UI_Tab_Juggernaut, "JUGGERNAUT", "JUGGERNAUT");
		AddEntries (RCLocalizationInput.UI_Tab_Warbringer, "WARBRINGER", "KRIGSBRINGER");
		AddEntries (RCLocalizationInput.UI_Recruit_Now, "RECRUIT \n NOW!", "REKRUTTER \n NU!");
		AddEntries (RCLocalizationInput.UI_Require, "Requires", "Kræver");
		AddEntries (RCLocalizationInput.UI_Back, "Back", "Tilbage");
		AddEntries (RCLocalizationInput.UI_Next, "Next", "Næste");
		AddEntries (RCLocalizationInput.UI_Start, "Start!", "Start!");
		AddEntries (RCLocalizationInput.UI_Resting, "Reset\nWounded", "Såret");
		AddEntries (RCLocalizationInput.UI_Boost, "Boost!", "Boost!");

		AddEntries (RCLocalizationInput.UI_Fake_Store, "This feature is\nfree, since this is\na graduation game.", "Denne funktion er\ngratis, siden dette er\n et gradueringsspil.");
		AddEntries (RCLocalizationInput.UI_Disclaimer_Body, "\nThis is a fake store!", "\nDette er en falsk butik!");
		AddEntries (RCLocalizationInput.UI_Disclaimer_Header, "DISCLAIMER!\n", "OBS!\n");

		//Main Memu
		AddEntries (RCLocalizationInput.UI_MenuButton, "Menu", "Menu");
		AddEntries (RCLocalizationInput.UI_OptionsButton,"Options", "Indstillinger");
		AddEntries (RCLocalizationInput.UI_MultiplayerButton,"Multiplayer", "Flerspiller");
		AddEntries (RCLocalizationInput.UI_CreditsButton, "Credits", "Medvirkende");
		AddEntries (RCLocalizationInput.UI_ExitGameButton,"Exit Game", "Luk spillet");

		AddEntries (RCLocalizationInput.UI_DanishButton, "Danish", "Dansk");
		AddEntries (RCLocalizationInput.UI_EnglishButton, "English", "Engelsk");
		AddEntries (RCLocalizationInput.UI_LanguageLabel, "Language:", "Sprog:");

		AddEntries (RCLocalizationInput.UI_ResetDataString, "Delete All Save Data", "Slet alle gemte data");
		AddEntries (RCLocalizationInput.UI_AreYouSureString, "Are you sure?", "Er du sikker?");
		AddEntries (RCLocalizationInput.UI_YesIAmString, "Yes, DELETE!", "Ja, SLET!");

		AddEntries (RCLocalizationInput.UI_AudioString, "Sound and Music:", "Lyd og musik:");
		AddEntries (RCLocalizationInput.UI_SoundString, "Sound", "Lyd");
		AddEntries (RCLocalizationInput.UI_MusicString, "Music", "Musik");
		AddEntries (RCLocalizationInput.UI_StoreString, "Store", "Butik");

		//World Map
		AddEntries (RCLocalizationInput.UI_World_RaidButton, "Let's Raid!", "Afsted!");
		AddEntries (RCLocalizationInput.UI_World_ReturnButton, "Let's not!", "Niks!");
		AddEntries (RCLocalizationInput.UI_World_DescriptionHeader, "MissionTask", "Missionens opgave");
		AddEntries (RCLocalizationInput.UI_World_RewardHeader, "Rewards", "Belønning");

		//Currency Names
		AddEntries (RCLocalizationInput.Currency_Premium, "Rune Token", "Runesten");
		AddEntries (RCLocalizationInput.Currency_Gold, "Gold", "Guld");

		//Story strings
		AddEntries(RCLocalizationInput.Story_Tutorial, "The attack against your own village was thwarted! Do you want to play the tutorial again?", "Angrebet mod din egen landsby blev stoppet! Vil du spille tutorial igen?");
		AddEntries(RCLocalizationInput.Story_Mission1, "You set out to raid the cities of The Black Legion, but they have scouts planted in the woods! Cut them down to avoid getting caught!", "Du sætter ud for at rasere Den Sorte Legions byer, men de har spejdere på vagt i skoven! Nak dem for at undgå at blive fanget!");
		AddEntries(RCLocalizationInput.Story_Mission2, "You have reached a village, which one of the officers of The Black Legion has captured. Raid it!", "Du er nået til en landsby, som er blevet overtaget af en af Den Sorte Legions officerer. Plyndr den!");
		AddEntries(RCLocalizationInput.Story_Mission3, "You have reached the gates of a minor Black Legion city! Attack the defenses and break the gates!", "Du er kommet til porten til en af Den Sorte Legions mindre byer! Angrib deres forsvar og slå porten ind!");
		AddEntries(RCLocalizationInput.Story_Mission4, "As you break down the gates, you are immediately surrounded. But does that push you back?", "Efter at have slået porten ind til byen er du straks omringet. Men slår det dig tilbage?");
		AddEntries(RCLocalizationInput.Story_Mission5, "The city is almost down, only their last army remains!", "Byen er næsten nakket, der mangler kun den sidste hær!");
		AddEntries(RCLocalizationInput.Story_Mission6, "On the trade route to the bigger cities, a protected trade caravan is just asking to get raided!", "På handelsruten til de større byer er der en beskyttet karavane, som bare tigger efter at blive plyndret!");
		AddEntries(RCLocalizationInput.Story_Mission7, "A strong defense is put up on the river bridge. Nothing but practice for a born warrior like you!", "Et solidt forsvar er sat op ved broen. Blot opvarmning for en født kriger som dig!");
		AddEntries(RCLocalizationInput.Story_Mission8, "You reach the gates to the great Black Legion city, but they have prepared for your attack. Attack with all your might!", "Du når porten til Den Sorte Legions største by, men de har forberedt for dit angreb. Angrib med alt, hvad du har!");
		AddEntries(RCLocalizationInput.Story_Mission9, "Inside the gates, a high ranking officer and his entire squadron is waiting for you. Prepare for a grand battle!", "Inden for porten venter en højt placeret officer og hele hans eskadrille på dig. Forbered dig på en storslået kamp!");
		AddEntries(RCLocalizationInput.Story_Mission10, "In the city slums, the greatest warriors the city has to offer waits to tear you apart, limp by limp..", "I byens slumkvarter venter byens største krigere på at kunne rive dine krigere fra hinanden, legemsdel for legemsdel..");
		AddEntries(RCLocalizationInput.Story_Mission11, "This is it! The last army of the black legion. But they have prepared an ambush in the city centre! Prepare to defend yourself!", "Så er det nu! Den sidste af Den sorte legions hære. Men de har forberedt et bagholdsangreb i byens midte! Forbered dig på at forsvare dig selv!");

		// The tutorial lines break long sentences with "\n" at different points in each language,
		// so each translation controls its own layout.
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_0,"HA HA about time you got home!","HA HA det var på tide du kom hjem!");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_1,"Remember me? I'm Brulos, the town elder","Kan du huske mig? Jeg er Brolos, byens olding.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_2,"The evil Black Legion attacked our town! \nWe need to kick them out of here!","Den onde Sorte Legion angreb vores by! \nVi er nødt til at slå dem tilbage!");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_3,"Click your berserker to select him and move \nhim to the blue tile","Klik på din berserker for at vælge ham \nog bevæg ham til den blå plads.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_4,"HARHAR! Great job!","HARHAR! Godt arbejde!");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_5,"Your Archer here can attack from afar. \nTry selecting her and move her to the red tile","Din bueskytte her kan angribe fra afstand.\nVælg hende og flyt hende til den røde plads.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_6,"while she is still selected, click the enemy to \nattack!","Mens hun er valgt, \ntryk på fjenden for at angribe!");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_7,"Haha, right in the knee! \nMove your last berserker next","Haha, lige i knæet! \nFlyt din sidste berserker bagefter.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_8,"We spent all our movement points already? \nThat means it's the enemies turn!","Har vi allerede brugt alle bevægelsespoint?\nDet betyder, at det er fjendens tur!");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_9,"HAHA! The enemy placed his units \nin a bad position","HAHA! Fjenden har placeret sine enheder\n dårligt.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_10,"This berserker is level 2, so he can \nuse a special ability. \nTry selecting your berserker","Denne berserker er level 2,\nså han kan bruge en speciel evne.\nPrøv at vælge din berserker.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_11,"Now click the ability icon beneath him \nand click the enemy","Tryk nu på evneikonet under ham \nog tryk på fjenden.");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_12,"Great! They don't stand a chance now! \nLets finish them of!","Super! De har ingen chance nu!\nLad os udslette dem!");
		AddEntries (RCLocalizationInput.Tutorial_Dialogue_13,"Now kill the last one!","Udslet nu den sidste!");
		// Tutorial_Next and UI_Next have the same text but are separate keys, so each needs its
		// own entry.
		AddEntries (RCLocalizationInput.Tutorial_Next,"Next","Næste");
		AddEntries (RCLocalizationInput.Event_Unit_Shielded, "Shielded!", "Skjold!");
		AddEntries (RCLocalizationInput.Event_Unit_Armor, "Armor!", "Udrustning!");
		AddEntries (RCLocalizationInput.Event_Unit_Critical, "LUCKY HIT!", "HELDIGT SLAG!");
		AddEntries(RCLocalizationInput.UnitLevelString, "Level", "Niveau");
		AddEntries(RCLocalizationInput.PlayerLevelString, "Player Level: ", "Spillerniveau: ");
		AddEntries(RCLocalizationInput.YourTurn, "Your turn", "Din tur");
		AddEntries(RCLocalizationInput.EnemyTurn, "Enemy turn ", "Modstanders tur");
		AddEntries(RCLocalizationInput.Player1Turn, "Player 1 turn ", "Spiller 1 tur");
		AddEntries(RCLocalizationInput.Player2Turn, "Player 2 turn ", "Spiller 2 tur");
		//World Map Mission descriptions
		AddEntries(RCLocalizationInput.BFDescription1, "Description for Mission 1", "Beskrivelse af Mission 1");
		AddEntries(RCLocalizationInput.BFDescription2, "Description for Mission 2", "Beskrivelse af Mission 2");
		AddEntries(RCLocalizationInput.BFDescription3, "Description for Mission 3", "Beskrivelse af Mission 3");
		AddEntries(RCLocalizationInput.BFDescription4, "Description for Mission 4", "Beskrivelse af Mission 4");
		AddEntries(RCLocalizationInput.BFDescription5, "Description for Mission 5", "Beskrivelse af Mission 5");
		AddEntries(RCLocalizationInput.BFDescription6, "Description for Mission 6", "Beskrivelse af Mission 6");
		AddEntries(RCLocalizationInput.BFDescription7, "Description for Mission 7", "Beskrivelse af Mission 7");
		AddEntries(RCLocalizationInput.BFDescription8, "Description for Mission 8", "Beskrivelse af Mission 8");
		AddEntries(RCLocalizationInput.BFDescription9, "Description for Mission 9", "Beskrivelse af Mission 9");
		AddEntries(RCLocalizationInput.BFDescription10, "Description for Mission 10", "Beskrivelse af Mission 10");
		AddEntries(RCLocalizationInput.BFDescription11, "Description for Mission 11", "Beskrivelse af Mission 11");
		AddEntries (RCLocalizationInput.Continue ,"Continue", "Videre");
		AddEntries (RCLocalizationInput.PressMeText ,"Press and \nhold me", "Tryk og\nhold mig");
	}
	/// <summary>
	/// Builds the single instance on the first call: construct it, fill the tables, then load the
	/// saved language. GetLanguage runs last, so currentLanguage reflects PlayerPrefs at the moment
	/// of creation. Later calls return the existing instance unchanged.
	/// </summary>
	private static RCLocalization GetInstance() {
		if (instance == null) {
			// instance is assigned before the tables are filled. If SetUpDictionaryEntries throws,
			// for example on a duplicate key, later calls receive this partly filled instance
			// instead of retrying the setup.
			instance = new RCLocalization ();

			instance.SetUpDictionary ();
			// The return value is discarded because GetLanguage already stores the result in
			// currentLanguage.
			instance.GetLanguage ();
		}
		return instance;
	}
	
	/// <summary>
	/// Adds one key to the table for one language. It throws ArgumentException if that table
	/// already has the key, and IndexOutOfRangeException if the language's integer value is outside
	/// the array.
	/// </summary>
	private void AddEntry(LocalizationLanguage language, RCLocalizationInput input, string result) {
		dictionary [(int)language].Add (input, result);
	}

	/// <summary>
	/// Adds both translations in a single call, which keeps the two tables' key sets identical. The
	/// order is fixed: English text second, Danish text third, matching every call in
	/// SetUpDictionaryEntries.
	/// </summary>
	private void AddEntries(RCLocalizationInput input, string English, string Danish){
		AddEntry (LocalizationLanguage.English, input, English);
		AddEntry (LocalizationLanguage.Danish, input, Danish);
	}

	/// <summary>
	/// Allocates one empty Dictionary per enum member, then fills them. With the current enum that
	/// gives 2 tables: index 0 for English and index 1 for Danish.
	/// </summary>
	private void SetUpDictionary(){
		int languageCount = GetLanguageCount ();
		dictionary = new Dictionary<RCLocalizationInput,string>[languageCount];

		// Each array slot needs its own Dictionary, because a new array's elements start as null
		// and AddEntry would throw NullReferenceException on a null slot.
		for (int i = 0; i < languageCount; i++) {
			dictionary[i] = new Dictionary<RCLocalizationInput,string>();
		}

		// Entries can be added only after every slot has been allocated, because each AddEntries
		// call writes to both tables.
		SetUpDictionaryEntries ();
	}

	/// <summary>
	/// Counts the declared names of LocalizationLanguage, so the array size follows the enum
	/// automatically. This relies on the members keeping the default consecutive values 0, 1 and so
	/// on; an explicit value at or above the count would fall outside the array.
	/// </summary>
	private int GetLanguageCount() {
		return System.Enum.GetNames (typeof(LocalizationLanguage)).Length;
	}

	/// <summary>
	/// Returns the text for input in the current language. It reads the cached currentLanguage
	/// field rather than PlayerPrefs, so the result reflects the last GetLanguage or
	/// SetCurrentLanguage call. Example: with currentLanguage set to Danish (1), Unit_Archer is
	/// looked up in dictionary[1] and yields "Bueskytte".
	/// </summary>
	public static string GetString(RCLocalizationInput input) {

		RCLocalization localization = GetInstance ();

		string res;
		// TryGetValue avoids KeyNotFoundException for a key with no entry. res is assigned by the
		// call whether or not it succeeds, and is replaced below on a miss.
		if (!localization.dictionary [(int)localization.currentLanguage].TryGetValue (input, out res)) {
			// The fallback is built from the enum name in upper case, so a missing Unit_Archer
			// entry would read "UNABLE TO GET INPUT UNIT_ARCHER!!". The message is in English
			// whatever the active language is, and it is returned as ordinary text, not logged.
			res = "UNABLE TO GET INPUT " + input.ToString().ToUpper () + "!!";
		}
		return res;
	}

	/// <summary>
	/// Saves and applies a new active language, then notifies subscribers if the in-memory language
	/// changed.
	/// </summary>
	public static void SetCurrentLanguage (LocalizationLanguage language)
	{
        // Written on every call, even when the language is unchanged, and written before
        // GetInstance. If this call creates the instance, GetLanguage reads the new value into
        // currentLanguage, the comparison below finds no difference, and OnChangedLanguage is not
        // raised.
        PlayerPrefs.SetInt("Language", (int)language);
        RCLocalization localization = GetInstance();

        // Skips the event when the requested language is already current, so choosing the active
        // language again triggers no refresh.
        if (localization.currentLanguage != language)
        {
            // Updated before the event is raised, so GetString called inside a handler already
            // returns text in the new language.
            localization.currentLanguage = language;

            // The null check covers the case with no subscribers, where invoking the event would
            // throw NullReferenceException. Handlers run synchronously, in subscription order,
            // before SetCurrentLanguage returns.
            if (OnChangedLanguage != null)
            {
                OnChangedLanguage();
            }
        }
	}
}
