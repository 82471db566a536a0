using UnityEngine.Assertions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-object side of a unit. Most properties forward to the UnitInfo in data, so once LoadUnit
/// swaps data they all read and write the new object.
/// </summary>
public class BaseUnit : MonoBehaviour
{
    [SerializeField]
    private UnitInfo.Teams startTeam;

    protected UnitInfo data;
    [HideInInspector]
    public AnimationHandler animationHandler;

    [HideInInspector]
    public UnitInfo loadInfo;

    /// <summary>
    /// These are shared by every unit. The first Awake loads them and later units reuse the loaded
    /// prefabs.
    /// </summary>
    private static GameObject enemyDeathParticle;
    private static GameObject friendlyDeathParticle;

    /// <summary>
    /// The definition of the delegates, that can be used for the delegates.
    /// </summary>
    public delegate void OnMoveComplete(BaseUnit u);
    public delegate void OnAttackComplete(BaseUnit u);

    /// <summary>
    /// Invoked when the unit completed moving
    /// </summary>
    public List<OnMoveComplete> OnMoveCompleteDelegates = new List<OnMoveComplete>();

    /// <summary>
    /// Invoked when the unit has attacked an ability
    /// </summary>
    public List<OnAttackComplete> OnAttackCompleteDelegates = new List<OnAttackComplete>();

    [HideInInspector]
    public bool loadPosition = true;

    [HideInInspector]
    protected List<Attribute> AllAttributes = new List<Attribute>();

    protected int healthPerLevel = 1;

    #region Unit info
    private Transform myTransform;
    private void Awake()
    {
        if( enemyDeathParticle == null )
        {
            enemyDeathParticle = Resources.Load<GameObject>("deathDisappearanceEffectEnemy_grp");
        }

        if( friendlyDeathParticle == null )
        {
            friendlyDeathParticle = Resources.Load<GameObject>("deathDisappearanceEffectFriendly_grp");
        }

        this.myTransform = this.transform;

        UnitInfo.UnitType uType;
        // The unit type comes from the runtime subclass. Any subclass not listed here is recorded
        // as StandardUnit.
        if (this is Archer)
        {
            uType = UnitInfo.UnitType.Archer;
        } 
        else if(this is Berserker)
        {
            uType = UnitInfo.UnitType.Berserker;
        }
        else if(this is Juggernaut)
        {
            uType = UnitInfo.UnitType.Juggernaut;
        }
        else if(this is ShieldMaiden)
        {
            uType = UnitInfo.UnitType.ShieldMaiden;
        }
        else if(this is WarBringer)
        {
            uType = UnitInfo.UnitType.WarBringer;
        }
        else
        {
            uType = UnitInfo.UnitType.StandardUnit;
        }

        // Each unit gets a fresh ID here, but LoadUnit may later replace this whole UnitInfo, ID
        // included.
        data = new UnitInfo( IDManager.GetUnitID(), uType );
        data.myTeam = startTeam;
        data.myUnit = this;

        animationHandler = gameObject.GetComponent<AnimationHandler>();
    }
    public void SpawnDeathParticles()
    {
        // If either prefab failed to load, no particle is spawned for either team.
        if( enemyDeathParticle != null && friendlyDeathParticle != null )
        {
            if( MyTeam == UnitInfo.Teams.Friendly )
            {
                Instantiate(friendlyDeathParticle, gameObject.transform.position + new Vector3(0f,0.5f,-0.5f), Quaternion.identity);
            }
            else
            {
                Instantiate(enemyDeathParticle, gameObject.transform.position + new Vector3(0f,0.5f,-0.5f), Quaternion.identity);
            }
        }
    }
    private void Start()
    {
        // Initialization runs before registration and before loading, so a loadInfo replaces the
        // generated name, attributes and abilities.
        OnUnitInit();
        UnitManager.RegisterUnit(data);
        if (loadInfo != null)
        {
            LoadUnit(loadInfo, loadPosition);
            // A loaded unit starts with its turn-reset attributes refreshed and its passive
            // abilities run once.
            OnTeamTurnStart();
        }

        Singleton<HealthBars>.instance.SpawnHealthBar(this);

        // Paired with the unsubscribe in OnDestroy; a destroyed unit left subscribed would still
        // receive win events.
        BattlefieldInteractions.TeamWinEvent += OnTeamWin;
    }

    private void OnDestroy()
    {
        BattlefieldInteractions.TeamWinEvent -= OnTeamWin;
    }

    /// <summary>
    /// When the entire team wins, all the units on that team will play a victory sound
    /// </summary>
    /// <param name="team"></param>
    private void OnTeamWin(UnitInfo.Teams team)
    {
        // Only units of the winning team play a sound. StandardUnit has no case and stays silent.
        if( MyTeam == team )
        {
            switch( MyType )
            {
                case UnitInfo.UnitType.Archer:
                    AudioManager.Play(AudioName.Archer_Laugh);
                    break;
                case UnitInfo.UnitType.Berserker:
                    AudioManager.Play(AudioName.Berserker_Laugh);
                    break;
                case UnitInfo.UnitType.Juggernaut:
                    AudioManager.Play(AudioName.Juggernaut_Laugh);
                    break;
                case UnitInfo.UnitType.ShieldMaiden:
                    AudioManager.Play(AudioName.Shieldmaiden_Laugh);
                    break;
                case UnitInfo.UnitType.WarBringer:
                    AudioManager.Play(AudioName.Warbringer_Laugh);
                    break;
                default:
                    break;
            }
        }
    }

