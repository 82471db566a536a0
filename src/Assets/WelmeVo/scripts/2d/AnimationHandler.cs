using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationHandler : MonoBehaviour
{
    public static AnimationHandler instance;

    Animation animation;
    public AnimationEvent[] animationEvents;

    AnimationState[] states;
    AnimationState currentState;

    public BaseUnit baseUnit;

    int idleIndex;

    bool dead;

    public enum Animations
    {
        Idle,
        Walk,
        Attack,
        ResponseNormal,
        ResponseSpecial,
        Response,
        Death,
        Win,
        turn180,
        turn90Right,
        turn90Left,
        None,
        Whirlwind,
        ArmorPiercingArrow,
        Knockback,
        ChargeLeap,
        ChargeRun,
        passiveBlock,
        HornBlowing,
        UnendingRage
    }

    public delegate void OnAnimationChange(Animations name, BaseUnit unit);
    public event OnAnimationChange ChangeAnimation;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if ((animation = transform.GetComponentInChildren<Animation>()) == null)
        {
            animation = GetComponent<Animation>();
        }
            
        Instantiate();
        TimeWrapper.SpeedChange += SpeedChange;
    }

    void OnDestroy()
    {
        TimeWrapper.SpeedChange -= SpeedChange;
    }

    private void Instantiate()
    {
        foreach (var e in animationEvents)
        {
            e.animationHandler = this;
        }
    }

    void GetAnimationStates()
    {
        if (animation != null)
        {
            string[] clipNames = new string[animation.GetClipCount()];
            int i = 0;
            foreach (AnimationState state in animation)
            {
                clipNames[i++] = state.name;
            }
            states = new AnimationState[animation.GetClipCount()];
            for (int a = 0; a < animation.GetClipCount(); a++)
            {
                if (animation[clipNames[a]] == null)
                    continue;

                if (animation[clipNames[a]].name.ToLower().Contains("idle"))
                {
                    idleIndex = a;
                    currentState = animation[clipNames[idleIndex]];
                }
                states[a] = animation[clipNames[a]];
            }
        }
    }

    public static string GetHookers()
    {
        return instance.ChangeAnimation.GetInvocationList().Length.ToString();
    } 

    public void Play(Animations name, float speed = 1)
    {
        if(!dead)
        if (animation != null)
        {
            if (ChangeAnimation != null)
            {
                ChangeAnimation(name, baseUnit);
            }

            if (states == null)
            {
                GetAnimationStates();
            }

            if (name == Animations.Death)
            {
                dead = true;
            }

            int index = -1;
            foreach (AnimationState state in animation)
            {
                index++;

                if (states[index] != state)
                {
                    GetAnimationStates();
                }

                if (!state.name.ToLower().Contains(name.ToString().ToLower()))
                    continue;

                currentState = states[index];
                animation.CrossFade(state.name);
                currentState.speed = speed;
                return;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animation != null && animation.GetClipCount() > 0)
        {
            if (!animation.isPlaying)
            {
                if (dead)
                {
                    baseUnit.Die();
                }
                else
                {
                    Play(Animations.Idle);
                }
            }

            if (currentState == null)
            {
                GetAnimationStates();
            }

            if (currentState != null)
            {
                foreach (var e in animationEvents)
                {
                    if (
                        currentState.name.ToLower().Contains(e.animation.ToString().ToLower()) &&
                        !e.played &&
                        currentState.time >= e.time
                    )
                    {
                        e.Trigger();
                    }

                }
            }
        }

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.A))
        {
            Play(Animations.Attack);
        }
