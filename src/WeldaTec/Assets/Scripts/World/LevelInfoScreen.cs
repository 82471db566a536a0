/*
 * Shows a mission briefing popup on the world map and starts the chosen battle. Awake caches
 * labels and buttons by child index, publishes the popup through static fields and wires the raid
 * and return buttons; Start then hides it. ShowInfo fills the text, picks the background art and
 * story for a battlefield, and stores that battlefield. A later raid tap then records the battle
 * in PlayerProgress and StaticInfo and loads the next scene.
 */
using UnityEngine;

public class LevelInfoScreen : MonoBehaviour {

    /// <summary>
    /// Set in Awake; Instance and GetGameObject return these, so other code can reach and
    /// reactivate the popup after Start hides it. Before Awake runs, both are null.
    /// </summary>
    private static LevelInfoScreen staticRef;
    private static GameObject myGameObject;

    private UILabel descriptionHeader;
    private UILabel description;

    private UILabel rewardsHeader;
    private UILabel rewardsXP;
    private UILabel rewardsGold;

    private GameObject raidButton;
    private GameObject returnButton;

    private UILabel raidLabel;
    private UILabel returnLabel;

    private UISprite backgroundMap;

    /// <summary>
    /// Set by ShowInfo and read by the raid handler, so ShowInfo has to run before a raid tap.
    /// </summary>
    [HideInInspector]
    private WorldMap_Battlefield mission;

    void Awake()
    {
        staticRef = this;
        myGameObject = this.gameObject;

        // Children by position: 1 is the background art, 2 the description header and text, 3 the
        // reward header with experience and gold at its children 3 and 4, and 4 the raid and
        // return buttons, each with its label at child 1.
        backgroundMap = transform.GetChild(1).GetComponent<UISprite>();

        descriptionHeader = transform.GetChild(2).GetChild(0).GetComponent<UILabel>();
        description = transform.GetChild(2).GetChild(1).GetComponent<UILabel>();

        rewardsHeader = transform.GetChild(3).GetChild(0).GetComponent<UILabel>();
        rewardsXP = transform.GetChild(3).GetChild(3).GetComponent<UILabel>();
        rewardsGold = transform.GetChild(3).GetChild(4).GetComponent<UILabel>();

        raidButton = transform.GetChild(4).GetChild(0).gameObject;
        raidButton.GetComponent<RCButton>().OnButtonTapped += raidButtonTapped;
        raidLabel = transform.GetChild(4).GetChild(0).GetChild(1).GetComponent<UILabel>();
       
        returnButton = transform.GetChild(4).GetChild(1).gameObject;
        returnButton.GetComponent<RCButton>().OnButtonTapped += returnButtonTapped;
        returnLabel = transform.GetChild(4).GetChild(1).GetChild(1).GetComponent<UILabel>();
    }

    /// <summary>
    /// Saves every friendly unit and records the battle number, unit limit and scene. It then loads
    /// the preparation scene, or loads the tutorial scene directly when the battlefield's scene is
    /// named Tutorial.
    /// </summary>
    void raidButtonTapped()
    {
        UnitManager.GetAllFriendlyUnits().ForEach(x => x.SaveData());
        PlayerProgress.SetCurrentBattle(mission.BattleFieldNumber);
        StaticInfo.mission = mission.BattleFieldNumber;
        PlayerProgress.instance.NumUnitsForBattle = mission.MaxUnits;
        PlayerProgress.instance.BattleScene = mission.sceneName;
        if (mission.sceneName != "Tutorial")
        {
            SceneManager.instance.ChangeScene("PreparationScreen");
        }
        else
        {
            SceneManager.instance.ChangeScene("Tutorial");
        }
    }

    /// <summary>
    /// Only hides the popup; mission keeps its last value.
    /// </summary>
    void returnButtonTapped()
    {
        myGameObject.SetActive(false);
    }

    void Start()
    {
        // Runs after Awake, so the static references already exist even though the popup starts
        // hidden.
        myGameObject.SetActive(false);
    }

    public static LevelInfoScreen Instance()
    {
        return staticRef;
    }

    public static GameObject GetGameObject()
    {
        return myGameObject;
    }

    public void ShowInfo(WorldMap_Battlefield bf)
    {
        mission = bf;
        // The two branches differ only in the header: "Mission" plus the number, or TUTORIAL. The
        // reward lines join the minimum and maximum from PlayerProgress, for example "20 - 35".
        if (bf.sceneName != "Tutorial")
        {
            descriptionHeader.text = "Mission " + mission.BattleFieldNumber;
            rewardsHeader.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_World_RewardHeader);
            rewardsXP.text =
                PlayerProgress.GetMinExpForBattle(mission.BattleFieldNumber) + " - " +
                PlayerProgress.GetMaxExpForBattle(mission.BattleFieldNumber);
            rewardsGold.text =
                PlayerProgress.GetMinGoldForBattle(mission.BattleFieldNumber) + " - " +
                PlayerProgress.GetMaxGoldForBattle(mission.BattleFieldNumber);
            raidLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_World_RaidButton);
            returnLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_World_ReturnButton);
        }
        else
        {
            descriptionHeader.text = "TUTORIAL";
            rewardsHeader.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_World_RewardHeader);
            rewardsXP.text =
                PlayerProgress.GetMinExpForBattle(mission.BattleFieldNumber) + " - " +
                PlayerProgress.GetMaxExpForBattle(mission.BattleFieldNumber);
            rewardsGold.text =
                PlayerProgress.GetMinGoldForBattle(mission.BattleFieldNumber) + " - " +
                PlayerProgress.GetMaxGoldForBattle(mission.BattleFieldNumber);
            raidLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_World_RaidButton);
            returnLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_World_ReturnButton);
        }

        // Art and story are chosen by battlefield number, not by scene name; numbers above 11 or
        // below 0 fall to the default, with end-game art and fixed untranslated text.
        switch (bf.BattleFieldNumber)
        {
            case 0:
                backgroundMap.spriteName = "UiLevelArtCity";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Tutorial));
                break;
            case 1:
                backgroundMap.spriteName = "UiLevelArtForest";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission1));
                break;
            case 2:
                backgroundMap.spriteName = "UiLevelArtForestVillage";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission2));
                break;
            case 3:
                backgroundMap.spriteName = "UiLevelArtForestGate";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission3));
                break;
            case 4:
                backgroundMap.spriteName = "UiLevelArtCity";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission4));
                break;
            case 5:
                backgroundMap.spriteName = "UiLevelArtCity";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission5));
                break;
            case 6:
                backgroundMap.spriteName = "UiLevelArtCaravan";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission6));
                break;
            case 7:
                backgroundMap.spriteName = "UiLevelArtRiverBridge";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission7));
                break;
            case 8:
                backgroundMap.spriteName = "UiLevelArtGate";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission8));
                break;
            case 9:
                backgroundMap.spriteName = "UiLevelArtCity";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission9));
                break;
            case 10:
                backgroundMap.spriteName = "UiLevelArtCity";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission10));
                break;
            case 11:
                backgroundMap.spriteName = "UiLevelArtUiLevelArtEndGame";
                DescriptionTextLinebreaks(RCLocalization.GetString(RCLocalization.RCLocalizationInput.Story_Mission11));
                break;


            default:
                backgroundMap.spriteName = "UiLevelArtUiLevelArtEndGame";
                DescriptionTextLinebreaks("Very Hard Mission");
                break;
        }

    }
    /// <summary>
    /// Assigns the text unchanged; no line breaks are inserted.
    /// </summary>
    void DescriptionTextLinebreaks(string initial)
    {
        description.text = initial;
    }
}