    #endregion

    #region Gettters / Setters

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <value>
    /// The data.
    /// </value>
    public UnitInfo unitInfo
    {
        get
        {
            return data;
        }
    }

    public Attribute Health
    {
	    get 
	    { 
            return data.Health; 
        }
	    set 
        { 
            data.Health = value;
        }
    }

    public Attribute ActionPoints
    {
	    get 
	    { 
            return data.ActionPoints; 
        }
	    set 
        { 
            data.ActionPoints= value; 
        }
    }

    public Attribute Armor
    {
	    get 
	    { 
            return data.Armor; 
        }
	    set 
        {
            data.Armor= value;
        }
    }

    public Attribute Shield
    {
	    get 
	    { 
            return data.Shield; 
        }
	    set 
        {
            data.Shield= value;
        }
    }

    public Attribute Arrows
    {
	    get 
	    { 
            return data.Arrows; 
        }
	    set 
        {
            data.Arrows= value; 
        }
    }

    public string UnitName
    {
	    get 
	    { 
            return data.unitName; 
        }
	    set 
        { 
            data.unitName = value; 
        }
    }

    public string NickName
    {
	    get 
	    { 
            return data.nickName; 
        }
	    set 
        { 
            data.nickName = value; 
        }
    }

    protected int Level
    {
	    get 
	    { 
            return data.Level; 
        }
	    set 
        { 
            data.Level = value; 
        }
    }

    public ActiveAbility NormalAttack
    {
	    get 
	    { 
            return data.normalAttack; 
        }
	    set 
        { 
            data.normalAttack = value; 
        }
    }

    protected int ExperiencePoints
    {
	    get 
	    { 
            return data.ExperiencePoints; 
        }
	    set 
        { 
            data.ExperiencePoints = value; 
        }
    }

    public int ID
    {
	    get 
	    { 
            return data._id; 
        }
    }

    [HideInInspector]
    protected BaseTile tile;
    
    protected BaseTile Tile
    {
	    get 
	    { 
            return tile; 
        }
	    set 
        { 
            // The setter dereferences the new tile, so null must not be assigned through it.
            // DetachFromTile writes the field directly for that reason.
            tile = value;
            data.xCoord = tile.GetPosition().GetX();
            data.yCoord = tile.GetPosition().GetY();
        }
    }

    public List<ActiveAbility> ActiveAbilities
    {
	    get 
	    { 
            return data.activeAbilities; 
        }
	    set 
        { 
            data.activeAbilities = value; 
        }
    }

    public List<PassiveAbility> PassiveAbilities
    {
	    get 
	    { 
            return data.passiveAbilities; 
        }
	    set 
        { 
            data.passiveAbilities = value; 
        }
    }

    public bool ControlledByAI
    {
	    get 
	    { 
            return data.controlledByAI; 
        }
	    set 
        { 
            data.controlledByAI = value; 
        }
    }

    public bool InBattle
    {
	    get 
	    { 
            return data.inBattle; 
        }
	    set 
        { 
            data.inBattle = value; 
        }
    }

    public UnitInfo.Teams MyTeam
    {
	    get 
	    { 
            return data.myTeam; 
        }
	    set 
        { 
            data.myTeam = value; 
        }
    }

    protected UnitInfo.HealthStatus HealthStatus
    {
	    get 
	    { 
            return data.healthStatus; 
        }
	    set 
        { 
            data.healthStatus = value; 
        }
    }

    public UnitInfo.UnitType MyType
    {
	    get 
	    { 
            return data.type; 
        }
    }
    #endregion

    protected bool isFemale;

    /// <summary>
    /// This is used to load the information from a file and set it as the current
    /// unit data
    /// </summary>
    /// <param name="uInfo">The info to load from</param>
    public void LoadUnit(UnitInfo uInfo, bool loadPosition)
    {
        // The old data is unregistered before it is replaced, so the manager does not keep the
        // discarded UnitInfo.
        UnitManager.UnRegisterUnit(data);
        //loadinfo specifies no abilities, so the current abilities are kept
        if (uInfo.activeAbilities.Count == 0)
        {
            uInfo.activeAbilities = data.activeAbilities;
        }
        data = uInfo;
        data.myUnit = this;

        UnitManager.RegisterUnit(data);

        // AllAttributes must hold the same objects as data, or turn and battle resets would act on
        // the old attributes.
        AllAttributes.Clear();
        AllAttributes.Add(data.Health);
        AllAttributes.Add(data.ActionPoints);
        AllAttributes.Add(data.Armor);
        AllAttributes.Add(data.Shield);
        if (loadPosition)
        {
            BattlefieldInstance battlefieldInstance = BattlefieldInstance.GetBattlefieldInstance();

            BaseTile tileAtPosition = battlefieldInstance.GetTile(new TPosition(data.xCoord,data.yCoord));

            if (!object.ReferenceEquals(tileAtPosition, null))
            { 
            // Tile is expected to be set by MoveUnitToTile here, because the next line reads it.
            tileAtPosition.MoveUnitToTile(this, true);
            this.transform.position = Tile.transform.position;
            }
        }
    }