#endif
    }

    void SpeedChange()
    {
        float speed = TimeWrapper.speed;
        Debug.Log("Speed change to " + speed);
        
        foreach (AnimationState state in animation)
        {
            state.speed = speed;
        }
    }
    
    public class WaitEvent
    {
        AnimationHandler animationHandler;
        AnimationEvent animationEvent;
        public BaseUnit baseUnit;

        BaseTile from, to;

        ActiveAbility activeAbility;

        public WaitEvent(AnimationHandler newAnimationHandler, AnimationEvent newAnimationEvent, BaseUnit newBaseUnit, int newDamage, BaseTile newTile, ActiveAbility newAbility)
        {
            animationHandler = newAnimationHandler;
            animationEvent = newAnimationEvent;
            baseUnit = newBaseUnit;
            damage = newDamage;
            tile = newTile;
            ability = newAbility;
        }

        public void SetTiles(ActiveAbility newAbility, BaseTile newFrom = null, BaseTile newTo = null)
        {
            activeAbility = newAbility;
            from = newFrom;
            to = newTo;
        }

        public void Trigger()
        {
            if (from != null && to != null && from.GetUnit() != null && to.GetUnit() != null && (from.GetUnit().MyType == UnitInfo.UnitType.Archer || from.GetUnit().MyType == UnitInfo.UnitType.WarBringer))
            {
            }
            else if (from != null && to != null && from.GetUnit() != null && to.GetUnit() != null)
            {
                to.GetUnit().OnDamageTaken(damage, to, ability, false);

                StartCombatText(to.GetUnit(), damage);
            }
            else
            {
                baseUnit.OnDamageTaken(damage, tile, ability, false);
                StartCombatText(baseUnit, damage);
            }
        }

        public int damage;
        public BaseTile tile;
        public ActiveAbility ability;

        public void CompleteAnimation()
        {
            if (to != null && to.GetUnit() != null)
            {
                to.GetUnit().OnDamageTaken(damage, to, ability, false);

                StartCombatText(to.GetUnit(),damage);
                // Play audio sound

                if (baseUnit.MyType == UnitInfo.UnitType.Archer)
                {
                    AudioManager.Play(AudioName.Archer_ArrowHit);
                }
                else if (baseUnit.MyType == UnitInfo.UnitType.WarBringer)
                {
                    AudioManager.Play(AudioName.Warbringer_SpearHit);
                }
            }
        }

        void StartCombatText(BaseUnit unit, int damage)
        {
            Singleton<FloatingCombatText>.instance.ShowDamage(unit, damage);
        }
    }


    [System.Serializable]
    public class AnimationEvent
    {
        [HideInInspector]
        public AnimationHandler animationHandler;
        [HideInInspector]
        public WaitEvent waitEvent;
        public float time;
        public Animations animation;
        public AudioName audioName;
        public float repeatAfter = 0;

        bool _played = false;
        public bool played {
            get {
                return _played;
            }

            set {
                _played = value;
                if (_played)
                {
                    animationHandler.ChangeAnimation += UnsetPlayed;
                }
                else
                {
                    animationHandler.ChangeAnimation -= UnsetPlayed;
                    waitEvent = null;
                }
            }
        }

        void UnsetPlayed(Animations name, BaseUnit unit)
        {
            played = false;
            repeat = false;
        }

        bool repeat = false;
        public void Trigger()
        {
            if (!played)
            {
                AudioManager.Play(audioName);
                if (waitEvent != null)
                {
                    waitEvent.Trigger();
                }
            }
            played = true;
            if (repeatAfter > 0)
            {
                repeat = true;
                animationHandler.StartCoroutine(Repeat());
            }
        }

        IEnumerator Repeat()
        {
            while (repeat)
            {
                yield return new WaitForSeconds(repeatAfter);
                AudioManager.Play(audioName);
            }
        }
    }


    public void SetWaitEvent(BaseUnit baseUnit, Animations eventAnimation, int damage, BaseTile tile, ActiveAbility ability)
    {
        foreach (var ae in animationEvents)
        {
            if (ae.animation == eventAnimation)
            {
                ae.waitEvent = new WaitEvent(this, ae, baseUnit, damage, tile, ability);
                return;
            }
        }
        Debug.LogWarning("Animation does not exist!");
    }

    public void SetWaitEventAbility(string eventAnimation, ActiveAbility ability, BaseTile from = null, BaseTile to = null)
    {

        foreach (var ae in animationEvents)
        {
            if (ae.animation == Animations.Attack && ae.waitEvent != null)
            {
                ae.waitEvent.SetTiles(ability, from, to);
                return;
            }
        }
        Debug.LogWarning("Cannot play animation, got: '" + eventAnimation + "'!");
    }
}
