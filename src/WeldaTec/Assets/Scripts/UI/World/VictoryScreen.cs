/*
 * Runs the post-battle reward screen as a sequence of stages that Update advances frame by frame:
 * a wait, counting experience and gold into PlayerProgress, another wait, counting experience into
 * each unit that fought, showing unlocks, saving, and showing the continue button. Awake caches
 * widgets by child index and subscribes to PlayerProgress events. The progress-loaded handler
 * seeds the remaining counts and fills the unit slots, and Start sets the localized text and
 * begins the first wait. Counting speeds up the longer it runs, and any tap jumps ahead through
 * GiveInstantXP. Player level-ups shake this object and add unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VictoryScreen : Singleton<VictoryScreen>
{
    /// <summary>
    /// Number of frames a counting stage runs at one speed before that speed rises by one.
    /// </summary>
    private const int speedNextDelay = 10;

    private UILabel headerLabel;
    private UILabel buttonLabel;
    private UILabel rewardHeader;
    private UILabel unlocksHeader;

    private List<UILabel> unlockLabels = new List<UILabel>();

    private GameObject buttonObject;
    private GameObject background;

    private UILabel levelUpLabel;
    private GameObject levelUpObject;

    private UISlider playerLevelBar;
    private UILabel levelLabel;
    private UILabel playerExpLeftLabel;
    private UILabel myGold;
    private UILabel rewardGold;

    private List<GameObject> units = new List<GameObject>();
    private List<UISprite> unitSprites = new List<UISprite>();
    private List<UISprite> unitFrames = new List<UISprite>();
    private List<UILabel> unitNames = new List<UILabel>();
    private List<UISlider> unitLevels = new List<UISlider>();
    private List<UILabel> unitLevelLabels = new List<UILabel>();
    private List<ParticleSystem> unitLevelEffects = new List<ParticleSystem>();

    private List<UISprite> unlockSprites = new List<UISprite>();
    private List<GameObject> unlockObjects = new List<GameObject>();

    /// <summary>
    /// Points of experience or gold moved per frame in stages 1 and 4; it is reset to 1 between
    /// them.
    /// </summary>
    private int speed = 1;
    private int speedNext = speedNextDelay;

    /// <summary>
    /// Current step of the Update sequence, from 0 to 7; GiveInstantXP can jump it forward to 3 or
    /// 5.
    /// </summary>
    private int stage;
    /// <summary>
    /// Experience still to hand out: to the player in stage 1, then reloaded by ReadyCharacters for
    /// the units in stage 4.
    /// </summary>
    private int expLeft;
    private int goldLeft;

    /// <summary>
    /// Start of the current one-second wait; it is set in Start for stage 0 and reset when stage 1
    /// finishes, for stage 2.
    /// </summary>
    private DateTime startWait;

    private bool advance;

    private bool shouldShow = true;

    private Transform myTrans;
    /// <summary>
    /// Displacement the shake has currently applied to the local position, kept so the next frame
    /// can undo it.
    /// </summary>
    private Vector3 cameraShakeOffset = Vector3.zero;
    /// <summary>
    /// Seconds of shake left; DoCameraShake adds to it, so overlapping shakes extend each other.
    /// </summary>
    private float camShake = 0;
    private float camShakeAmount = 0;

    /// <summary>
    /// Kinds of unlock passed to Unlocks.AddUnlock; LevelUpBuffs here uses only the Class_, Unit_
    /// and GlobalBoost values.
    /// </summary>
    public enum UpgradeType
    {
        Class_Archer,
        Class_Berserker,
        Class_Juggernaut,
        Class_ShieldMaiden,
        Class_Warbringer,
        Unit_Archer,
        Unit_Berserker,
        Unit_Juggernaut,
        Unit_ShieldMaiden,
        Unit_Warbringer,
        AttackBoost_Archer,
        AttackBoost_Berserker,
        AttackBoost_Juggernaut,
        AttackBoost_ShieldMaiden,
        AttackBoost_Warbringer,
        DefenseBoost_Archer,
        DefenseBoost_Berserker,
        DefenseBoost_Juggernaut,
        DefenseBoost_ShieldMaiden,
        DefenseBoost_Warbringer,
        GlobalBoost
    }

    void Awake()
    {
        myTrans = transform;

        // Subscribing here, before Start, means a progress-loaded event raised between Awake and
        // Start still reaches the handler that fills the counters and unit slots.
        PlayerProgress.instance.OnPlayerProgressLoaded += instance_OnPlayerProgressLoaded;
        PlayerProgress.instance.LevelUpEvent += instance_LevelUpEvent;

        // Widgets are found by fixed child position: 0 background, 1 header, 2 player level panel,
        // 3 unit slots, 4 button, 5 unlocks panel, 6 rewards panel. Reordering the hierarchy
        // breaks these lookups.
        headerLabel = transform.GetChild(1).GetComponent<UILabel>();

        buttonLabel = transform.GetChild(4).GetChild(1).GetComponent<UILabel>();

        rewardHeader = transform.GetChild(6).GetChild(2).GetComponent<UILabel>();

        unlocksHeader = transform.GetChild(5).GetChild(1).GetComponent<UILabel>();

        // Unlock entries start at child 2 of the unlocks panel, after the header at child 1; both
        // the sprite and the label are read from each entry's first child.
        for (int i = 2; i < transform.GetChild(5).childCount; i++)
        {
            unlockObjects.Add(transform.GetChild(5).GetChild(i).gameObject);
            unlockSprites.Add(transform.GetChild(5).GetChild(i).GetChild(0).GetComponent<UISprite>());
            unlockLabels.Add(transform.GetChild(5).GetChild(i).GetChild(0).GetComponent<UILabel>());
        }

        buttonObject = transform.GetChild(4).gameObject;

        background = transform.GetChild(0).gameObject;

        levelUpLabel = transform.GetChild(2).GetChild(1).GetComponent<UILabel>();
        levelUpObject = transform.GetChild(2).GetChild(1).gameObject;

        playerExpLeftLabel = transform.GetChild(2).GetChild(2).GetComponent<UILabel>();

        playerLevelBar = transform.GetChild(2).GetChild(0).GetComponent<UISlider>();
        levelLabel = transform.GetChild(2).GetChild(3).GetComponent<UILabel>();

        // Each child of the unit panel is one slot, with portrait, frame, name, level slider and
        // particle effect at children 0 to 4, and the slider's label at the slider's child 2. The
        // seven lists stay index-aligned.
        foreach (Transform child in transform.GetChild(3))
        {
            units.Add(child.gameObject);
            unitSprites.Add(child.GetChild(0).GetComponent<UISprite>());
            unitFrames.Add(child.GetChild(1).GetComponent<UISprite>());
            unitNames.Add(child.GetChild(2).GetComponent<UILabel>());
            unitLevels.Add(child.GetChild(3).GetComponent<UISlider>());
            unitLevelLabels.Add(child.GetChild(3).GetChild(2).GetComponent<UILabel>());
            unitLevelEffects.Add(child.GetChild(4).GetComponent<ParticleSystem>());
        }
        myGold = transform.GetChild(6).GetChild(3).GetComponent<UILabel>();
        rewardGold = transform.GetChild(6).GetChild(4).GetComponent<UILabel>();
    }

    /// <summary>
    /// Each player level-up gives a half-second shake of strength 5 and plays a sound.
    /// </summary>
    void instance_LevelUpEvent(int level)
    {
        DoCameraShake(0.5f, 5);
        AudioManager.Play(AudioName.Effects_LevelUp);
    }

    /// <summary>
    /// The strength replaces the previous one while the duration adds to it, so a second call
    /// during a shake lengthens it and uses the newer strength.
    /// </summary>
    public void DoCameraShake(float duration, float amount = 1)
    {
        camShakeAmount = amount;
        camShake += duration;
    }

    /// <summary>
    /// Called every frame from Update. The offset shrinks with the time left: with 0.5 s left at
    /// amount 5, each axis can move up to 0.5 × 5 × 0.4 = 1 unit.
    /// </summary>
    public void UpdateCameraShake()
    {
        if (camShake < 0) return;

        // Time only runs down when TimeWrapper exists; without it a shake keeps its length.
        if (TimeWrapper.instance != null)
            camShake -= TimeWrapper.DeltaTime();

        Vector3 camTargetPos;
        if (camShake > 0)
        {
            camTargetPos = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), 0) * camShake * camShakeAmount * 0.4f;
        }
        else
        {
            camTargetPos = new Vector3(0, 0, 0);
            // When time is up the target is zero, which moves the object back by the whole
            // remaining offset; camShake is reset to 0 so the next shake starts from its own
            // duration.
            camShake = 0;
        }

        // Subtracting last frame's offset turns the target into a step, so the position moves from
        // the previous shaken spot to the new one and stays anchored to its rest point.
        camTargetPos -= cameraShakeOffset;

        myTrans.localPosition += camTargetPos;
        cameraShakeOffset += camTargetPos;
    }

    void Start()
    {
        AudioManager.Play(AudioName.Music_Map);

        // Coin sounds play only when this battle gave gold.
        if (StaticInfo.goldToGive > 0)
        {
            AudioManager.Play(AudioName.Buy_Gold);
            AudioManager.Play(AudioName.Coins);
        }

        headerLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_RaidFinished);

        rewardHeader.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_Rewards);

        buttonLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_OK);

        unlocksHeader.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_Unlocks);

        levelUpObject.SetActive(false);

        TouchEventHandler.instance.TouchEvent += new TouchEventHandler.OnTouchEvent(OnClick);

        PlayerProgress.instance.LevelUpEvent += new PlayerProgress.LevelingUp(LevelUpBuffs);

        // Begins the one-second wait of stage 0.
        startWait = DateTime.Now;
    }

    /// <summary>
    /// Shows the player's experience, level and gold as they were before the reward, plus the
    /// amounts still to add, and fills the unit slots. Stage 1 counts down the expLeft and goldLeft
    /// set here; if both are still zero, it finishes on its first frame.
    /// </summary>
    void instance_OnPlayerProgressLoaded()
    {
        expLeft = StaticInfo.xpToGive;

        // Fraction of the way to the next level; for example, 30 of 120 gives 0.25.
        playerLevelBar.sliderValue = (float)PlayerProgress.instance.ExpCurrent / (float)PlayerProgress.instance.ExpNeeded;
        playerExpLeftLabel.text = "+" + expLeft;
        levelLabel.text = PlayerProgress.instance.Level.ToString();
        levelUpObject.GetComponent<UILabel>().text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Reward_LevelUp);
        myGold.text = PlayerProgress.instance.Gold.ToString();
        rewardGold.text = "+" + StaticInfo.goldToGive.ToString();

        goldLeft = StaticInfo.goldToGive;

        ShowCharacters();
    }


    /// <summary>
    /// Advances at most one stage per frame; each stage method decides for itself when to increment
    /// stage.
    /// </summary>
    void Update()
    {
        UpdateCameraShake();

        if (shouldShow)
        {
            switch (stage)
            {
                case 0:
                    WaitASecond();
                    break;
                case 1:
                    // speedNext counts down once per frame, and when it drops below zero speed
                    // grows by one. With a delay of 10, the first 10 frames move 1 point, the 11th
                    // moves 2, and speed rises again every 11 frames after that.
                    if ((speedNext -= 1) < 0)
                    {
                        speed += 1;
                        speedNext = speedNextDelay;
                    }
                    GiveExpToPlayer();
                    break;
                case 2:
                    WaitASecond();
                    break;
                case 3:
                    ReadyCharacters();
                    break;

                case 4:
                    if ((speedNext -= 1) < 0)
                    {
                        speed += 1;
                        speedNext = speedNextDelay;
                    }
                    // Mission 0 gives units no experience, so stage 4 passes straight on to the
                    // unlocks.
                    if (StaticInfo.mission == 0)
                    {
                        stage++;
                    }
                    else
                    {
                        GiveExpToUnits();
                    }
                    break;
                case 5:
                    Unlocks.instance.ShowUnlocks();
                    stage++;
                    break;
                case 6:
                    // Units are saved with the tutorial flag when the battle scene was named
                    // Tutorial.
                    bool wasTutorial = PlayerProgress.instance.BattleScene == "Tutorial";
                    SaveData(wasTutorial);
                    break;
                // ShowButton runs every frame from here on; stage stays at 7 until the scene
                // changes.
                case 7:
                    ShowButton();
                    break;
            }
        }
    }

    /// <summary>
    /// Uses wall-clock time rather than game time, and advances once a second has passed since
    /// startWait.
    /// </summary>
    void WaitASecond()
    {
        DateTime now = DateTime.Now;
        if (DateTime.Compare(now, startWait.AddSeconds(1)) >= 0)
        {
            stage++;
        }
    }

    /// <summary>
    /// Moves up to speed points of experience and gold per frame, giving only what is left on the
    /// last step: with expLeft 5 and speed 2, the player gets 2, then 2, then 1.
    /// </summary>
    void GiveExpToPlayer()
    {
        if ((expLeft - speed) < 0)
        {
            PlayerProgress.instance.ExpCurrent += expLeft;
            expLeft = 0;
        }
        else
        {
            PlayerProgress.instance.ExpCurrent += speed;
            expLeft -= speed;
        }

        playerLevelBar.sliderValue = (float)PlayerProgress.instance.ExpCurrent / (float)PlayerProgress.instance.ExpNeeded;

        // Read again every frame so the label follows a level change while experience rises.
        levelLabel.text = PlayerProgress.instance.Level.ToString();

        playerExpLeftLabel.text = "+" + expLeft;

        if ((goldLeft - speed) < 0)
        {
            PlayerProgress.instance.Gold += goldLeft;
            goldLeft = 0;
        }
        else
        {
            PlayerProgress.instance.Gold += speed;
            goldLeft -= speed;
        }

        rewardGold.text = "+" + goldLeft;
        myGold.text = PlayerProgress.instance.Gold.ToString();
        // The gold line is left blank rather than showing +0 once all gold has been paid.
        if (goldLeft <= 0)
        {
            rewardGold.text = string.Empty;
        }
        // The stage ends only when both counts are done; it then resets startWait for stage 2 and
        // speed for stage 4.
        if (expLeft <= 0 && goldLeft <= 0)
        {
            playerExpLeftLabel.text = string.Empty;
            stage++;
            startWait = DateTime.Now;
            speed = 1;
            speedNext = speedNextDelay;
        }
    }

    /// <summary>
    /// Fills each slot by index from the units that fought; slots past the last unit get an empty
    /// portrait and no text. It assumes no more units fought than there are slots.
    /// </summary>
    void ShowCharacters()
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (i < StaticInfo.GetUnitsInBattle().Count)
            {
                // The bar is set only below level 10; at level 10 it keeps whatever value it had.
                if (StaticInfo.GetUnitsInBattle()[i].Level < 10)
                {
                    unitLevels[i].sliderValue
                        = ((float)StaticInfo.GetUnitsInBattle()[i].ExperiencePoints / (float)StaticInfo.GetUnitsInBattle()[i].GetXPRequiredTolevel(StaticInfo.GetUnitsInBattle()[i].Level + 1));
                }
                unitLevelLabels[i].text = StaticInfo.GetUnitsInBattle()[i].Level.ToString();
                unitNames[i].text = StaticInfo.GetUnitsInBattle()[i].unitName;

                // Each unit's level-up plays the effect in its own slot; these handlers are added
                // every time this method runs.
                StaticInfo.GetUnitsInBattle()[i].OnLevelUp += new UnitInfo.LevelUpEvent(unitLevelEffects[i].Play);
                StaticInfo.GetUnitsInBattle()[i].OnLevelUp += new UnitInfo.LevelUpEvent(VictoryScreen_OnLevelUp);

                SetUnitIcon(StaticInfo.GetUnitsInBattle()[i], i);

            }

            else
            {
                unitSprites[i].spriteName = "UiPortraitFrameBasicNoPortraitSilouette";
                unitLevelLabels[i].text = string.Empty;
                unitLevels[i].sliderValue = 0;
                unitNames[i].text = string.Empty;
            }
        }
    }

    private void VictoryScreen_OnLevelUp()
    {
        Debug.Log("test");
    }

    /// <summary>
    /// Reloads the full reward, so each unit in stage 4 gets the same total the player got; for
    /// example, xpToGive 40 means 40 per unit.
    /// </summary>
    void ReadyCharacters()
    {
        expLeft = StaticInfo.xpToGive;
        stage++;
    }

    private void SetUnitIcon(UnitInfo unit, int i)
    {
        switch (unit.type)
        {
            case UnitInfo.UnitType.Archer:
                unitSprites[i].spriteName = "UiPortraitCharArcher";
                break;
            case UnitInfo.UnitType.Berserker:
                unitSprites[i].spriteName = "UiPortraitCharBerserker";
                break;
            case UnitInfo.UnitType.Juggernaut:
                unitSprites[i].spriteName = "UiPortraitCharJuggernaut";
                break;
            case UnitInfo.UnitType.ShieldMaiden:
                unitSprites[i].spriteName = "UiPortraitCharShieldMaiden";
                break;
            case UnitInfo.UnitType.WarBringer:
                unitSprites[i].spriteName = "UiPortraitCharWarbringer";
                break;
        }

        UpdateFrame(unit.Level, i);
    }

    /// <summary>
    /// Levels 1–3 use basic frames, 4–6 silver, 7–9 gold and 10 diamond; any other level leaves the
    /// frame as it is.
    /// </summary>
    void UpdateFrame(int level, int i)
    {
        switch (level)
        {
            case 1:
                unitFrames[i].spriteName = "UiPortraitFrameBasicNiveau1";
                break;
            case 2:
                unitFrames[i].spriteName = "UiPortraitFrameBasicNiveau2";
                break;
            case 3:
                unitFrames[i].spriteName = "UiPortraitFrameBasicNiveau3";
                break;
            case 4:
                unitFrames[i].spriteName = "UiPortraitFrameSilverNiveau1";
                break;
            case 5:
                unitFrames[i].spriteName = "UiPortraitFrameSilverNiveau2";
                break;
            case 6:
                unitFrames[i].spriteName = "UiPortraitFrameSilverNiveau3";
                break;
            case 7:
                unitFrames[i].spriteName = "UiPortraitFrameGoldNiveau1";
                break;
            case 8:
                unitFrames[i].spriteName = "UiPortraitFrameGoldNiveau2";
                break;
            case 9:
                unitFrames[i].spriteName = "UiPortraitFrameGoldNiveau3";
                break;
            case 10:
                unitFrames[i].spriteName = "UiPortraitFrameDiamond";
                break;
        }
    }

    /// <summary>
    /// Every unit in the battle gets the same amount per frame; lastStep is decided once, so on the
    /// final frame each unit gets the same remainder.
    /// </summary>
    void GiveExpToUnits()
    {
        bool lastStep = expLeft - speed < 0;
        List<UnitInfo> units = StaticInfo.GetUnitsInBattle();
        for (int i = 0; i < units.Count; i++)
        {
            int prevLevel = units[i].Level;
            units[i].ExperiencePoints += (lastStep) ? expLeft : speed;
            // The frame and label change only when the level rose during this add.
            if (units[i].Level > prevLevel)
            {
                UpdateFrame(units[i].Level, i);
                unitLevelLabels[i].text = units[i].Level.ToString();
            }
            unitLevels[i].sliderValue
                = ((float)units[i].ExperiencePoints / (float)units[i].GetXPRequiredTolevel(units[i].Level + 1));
        }

        expLeft -= (lastStep) ? expLeft : speed;
        if (expLeft <= 0)
        {
            stage++;
        }

    }

    /// <summary>
    /// Saves units first, then player progress, and advances the stage; OnClick also calls it
    /// before leaving.
    /// </summary>
    private void SaveData(bool wasTutorial = false)
    {
        StaticInfo.SaveUnits(wasTutorial);
        PlayerProgress.SaveData();
        stage++;
    }

    void ShowButton(bool shouldShow = true)
    {
        buttonObject.SetActive(shouldShow);
    }

    /// <summary>
    /// Any tap anywhere skips ahead through GiveInstantXP; only a tap on the button also saves and
    /// returns to the world map.
    /// </summary>
    void OnClick(TouchGesture tg)
    {
        if (tg.gestureType == GestureType.Tap)
        {
            GiveInstantXP();
            if (tg.gameObject == buttonObject)
            {
                AudioManager.Play(AudioName.Effects_Button);
                // A second call continues the skip: if the first call moved stage to 3, this one
                // grants unit experience and moves to 5.
                GiveInstantXP();
                SaveData(PlayerProgress.instance.BattleScene == "Tutorial");
                SceneManager.instance.ChangeScene("WorldMap");
            }
        }
    }

    /// <summary>
    /// Maps each new player level to the unlocks it grants. Levels outside 2–15 grant nothing, and
    /// a type can be granted at several levels, such as Unit_Archer at 3, 5, 7 and 9.
    /// </summary>
    void LevelUpBuffs(int level)
    {
        switch (level)
        {
            case 2:
                Unlocks.instance.AddUnlock(UpgradeType.Class_ShieldMaiden);
                Unlocks.instance.AddUnlock(UpgradeType.GlobalBoost);
                break;
            case 3:
                Unlocks.instance.AddUnlock(UpgradeType.Class_Juggernaut);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Archer);
                break;
            case 4:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Berserker);
                break;
            case 5:
                Unlocks.instance.AddUnlock(UpgradeType.Class_Warbringer);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Archer);
                Unlocks.instance.AddUnlock(UpgradeType.GlobalBoost);
                break;
            case 6:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Berserker);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_ShieldMaiden);
                break;
            case 7:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Archer);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Warbringer);
                break;
            case 8:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Juggernaut);
                Unlocks.instance.AddUnlock(UpgradeType.GlobalBoost);
                break;
            case 9:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Archer);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_ShieldMaiden);
                break;
            case 10:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Berserker);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Warbringer);
                break;
            case 11:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Juggernaut);
                Unlocks.instance.AddUnlock(UpgradeType.GlobalBoost);
                break;
            case 12:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_ShieldMaiden);
                break;
            case 13:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Juggernaut);
                break;
            case 14:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Juggernaut);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Warbringer);
                Unlocks.instance.AddUnlock(UpgradeType.GlobalBoost);
                break;
            case 15:
                Unlocks.instance.AddUnlock(UpgradeType.Unit_ShieldMaiden);
                Unlocks.instance.AddUnlock(UpgradeType.Unit_Warbringer);
                break;
        }
    }

    /// <summary>
    /// Finishes the current counting at once. Before stage 1 the whole reward goes to the player,
    /// and in stage 1 only the rest; both jump to stage 3, so unit counting still runs. In stages
    /// 2–3 units get the full reward, in stage 4 the rest, and both jump to stage 5. From stage 5
    /// on it does nothing.
    /// </summary>
    void GiveInstantXP()
    {
        if (stage < 1)
        {
            PlayerProgress.instance.ExpCurrent += StaticInfo.xpToGive;
            PlayerProgress.instance.Gold += StaticInfo.goldToGive;
            // expLeft and goldLeft are not cleared here; ReadyCharacters reloads expLeft when
            // stage 3 runs.
            stage = 3;
        }
        else if (stage == 1)
        {
            PlayerProgress.instance.ExpCurrent += expLeft;
            PlayerProgress.instance.Gold += goldLeft;
            stage = 3;
        }
        else if (stage > 1 && stage < 4)
        {
            if (StaticInfo.mission != 0)
                foreach (UnitInfo unit in StaticInfo.GetUnitsInBattle())
                {
                    unit.ExperiencePoints += StaticInfo.xpToGive;
                }
            stage = 5;
        }
        else if (stage == 4)
        {
            if (StaticInfo.mission != 0)
                foreach (UnitInfo unit in StaticInfo.GetUnitsInBattle())
                {
                    unit.ExperiencePoints += expLeft;
                }
            stage = 5;
        }
    }
}