    /// <summary>
    /// Used when battle is over and someone has died and gets xp
    /// handled here.
    /// </summary>
    public void giveXP( int xpGiven )
    {
        // Units at level 10 or higher get no XP. One large reward below 10 can still carry the
        // loop past 10.
        if (Level >= 10)
        {
            return;
        }
        // Each passive ability may change the reward, in list order, and each sees the previous
        // result.
        foreach( PassiveAbility ability in PassiveAbilities )
        {
            xpGiven = ability.OnRewardedXP(GetTile(), xpGiven);
        }
        ExperiencePoints += xpGiven;

        // Each pass uses the requirement of the level just reached, since OnLevelUp raises Level.
        // With a requirement of 100 at each level, 250 XP gives two level-ups and leaves 50. The
        // loop ends only while the requirement stays positive.
        while (ExperiencePoints >= data.GetXPRequiredTolevel(Level))
        {
            ExperiencePoints -= data.GetXPRequiredTolevel(Level);
            OnLevelUp(Level, Level + 1);
        }
    }
    /// <summary>
    /// Levels the character up and raises health etc
    /// </summary>
    public void OnLevelUp(int prev_level, int new_level)
    {
        // Equal levels are rejected too, so a call that gets past this always raises Level.
        if (new_level <= prev_level)
        {
            Debug.LogError("Error!! A unit levelled down: " + prev_level + " to " + new_level);
            return;
        }

        Level = new_level;

        // No sound plays in the tutorial or when there is no battlefield interactions object.
        if (BattlefieldInteractions.GetBattlefieldInteractions() != null && !BattlefieldInteractions.GetBattlefieldInteractions().Tutorial)
        {
            AudioManager.Play(AudioName.Effects_LevelUp);
        }

        // Every level gained is applied, not just the last. Level 10 gives one action point and no
        // health, and levels past 10 give one health each. Below 10, a level gives healthPerLevel
        // health only if it unlocks no active ability. A Juggernaut going from 8 to 10 gains 2
        // health at 9 (if nothing unlocks there) and 1 action point at 10.
        for (int i = prev_level + 1; i <= new_level; i++)
        {
            if (i == 10)
            {
                ActionPoints.AddBaseValue(1);
            }
            else if (i > 10)
            {
                Health.AddBaseValue(1);
            }
            else if (!UnlocksNewAbilityAtLevel(i))
            {
                Health.AddBaseValue(healthPerLevel);
            }
        }
    }

    protected virtual void OnFallen()
    {
        HealthStatus = UnitInfo.HealthStatus.Fallen;
        // Clearing passives keeps them from reacting to later turn or damage events on a fallen
        // unit.
        PassiveAbilities.Clear();
        data.fallen = true;
        DetachFromTile();
    }
    #region Event notifications
    /// <summary>
    /// Called each time a new player turn starts
    /// </summary>
    public virtual void OnTeamTurnStart()
    {
        // The turn reset below will change action points, so the cached reachable tiles would be
        // stale.
        if (ActionPoints.GetValue() != ActionPoints.GetBaseValue())
        {
            cacheAccessibleTiles = null;
        }
        foreach (Attribute attribute in AllAttributes)
        {
            attribute.OnMyPlayerTurn();
        }

        //copy is made since unit tile may be set to null during the foreach loop
        List<PassiveAbility> tempPABuffer = new List<PassiveAbility>(PassiveAbilities);
        // Enumerating a copy also lets abilities add or remove passives during the loop, which a
        // List enumerator would reject.
        foreach (PassiveAbility ability in tempPABuffer)
        {
            ability.OnTeamTurnStart(GetTile());
        }
        // Passive abilities may have changed action points again, so the cache is checked a second
        // time.
        if (ActionPoints.GetValue() != ActionPoints.GetBaseValue())
        {
            cacheAccessibleTiles = null;
        }
    }

