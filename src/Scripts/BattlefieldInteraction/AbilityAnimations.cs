/*
 * Plays the visual steps of battle actions one after another from a static queue. Each item's
 * Begin runs on its first evaluation, then IsDone is polled every frame, and the next item starts
 * only after it returns true. Items that finish at once are all worked off in the same call, so
 * only sleeps, walks, projectiles and death clips span frames. Each item keeps the battlefield
 * that was current when it was pushed, and EvaluateAnimationItem uses it both to drop stale items
 * and to report the frame the queue empties.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The queue of what an action shows, in order. The game state is already changed when the items
/// are pushed; the items make it visible. BattlefieldInteractions.Update works the queue every frame.
/// </summary>
public static class AbilityAnimations
{
	private abstract class AnimationItem
	{
		/// <summary>
		/// Read when the item is constructed, that is when it is pushed.
		/// </summary>
		public BattlefieldInstance battlefield = BattlefieldInstance.GetBattlefieldInstance();
		private bool started;

		// Returns true when the item is done
		public bool Evaluate()
		{
			// Begin runs once, so IsDone can rely on what Begin set, such as an end time or a
			// start position.
			if (!started)
			{
				started = true;
				Begin();
			}
			return IsDone();
		}

		protected abstract void Begin();

		protected virtual bool IsDone()
		{
			return true;
		}
	}

	private class SleepItem : AnimationItem
	{
		public float seconds;
		public bool waitForCharacterAnimations;
		private float endTime;

		protected override void Begin()
		{
			// Counts from when the item reaches the head of the queue, not from when it was
			// pushed.
			endTime = Time.time + seconds;
		}

		protected override bool IsDone()
		{
			if (Time.time < endTime)
			{
				return false;
			}
			// Once the time is up, the sleep can keep holding while any clip the queue started is
			// still playing.
			return !waitForCharacterAnimations || !AnyCharacterAnimationPlaying();
		}
	}

	private class CharacterAnimationItem : AnimationItem
	{
		public BaseUnit unit;
		public string clip;
		public GameObject effect;
		private Animation animation;

		protected override void Begin()
		{
			if (!unit)
			{
				return;
			}
			if (effect)
			{
				PlayEffect(effect);
			}
			animation = unit.GetComponentInChildren<Animation>();
			// A unit without the clip skips it; only clips that actually play are tracked for the
			// sleeps that wait on them.
			if (animation && animation.GetClip(clip) != null)
			{
				animation.Play(clip);
				played.Add(new KeyValuePair<Animation, string>(animation, clip));
			}
		}

		protected override bool IsDone()
		{
			// Only death clips hold the queue; every other clip keeps playing while the next item
			// starts.
			if (clip != "death" || !unit)
			{
				return true;
			}
			// A fallen unit leaves the battlefield when its death clip has played
			if (animation && animation.IsPlaying(clip))
			{
				return false;
			}
			// A unit without an Animation or a death clip reaches this on the first poll and dies
			// at once.
			unit.SpawnDeathParticles();
			unit.Die();
			return true;
		}
	}

	private class UnitTextItem : AnimationItem
	{
		public BaseUnit unit;
		public string text;
		public Color color;

		protected override void Begin()
		{
			if (unit && ShowCombatText())
			{
				Singleton<FloatingCombatText>.instance.ShowText(unit, text, color);
			}
		}
	}

	private class ParticleItem : AnimationItem
	{
		public BaseUnit unit;
		public string path;

		protected override void Begin()
		{
			if (!unit || string.IsNullOrEmpty(path))
			{
				return;
			}
			Transform child = unit.transform.Find(path);
			if (child != null)
			{
				PlayEffect(child.gameObject);
			}
		}
	}

	private class HealthItem : AnimationItem
	{
		public BaseUnit unit;
		public int amount;
		public bool heal;

		protected override void Begin()
		{
			if (!unit)
			{
				return;
			}
			HealthBar bar = HealthBars.GetHealthBar(unit);
			if (heal)
			{
				if (bar)
				{
					// The bar moves only now, so it lags the unit's changed health until this item
					// runs.
					bar.AddHealth(amount);
				}
				unit.OnTakeDamageEffect(Color.green);
				if (ShowCombatText())
				{
					Singleton<FloatingCombatText>.instance.ShowText(unit, "+" + amount, Color.green);
				}
			}
			else
			{
				if (bar)
				{
					bar.SubtractHealth(amount);
				}
				unit.OnTakeDamageEffect();
				if (ShowCombatText())
				{
					Singleton<FloatingCombatText>.instance.ShowDamage(unit, amount);
				}
			}
			// Only friendly units refresh the CharactersInBattle health bars.
			if (CharactersInBattle.Instance() != null && unit.GetTeam() == UnitInfo.Teams.Friendly)
			{
				CharactersInBattle.Instance().UpdateHealthBars();
			}
		}
	}

	private class ProjectileItem : AnimationItem
	{
		public BaseUnit from;
		public Transform to;
		public string name;
		public float seconds;
		private GameObject projectile;
		private Vector3 start;
		private Vector3 end;
		private float startTime;

		protected override void Begin()
		{
			if (!from || to == null)
			{
				return;
			}
			start = from.transform.position + Vector3.up;
			// The target's position is read once here; a target that moves later is not followed.
			end = to.position + Vector3.up;
			projectile = new GameObject(name);
			projectile.transform.position = start;
			projectile.transform.LookAt(end);
			startTime = Time.time;
		}

		protected override bool IsDone()
		{
			if (!projectile)
			{
				return true;
			}
			// Progress from 0 to 1: with seconds 0.5 and 0.25 s gone, t is 0.5, halfway; a
			// duration of zero or less lands at once.
			float t = seconds > 0 ? (Time.time - startTime) / seconds : 1f;
			projectile.transform.position = Vector3.Lerp(start, end, Mathf.Clamp01(t));
			if (t < 1f)
			{
				return false;
			}
			Object.Destroy(projectile);
			return true;
		}
	}

	private class SoundItem : AnimationItem
	{
		public AudioName sound;

		protected override void Begin()
		{
			AudioManager.Play(sound);
		}
	}

	private class MovementItem : AnimationItem
	{
		public BaseUnit unit;
		public List<BaseTile> path;
		private int next;
		private const float speed = 6.0f;

		protected override void Begin()
		{
			next = 0;
		}

		protected override bool IsDone()
		{
			if (!unit || path == null)
			{
				return true;
			}
			// The distance budget for this frame: at 6 units per second and 1/60 s, 0.1 units.
			float step = speed * Time.deltaTime;
			while (next < path.Count)
			{
				// Destroyed tiles are skipped.
				if (!path[next])
				{
					next++;
					continue;
				}
				Vector3 target = path[next].transform.position;
				Vector3 offset = target - unit.transform.position;
				// When the next tile is farther than the budget, the unit moves part way and the
				// walk continues next frame.
				if (offset.magnitude > step)
				{
					unit.transform.LookAt(unit.transform.position - offset);
					unit.transform.position += offset.normalized * step;
					return false;
				}
				unit.transform.position = target;
				// Leftover budget carries on to the following tile, so one frame can pass several
				// close tiles; the first tile, where the unit stands, costs nothing.
				step -= offset.magnitude;
				next++;
			}
			return true;
		}
	}

	private class ActivateItem : AnimationItem
	{
		public TileInfliction infliction;

		protected override void Begin()
		{
			infliction.VisualizeInfliction();
		}
	}

	private class CameraFocusItem : AnimationItem
	{
		public BaseTile tile;

		protected override void Begin()
		{
			if (tile && Singleton<CameraController>.instance)
			{
				Singleton<CameraController>.instance.TranslateToPosition(tile);
			}
		}
	}

	private static Queue<AnimationItem> items = new Queue<AnimationItem>();
	private static BattlefieldInstance heldBy;

	/// <summary>
	/// Works the head item on. Returns true once, on the frame the queue runs empty after holding items.
	/// Items of a battle that has been left are dropped.
	/// </summary>
	public static bool EvaluateAnimationItem()
	{
		while (items.Count > 0)
		{
			AnimationItem item = items.Peek();
			// Items whose battlefield has been destroyed are dequeued without running.
			if (item.battlefield)
			{
				// Marks that a live item was seen, so the result below is true only after real
				// work, not on an idle frame.
				heldBy = item.battlefield;
				if (!item.Evaluate())
				{
					// The head item is still running; the later items wait behind it.
					return false;
				}
			}
			items.Dequeue();
		}
		// Unity's implicit bool is true when a live battlefield held items; clearing it makes the
		// true come back only once per emptying.
		bool held = heldBy;
		heldBy = null;
		return held;
	}

	/// <summary>
	/// Waits the given seconds. waitForCharacterAnimations: also waits until the units' clips (hits, deaths)
	/// have played. onlyWithCombatText: the wait only gives time to read floating text, so it is skipped
	/// when the battlefield shows no floating combat text.
	/// </summary>
	public static void PushSleepAnimation(float seconds, bool waitForCharacterAnimations = false, bool onlyWithCombatText = false)
	{
		// Decided at push time, not when the sleep would run.
		if (onlyWithCombatText && !ShowCombatText())
		{
			return;
		}
		Push(new SleepItem { seconds = seconds, waitForCharacterAnimations = waitForCharacterAnimations });
	}

	public static void PushCharacterAnimation(BaseUnit unit, string clip, GameObject effect = null)
	{
		Push(new CharacterAnimationItem { unit = unit, clip = clip, effect = effect });
	}

	public static void PushUnitTextAnimation(BaseUnit unit, string text)
	{
		PushUnitTextAnimation(unit, text, Color.white);
	}

	public static void PushUnitTextAnimation(BaseUnit unit, string text, Color color)
	{
		Push(new UnitTextItem { unit = unit, text = text, color = color });
	}

	public static void PushParticleEffectAnimation(BaseUnit unit, string path)
	{
		Push(new ParticleItem { unit = unit, path = path });
	}

	public static void PushPassiveAbilityParticle(BaseUnit unit, PassiveAbility ability)
	{
		PushParticleEffectAnimation(unit, ability.particleEffect);
	}

	public static void PushDamageAnimation(BaseUnit unit, int damage)
	{
		Push(new HealthItem { unit = unit, amount = damage, heal = false });
	}

	public static void PushHealAnimation(BaseUnit unit, int healing)
	{
		Push(new HealthItem { unit = unit, amount = healing, heal = true });
	}

	public static void PushProjectileAnimation(BaseUnit from, BaseUnit to, string name, float seconds)
	{
		// A null or destroyed target leaves 'to' null, so Begin makes no projectile and the item
		// ends at once.
		Push(new ProjectileItem { from = from, to = to ? to.transform : null, name = name, seconds = seconds });
	}

	public static void PushProjectileAnimation(BaseUnit from, BaseTile to, string name, float seconds)
	{
		Push(new ProjectileItem { from = from, to = to ? to.transform : null, name = name, seconds = seconds });
	}

	public static void PushSoundAnimation(BaseUnit unit, AudioName sound)
	{
		Push(new SoundItem { sound = sound });
	}

	/// <summary>
	/// Walks the unit along the tiles (the first is where it stands). spendActionPoints: the walk costs
	/// the unit its action points, as a move does; a unit pushed or walking there and back does not pay.
	/// </summary>
	public static void PushMovementAnimation(BaseUnit unit, List<BaseTile> path, bool spendActionPoints = true)
	{
		if (spendActionPoints && unit && path != null)
		{
			// The cost of the whole path is charged now, before the walk is shown.
			unit.ActionPoints.Subtract(unit.GetMoveToPathCost(path));
		}
		Push(new MovementItem { unit = unit, path = path });
	}

	public static void PushActivateAnimation(TileInfliction infliction)
	{
		Push(new ActivateItem { infliction = infliction });
	}

	public static void PushCameraFocusAnimation(BaseTile tile)
	{
		Push(new CameraFocusItem { tile = tile });
	}

	private static void Push(AnimationItem item)
	{
		items.Enqueue(item);
	}

	private static bool ShowCombatText()
	{
		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
		// Without BattlefieldInteractions the setting counts as on; without a FloatingCombatText
		// instance no text shows.
		return (bfi == null || bfi.ShowFloatingCombatText) && Singleton<FloatingCombatText>.instance != null;
	}

	private static void PlayEffect(GameObject effect)
	{
		// The object is activated first, because particle systems on an inactive object do not
		// play.
		effect.SetActive(true);
		foreach (ParticleSystem ps in effect.GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
		}
	}

	// The clips the queue has started (a unit's own looping clips are not waited for)
	private static readonly List<KeyValuePair<Animation, string>> played = new List<KeyValuePair<Animation, string>>();

	private static bool AnyCharacterAnimationPlaying()
	{
		// Drops entries whose Animation was destroyed or whose clip has stopped, so only clips
		// still playing count.
		played.RemoveAll(p => !p.Key || !p.Key.IsPlaying(p.Value));
		return played.Count > 0;
	}
}