    public virtual void OnTeamTurnEnd()
    {
        //copy is made since unit tile may be set to null during the foreach loop
        List<PassiveAbility> tempPABuffer = new List<PassiveAbility>(PassiveAbilities);
        // This iterates over a copy, for the same reasons as in OnTeamTurnStart.
        foreach (PassiveAbility ability in tempPABuffer)
        {
            ability.OnTeamTurnEnd(GetTile());
        }
    }
    public virtual void OnBeginAttack(BaseAbility ability)
    {
    }
    public virtual void OnCompleteAttack(BaseAbility ability)
    {
        // Count is read on each pass, so delegates added during a callback also run.
        for (int i = 0; i < OnAttackCompleteDelegates.Count; i++)
            OnAttackCompleteDelegates[i](this);


    }
    /// <summary>
    /// This is called when unit is attacking someone.
    /// </summary>
    public virtual int DoInflictDamage(BaseTile target, ActiveAbility ability)
    {
        OnBeginAttack(ability);
        BattlefieldInteractions bInt = BattlefieldInteractions.GetBattlefieldInteractions();
        bool critical_hit = false;

        // These values are percentages. Range(0, 100) yields 0 to 99, so friendly units crit on 7
        // in 100 rolls and enemies on 4 in 100. No crits happen in the tutorial. This method
        // requires a battlefield interactions object.
        int critical_hit_chance = 7;
        if (this.GetTeam() == UnitInfo.Teams.Enemy)
        {
            critical_hit_chance = 4;
        }

        if (!bInt.Tutorial && ability.CanCrit(GetTile(), target) && UnityEngine.Random.Range(0, 100) < critical_hit_chance)
            critical_hit = true;

        int damageToInflict = ability.GetDamage(GetTile(), target, critical_hit);

        // This looks at the point mirrored through the unit, so forward ends up pointing away from
        // the target. Navigate turns the same way.
        transform.LookAt(transform.position + (transform.position - target.transform.position));

        //Asks the abilities about the damage that should be considered
        foreach (PassiveAbility p in PassiveAbilities)
        {
            damageToInflict = p.OnInflictDamage(GetTile(), target, ability, damageToInflict);
        }

        // Zero damage still fires the attack-complete delegates, but the defender is never told.
        if (damageToInflict == 0)
        {
            OnCompleteAttack(ability);
            return 0;
        }

        //Its possible that the ability changed the target
        if (target.HasAttackableUnit())
        {
            BaseUnit finalTarget = target.GetUnit();

            // Defender passives iterate over a copy, so a redirect can't break enumeration.
            // finalTarget changes only when a passive reports a redirect.
            List<PassiveAbility> tempPABuffer = new List<PassiveAbility>(finalTarget.PassiveAbilities);
            foreach (PassiveAbility p in tempPABuffer)
            {
                //Gives an opportunity to change the target
                if (p.OnPreDamageTaken(ref target, GetTile(), ability, damageToInflict))
                {
                    finalTarget = target.GetUnit();
                }
            }

            // The returned value is the damage after the defender's own reductions. It is 0 when
            // the target tile holds no attackable unit.
            damageToInflict = finalTarget.OnDamageTaken(damageToInflict, GetTile(), ability, critical_hit);
        }
        OnCompleteAttack(ability);

        return damageToInflict;
    }
    /// <summary>
    /// This is invoked when the unit has received damage.
    /// The damage is calculated automatically with all passive abilities,
    /// then the shield may block it and the armor may halve it
    /// </summary>
    /// <param name="damageTaken">Damage before passive issues</param>
    /// <returns>The final damage that should be inflicted</returns>
    public virtual int OnDamageTaken(int damageTaken, BaseTile damageCauser, ActiveAbility ability, bool critical_hit = false)
    {
        // Fallen and dead units take no damage and trigger no animations.
        if (IsFallen() || IsDead())
        {
            Debug.LogError("Attacked a fallen / dead unit");
            return 0;
        }
        // Order matters: passives first, then the shield block, then armor halving, then the hit
        // itself. Any passive that brings damage to zero ends the hit at once.
        foreach (PassiveAbility p in PassiveAbilities)
        {
            damageTaken = p.OnDamageTaken(GetTile(), damageCauser, ability, damageTaken);
            if (damageTaken == 0)
                return 0;
        }

        BattlefieldInteractions bInt = BattlefieldInteractions.GetBattlefieldInteractions();
        bool is_tutorial = (bInt != null && bInt.Tutorial);

        int level = GetLevel();
        int shield_value = 0;

        // Block chance grows with level only when some shield is present: 5, then 10 from level 4,
        // then 15 from level 7.
        if (Shield.GetValue() > 0)
        {
            shield_value = 5;
        }

        if (level >= 4 && shield_value > 0)
        {
            shield_value = 10;
        }
        if (level >= 7 && shield_value > 0)
        {
            shield_value = 15;
        }

        // Range(0, 101) yields 0 to 100, so a shield value of 5 blocks on 5 of 101 rolls. A block
        // skips armor, the hit and the status change.
        if (!is_tutorial && !ability.IgnoresShield(damageCauser, GetTile()) && shield_value > UnityEngine.Random.Range(0,101) )
        {
            AbilityAnimations.PushCharacterAnimation(this, "shield_block");
            AbilityAnimations.PushUnitTextAnimation(this, RCLocalization.GetString(RCLocalization.RCLocalizationInput.Event_Unit_Shielded));
            AbilityAnimations.PushSleepAnimation( .4f, false, true );
            return 0;
        }
        

        // Critical hits bypass armor but not the shield. Armor 3 halves damage when the roll is 0
        // to 30, which is 31 of 101 rolls. Armor 10 or more always halves.
        if (!is_tutorial && !critical_hit && !ability.IgnoresArmor(damageCauser, GetTile()) && Armor.GetValue() > 0 && Armor.GetValue() * 10 >= UnityEngine.Random.Range(0, 101))
        {
            AbilityAnimations.PushUnitTextAnimation(this, RCLocalization.GetString(RCLocalization.RCLocalizationInput.Event_Unit_Armor));
            AbilityAnimations.PushSleepAnimation(.4f, false, true);
            // This rounds up: 7 becomes 4 and 1 stays 1, so armor never reduces damage to zero.
            damageTaken = Mathf.CeilToInt( damageTaken * 0.5f );
        }

        if (critical_hit)
        {
            AbilityAnimations.PushUnitTextAnimation(this, RCLocalization.GetString(RCLocalization.RCLocalizationInput.Event_Unit_Critical), Color.yellow);
            AbilityAnimations.PushSleepAnimation(.4f, false, true);
        }
       
        Health.Subtract(damageTaken);
        AbilityAnimations.PushParticleEffectAnimation(this, "generalCharacterEffects_grp/hitEffect" + GetTeam());
        AbilityAnimations.PushDamageAnimation(this, damageTaken);

        // Reaching zero or below marks the unit fallen, not dead. Dead is never set here.
        if (Health.GetValue() <= 0)
        {
            AbilityAnimations.PushCharacterAnimation(this, "death");
            OnFallen();
        }
        else if (Health.ValueIsModified())
        {
            if (ability.ImpactCausesFallDownAnimation())
            {
                AbilityAnimations.PushCharacterAnimation(this, "response_special" );
            }
            else
            {
                AbilityAnimations.PushCharacterAnimation(this, "response");
            }

            // Wounded is set only when Health reports a modified value.
            HealthStatus = UnitInfo.HealthStatus.Wounded;
        }

        return damageTaken;
    }
    /// <summary>
    /// This kills the unit
    /// </summary>
    public void Die()
    {
        // Detach first so the tile no longer references the destroyed unit.
        DetachFromTile();
        Destroy(gameObject);
    }
    /// <summary>
    /// Called when battle has ended.
    /// </summary>
    public void OnBattleOver(int xp)
    {
        // Battle-end resets run for every unit. XP goes only to units whose health is not exactly
        // zero.
        foreach (Attribute attribute in AllAttributes)
        {
            attribute.OnBattleOver();
        }

        if (Health.GetValue() != 0)
        {
            giveXP(xp);
        }
    }
    #endregion

    #region Initialization of magic
    /// <summary>
    /// Inits all the attributes of the Unit and sets them.
    /// </summary>
    protected virtual void OnUnitInit()
    {
        // Subclasses set isFemale before calling this, since the name is generated from it.
        UnitName = NameGenerator.GetName(NameGenerator.NameGenerator_Type.Random, isFemale);

        InitAllAttributes();

        InitAbilities();

        NickName = "No nickname";
    }
    /// <summary>
    /// Initializes the abilities, normal attakc will be added so also passive abilities
    /// </summary>
    protected virtual void InitAbilities()
    {
		NormalAttack = new StandardAttack(this);
    }

    /// <summary>
    /// Inits the attributes.
    /// </summary>
    protected virtual void InitAttributes()
    {
        // Health has no reset condition, so damage persists across turns. Action points, armor and
        // shield use the Turn reset.
        Health = new Attribute(
            RCLocalization.RCLocalizationInput.Attribute_Health,
            Balancing.Units().GetCommonUnitAttributes(this).Health,
            Attribute.ResetCondition.None,
            0);
        ActionPoints = new Attribute(
            RCLocalization.RCLocalizationInput.Attribute_ActionPoints,
            Balancing.Units().GetCommonUnitAttributes(this).ActionPoints,
            Attribute.ResetCondition.Turn,
            -1);
        Armor = new Attribute(
            RCLocalization.RCLocalizationInput.Attribute_Armor,
            Balancing.Units().GetCommonUnitAttributes(this).Armor,
            Attribute.ResetCondition.Turn,
            0);
        Shield = new Attribute(
            RCLocalization.RCLocalizationInput.Attribute_Shield,
            Balancing.Units().GetCommonUnitAttributes(this).Shield,
            Attribute.ResetCondition.Turn,
            0);

        // Zero base health is only logged; the unit still spawns.
        if (Health.GetBaseValue() == 0)
        {
            Debug.LogError("Warning! Unit spawned with 0 health!!");
        }
    }
    /// <summary>
    /// Inits all attributes and adds them to the list
    /// </summary>
    protected virtual void InitAllAttributes()
    {
        // AllAttributes must hold these same objects. LoadUnit rebuilds the list when data is
        // replaced.
        InitAttributes();
        AllAttributes.Add(Health);
        AllAttributes.Add(ActionPoints);
        AllAttributes.Add(Armor);
        AllAttributes.Add(Shield);
    }
    #endregion
    /// <summary>
    /// Detaches the unit from its tile.
    /// </summary>
    public void DetachFromTile()
    {
        // Does nothing when the unit has no tile, so a second call has no effect.
        if (object.ReferenceEquals(Tile, null))
            return;

        Tile.DetachUnit();
        // The field is cleared directly because the Tile setter would dereference null.
        tile = null;
    }

    public void SetTile(BaseTile t)
    {
        // A unit already on a tile ignores this call, so detach it first to move it.
        if (!object.ReferenceEquals(Tile, null))
            return;

        Tile = t;
    }

    public bool IsFriendly(BaseUnit u)
    {
        // This compares teams only, so a unit counts as friendly to itself.
        return (MyTeam == u.MyTeam);
    }

    public UnitInfo.Teams GetTeam()
    {
        return MyTeam;
    }

    public bool IsAIControlled()
    {
        return ControlledByAI;
    }
    public BaseTile GetTile()
    {
        return Tile;
    }

    public bool IsFallen()
    {
        return (HealthStatus == UnitInfo.HealthStatus.Fallen);
    }

    public bool IsDead()
    {
        return (HealthStatus == UnitInfo.HealthStatus.Dead);
    }

    public bool IsWounded()
    {
        return (HealthStatus == UnitInfo.HealthStatus.Wounded);
    }

    public int GetLevel()
    {
        return Level;
    }

    public void AddPassiveAbility(PassiveAbility p)
    {
        if (IsFallen())
        {
            Debug.LogError("Cannot add passive ability, unit is dead");
            return;
        }

        PassiveAbilities.Add(p);
        AbilityAnimations.PushUnitTextAnimation(this, RCLocalization.GetString(p.abilityName));
        AbilityAnimations.PushPassiveAbilityParticle(this, p);
    }

    public void RemovePassiveAbility(PassiveAbility p)
    {
        PassiveAbilities.Remove(p);
    }

    public int GetMoveToPathCost(List<BaseTile> targets)
    {
        int cost = 0;
        // Paths include the starting tile, and the cost sums each consecutive pair. A three-tile
        // path costs two steps; an empty or single-tile path costs 0.
        for (int i = 1; i < targets.Count; i++)
            cost += targets[i - 1].GetCostBetweenTwoTouchingTiles(targets[i]);

        return cost;
    }

    public bool HasEnoughActionPointsToMoveTo(List<BaseTile> targets)
    {
        if (object.ReferenceEquals(targets, null))
            return false;

        return (ActionPoints.GetValue() >= GetMoveToPathCost(targets));
    }

    private List<BaseTile> cacheAccessibleTiles;
    /// <summary>
    /// Gets the total accessibletiles with the unit, including unit count and unit obstacles.
    /// This takes time, so use it wisely.
    /// </summary>
    /// <returns></returns>
    public List<BaseTile> GetAcessibleTiles()
    {
        // An empty result is never served from the cache, so a unit with nothing reachable
        // recomputes on every call. A cache hit returns the cached list itself.
        if( cacheAccessibleTiles != null && cacheAccessibleTiles.Count > 0 )
        {
            return cacheAccessibleTiles;
        }

        List<BaseTile> accessibleTiles = new List<BaseTile>();
        List<BaseTile> checkedTiles = new List<BaseTile>();
        BattlefieldInstance battlefieldInstance = BattlefieldInstance.GetBattlefieldInstance();

        // This uses Unity's object bool test, which is also false for a destroyed instance.
        if ( !battlefieldInstance ) 
        {
            return accessibleTiles;
        }

        // After EndUnitTurn this is -1, so the loop below never runs and nothing is reachable. The
        // unit must be on a tile here.
        int cap = ActionPoints.GetValue();

        //Retrieve a big bag of possible tiles.
        List<BaseTile> allPossibleTiles = battlefieldInstance.GetTilesInRadius( this.GetTile().GetPosition(), cap );


        checkedTiles.Clear();
        // Pass i considers unchecked tiles at distance i or more, so farther tiles are pathfound
        // first. Each tile is pathfound at most once.
        for( int i = cap; i > 0; i-- )
        {
            //Order from higher distance to lower distance, the reason being, far away tiles are the least likely to be obstructed.
            foreach (BaseTile targetTile in allPossibleTiles)
            {
                if (checkedTiles.Contains(targetTile))
                {
                    continue;
                }

                if( targetTile.GetDistance(GetTile()) < i )
                {
                    continue;
                }

                checkedTiles.Add(targetTile);

                List<BaseTile> path = GetAStarPath(targetTile);

                if (path == null)
                {
                    //No path to this tile.
                    continue;
                }

                if (!HasEnoughActionPointsToMoveTo(path))
                {
                    //Not enough to reach this tile.
                    continue;
                }

                accessibleTiles.Add(targetTile);

                //Also might as well include tiles on the way to our destination, since they are with-in reach.
                foreach (BaseTile t in path)
                {
                    // Every tile on an affordable path costs no more than the whole path, so it is
                    // added without a search of its own.
                    if (checkedTiles.Contains(t))
                    {
                        continue;
                    }

                    if (t == GetTile())
                    {
                        //We don't including our tile (where the unit is already on).
                        continue;
                    }

                    accessibleTiles.Add(t);
                    checkedTiles.Add(t);
                }
            }
        }
        // The cache holds a copy, so callers changing the list returned from this miss don't
        // affect it.
        cacheAccessibleTiles = new List<BaseTile>(accessibleTiles);
        return accessibleTiles;
    }
    protected List<BaseTile> GetAStarPath(BaseTile target)
    {
        return AStarNavigation.AStarPath(GetTile(),target,BattlefieldInstance.GetBattlefieldInstance(), this);
    }
    public bool HasEnoughActionPointsToMoveTo(BaseTile target)
    {
        return HasEnoughActionPointsToMoveTo(GetAStarPath(target));
    }
    public bool CanMoveTo(BaseTile target, bool checkOnly = false)
    {
        // The tile's own permission is always checked, even with checkOnly.
        if (!target.CanUnitMoveToTile(this))
        {
            return false;
        }

        // checkOnly skips the ended-turn and action point checks, leaving only tile permission and
        // path existence.
        if (!checkOnly && HasEndedTurn())
        {
            return false;
        }

        List<BaseTile> path = GetAStarPath(target);

        if (path == null)
        {
            return false;
        }

        if (!checkOnly && !HasEnoughActionPointsToMoveTo(path))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// finds out if the level contains an ability that unlocks at this level
    /// </summary>
    /// <param name="lvl">the level the unit has reached</param>
    /// <returns>true if the level unlocks new ability, false if not</returns>
    protected bool UnlocksNewAbilityAtLevel(int lvl)
    {
        //lets go thru all active abilities
        foreach (ActiveAbility a in ActiveAbilities)
        {
            //did one of them unlock with this level?
            if (a.UnlocksAtLevel(lvl))
            {
                //no need to do anything else, unit has at least one ability unlocked
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// This ends the units clicking moving and attacking. Call it on every turn!
    /// </summary>
    public void EndUnitTurn()
    {

        // This requires a battlefield interactions object.
        data.roundNumber = BattlefieldInteractions.GetBattlefieldInteractions().currentTurn;
        // Negative action points are the ended-turn marker read by HasEndedTurn.
        ActionPoints.SetValue(-1);
        cacheAccessibleTiles = null;
        if (CharactersInBattle.Instance() != null)
        {
            CharactersInBattle.Instance().UpdateBars();
        }
    }

    public bool HasEndedTurn()
    {
        return (ActionPoints.GetValue() < 0);
    }

    public bool CanAttackAnyoneFromLocation()
    {
        if (!object.ReferenceEquals(NormalAttack, null))
        {
            if (CanAttackAnyoneFromLocation(NormalAttack))
                return true;
        }

        foreach (ActiveAbility ability in ActiveAbilities)
        {
            if (!object.ReferenceEquals(ability, null))
            {
                if (CanAttackAnyoneFromLocation(ability))
                    return true;
            }
        }

        return false;
    }

    public bool CanAttackAnyoneFromLocation(ActiveAbility ability)
    {
        return CanAttackAnyoneFromLocation(GetTile(), ability);
    }

    public bool CanAttackAnyoneFromLocation(BaseTile loc, ActiveAbility ability)
    {
        int range = ability.GetMaxRange();
        // The search radius is never below 2. It only pre-filters candidates; CanUseAbility
        // decides.
        if (range < 2)
            range = 2;

        List<BaseUnit> unitsInRadius = BattlefieldInstance.GetBattlefieldInstance().GetUnitsInRadius(loc.GetPosition(),range);

        // While emulated, ability checks treat this unit as standing on loc. The emulation is
        // cleared after the loop, which has no early return, so every call restores it.
        loc.SetEmulatedUnit(this);

        BaseUnit finalTarget = null;

        foreach (BaseUnit target in unitsInRadius)
        {
            if (IsFriendly(target))
                continue;

            if (!ability.CanUseAbility(loc, target.GetTile()))
                continue;

            finalTarget = target;
            break;
        }

        loc.SetEmulatedUnit(null);

        if (!object.ReferenceEquals(finalTarget, null))
            return true;

        return false;
    }

    /// <summary>
    /// This method is used when an ability wishes to know if a given enemy is within attacking distance
    /// </summary>
    public bool CanAttackSpecificFromLocation(BaseTile loc, ActiveAbility ability, BaseUnit target)
    {
        if (target == null)
        {
            return false;
        }
        int range = ability.GetMaxRange();
        if (range < 2)
            range = 2;

        List<BaseUnit> unitsInRadius = BattlefieldInstance.GetBattlefieldInstance().GetUnitsInRadius(loc.GetPosition(), range);

        // Same emulation pairing as in CanAttackAnyoneFromLocation.
        loc.SetEmulatedUnit(this);

        BaseUnit finalTarget = null;

        foreach (BaseUnit u in unitsInRadius)
        {
            // Only the given target is considered, and it must also be hostile and reachable by
            // the ability.
            if(u != target)
            {
                continue;
            }
            if (IsFriendly(u))
                continue;

            if (!ability.CanUseAbility(loc, u.GetTile()))
                continue;

            finalTarget = u;
            break;
        }

        loc.SetEmulatedUnit(null);
        if (!object.ReferenceEquals(finalTarget, null))
            return true;

        return false;
    }

    /// <summary>
    /// This is used to see if the unit has a certain ability, either as its
    /// normal attack or among its active abilities
    /// </summary>
    /// <param name="ab">Reference to the ability to look for</param>
    /// <returns>if the unit has the ability</returns>
    public bool HasAbility(ActiveAbility ab)
    {
        //check if that ability is the normal attack
        if (object.ReferenceEquals(ab, NormalAttack))
            return true;

        // Abilities are matched by reference, so an equal but separate ability instance is not
        // found.
        foreach (ActiveAbility a in ActiveAbilities)
        {
            if (object.ReferenceEquals(ab, a))
                return true;
        }

        return false;
    }

    #region Base unit movement
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Movement runs once per frame until the queued tiles are used up.
        if (navigationTiles != null && navigationTiles.Count > 0)
            Navigate();
    }

    /// <summary>
    /// The list of tiles that this unit is currently navigating.
    /// </summary>
    private List<BaseTile> navigationTiles = new List<BaseTile>();
    private float navigationSpeed = 6.0f;
    private BaseTile currentNavigation;
    /// <summary>
    /// This handles the movement of the unit.
    /// </summary>
    public void DoMove(List<BaseTile> tiles, bool NoAnimation = false)
    {
        // Action points are paid for the whole path up front, without checking that they suffice.
        // tiles[0] is the starting tile, as in GetMoveToPathCost.
        for (int i = 1; i < tiles.Count; i++)
            ActionPoints.Subtract(tiles[i - 1].GetCostBetweenTwoTouchingTiles(tiles[i]));

        if( NoAnimation == false )
        {
            if (null != animationHandler)
            {
                animationHandler.Play(AnimationHandler.Animations.Walk);
            }
        }

        // Tiles are appended, so a second move queued during navigation runs after the current
        // one.
        navigationTiles.AddRange(tiles);
        cacheAccessibleTiles = null;
    }
    /// <summary>
    /// invoked when the movement has been completed.
    /// </summary>
    public void OnMoveCompleted()
    {
        /**
         * Handle the events that happen when a move is completed.
         *
         * 1) Start an idle animation, if one is available.
         */
        if (null != animationHandler)
        {
            animationHandler.Play(AnimationHandler.Animations.Idle);
        }
        cacheAccessibleTiles = null;
        for (int i = 0; i < OnMoveCompleteDelegates.Count; i++)
            OnMoveCompleteDelegates[i](this);
    }
    /// <summary>
    /// The method that moves the unit across the board.
    /// </summary>
    private void Navigate()
    {
        /**
         * Our current (next) destination is the first tile in the collection.
         */
        if (currentNavigation == null)
            currentNavigation = navigationTiles[0];

        /**
         * If we are at the right tile, remove it from the collection and rotate
         * towards the new current destination; to prepare for the next journey. 
         */
        if (gameObject.transform.position == currentNavigation.transform.position)
        {
            // The first queued tile is usually the one the unit stands on. It is removed at once
            // and movement continues in the same frame.
            navigationTiles.Remove(currentNavigation);

            if (navigationTiles.Count > 0)
            {
                currentNavigation = navigationTiles[0];
                transform.LookAt(transform.position + (transform.position - currentNavigation.transform.position));
            }
            else
            {
                currentNavigation = null;
                // Fired only once, when the last tile is reached.
                this.OnMoveCompleted();
            }
        }

        /**
         * Move towards our current destination.
         */
        if (null != currentNavigation)
        {
            Vector3 currentPos = transform.position;
            Vector3 distanceToTargetVector = currentNavigation.transform.position - currentPos;
            Vector3 normalizedDistanceToTargetVector = Vector3.Normalize(distanceToTargetVector);

            float currentDistanceToTarget = Vector3.Magnitude(distanceToTargetVector);
            // Without a TimeWrapper, each frame assumes 0.05 s. At speed 6 and a delta of 0.05, a
            // step covers 0.3 units.
            float expectedNewDistanceToTarget = currentDistanceToTarget - (navigationSpeed * (Singleton<TimeWrapper>.instance ? TimeWrapper.DeltaTime() : 0.05f));

            // Clamping makes the final step land exactly on the tile, so the position check
            // succeeds next frame. With 0.2 left, the step is 0.2, not 0.3.
            expectedNewDistanceToTarget = Math.Max(expectedNewDistanceToTarget, 0);

            float movingDistance = (currentDistanceToTarget - expectedNewDistanceToTarget);

            gameObject.transform.position = gameObject.transform.position + (normalizedDistanceToTargetVector*movingDistance);


            //Apply the camera transform to fix the gui to the feet.
            Vector3 offsetUI = myTransform.position - AbilityButtonAnchor.GetBMTransform().position;
            // Only the offset across the anchor's forward axis is applied. The anchor follows the
            // unit sideways while its depth along forward is kept.
            Vector3 projectionUI = Vector3.Dot(offsetUI,AbilityButtonAnchor.GetBMTransform().forward) * AbilityButtonAnchor.GetBMTransform().forward;
            Vector3 rest = offsetUI - projectionUI;
            AbilityButtonAnchor.GetBMTransform().position+=rest;
        }
    }
    #endregion

    /// <summary>
    /// Adds an ability to the current Unit.
    /// </summary>
    /// <param name="ability">The ability to be added.</param>
    public void AddActiveAbility(ActiveAbility ability)
    {
        data.AddActiveAbility(ability);
    }

    #region Indicactor Methods
    /// <summary>
    /// Apply takeDamageMaterial and Active materials.
    /// </summary>
    public void OnTakeDamageEffect()
    {
        OnTakeDamageEffect(Color.red);
    }
    public void OnTakeDamageEffect(Color color)
    {
        if (OriginalMaterials != null) //still showing an effect: keep its saved materials, its coroutine puts them back
            return;
        // Materials are saved per renderer index and restored by the same index, so the child
        // renderers must not change during the effect.
        OriginalMaterials = new List<Material>();
        Material effectMaterial = Resources.Load("TakeDamageMaterial", typeof(Material)) as Material;
        effectMaterial.color = color;
        SkinnedMeshRenderer[] renderers = this.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            OriginalMaterials.Add(renderers[i].material);
            renderers[i].material = effectMaterial;
        }
        StartCoroutine(StopOnTakeDamageEffect());

    }
    /// <summary>
    /// Stops the highlighting when hit. 
    /// </summary>
    /// <returns>Yields for 0.1f and resets back to previous material</returns>
    IEnumerator StopOnTakeDamageEffect(int i = 0)
    {
        // When called with a nonzero i, this restores at once without waiting.
        if (i == 0)
        {
            i = 1; //make it not 0
            yield return new WaitForSeconds(0.1f);
        }
        
        var renderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (i = 0; i < renderers.Length; i++)
        {
            var mesh = renderers[i];
            mesh.material = OriginalMaterials[i];
        }
        // Clearing this lets the next hit start a new effect.
        OriginalMaterials = null;
    }
    private List<Material> OriginalMaterials;
    #endregion
}
