using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps through an ordered tutorial script using currentSequenceIndex. The static methods reach
/// only the instance that last ran Awake.
/// </summary>
public class ScriptedSequences : MonoBehaviour {

	public int currentSequenceIndex = 0;
	public List<ScriptedSequence> Sequences = new List<ScriptedSequence>();

	public int uniqueSetup = 0;

	[System.Serializable]
	public enum ScriptedEvent {
		GoToTile,			// Basic red tile movement with a prompt
		NormalAttackUnit,	// Attempt to attack a unit
		Dialogue,			// Text balloon at top of screen, pulls text from a LOCALIZATION string
		NextTurn,			// Next turn, enemy takes turn
		FocusCamera,		// Focuses camera towards a particular tile
		Wait,				// Waits for x seconds to continue scripted sequence
		SpecialAbility,		// Attempt to attack a unit with corresponding special
		ClearDialogue		// Clears all currently shown dialogue
	}
	[System.Serializable]
	public enum ScriptedAnimation {
		Basic,
		LookingDown,
		Cheer,
		Angry,
		
	}

	[System.Serializable]
	public struct ScriptedSequence {
		public ScriptedEvent Event;
		public bool PromptUser;
		public BaseTile UserTile;
		public BaseTile TargetTile;
		public string Input;
		public ScriptedAnimation animation;

		/*
		 * What input parameter does:
		 * GoToTile		- Not required
		 * NormalAttackUnit - Not required
		 * Dialogue			- Contains a LOCALIZATION input. 
		 * 					- All of the string name of all RCLocalizationInputs can be found in RCLocalization.cs
		 * FocusCamera		- Not required
		 * Wait				- A float value that will pause code execution for x seconds
		 */
	}

	void Awake() {
		_instance = this;
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// off is relative to currentSequenceIndex, and out of range gives null. The index advances
	/// before an event runs, so -1 is the event in effect and 0 is the next one.
	/// </summary>
	ScriptedSequence? GetCurrentSequence(int off = 0) {
		off += currentSequenceIndex;
		if(off < 0 || off >= Sequences.Count)
			return null;
		return Sequences[off];
	}

	/// <summary>
	/// Stops at a sequence that isn't going to prompt the user for their
	/// action. Sequences that prompt the user block execution of other sequences 
	/// until the user's action is received, prompting the EvalulateSequences method
	/// to be called again
	///	</summary>
	public static bool EvalulateSequence() {
		// Returns false if there is no instance or the list is exhausted. Returns true once an
		// event halts the chain.
		ScriptedSequences instance = GetInstance();
		if(instance == null)
			return false;

		// Runs events back to back until one returns true. Events that return false, including
		// invalid ones, are passed over.
		while (true) {
			ScriptedSequence? sequence = instance.GetCurrentSequence();

			// If we got no more sequences, return
			if(!sequence.HasValue)
				return false;

			ScriptedSequence seq = sequence.Value;

			// Move onto the next sequence becuase we'll always exit from this function
			// at the end of a code block where we determine when to execute the next sequence
			instance.currentSequenceIndex++;

			if(instance.EvalulateSequence(seq)) break;
		}
		
		return true;
	}

	BaseTile GetUserTile(ScriptedSequence s) {
		if(!ReferenceEquals(s.UserTile,null)) return s.UserTile;
		return null;
	}
	BaseUnit GetUserUnit(ScriptedSequence s) {
		// GetUserUnit and GetTargetUnit return null unless the tile holds an attackable unit.
		if(!ReferenceEquals(s.UserTile,null) && s.UserTile.HasAttackableUnit()) return s.UserTile.GetUnit();
		return null;
	}
	BaseTile GetTargetTile(ScriptedSequence s) {
		if(!ReferenceEquals(s.TargetTile,null)) return s.TargetTile;
		return null;
	}
	BaseUnit GetTargetUnit(ScriptedSequence s) {
		if(!ReferenceEquals(s.TargetTile,null) && s.TargetTile.HasAttackableUnit()) return s.TargetTile.GetUnit();
		return null;
	}


	/// <summary>
	/// Returns true to halt the outer loop and false to let the next event run at once. Invalid
	/// events log an error and return false, so the script moves on.
	/// </summary>
	bool EvalulateSequence(ScriptedSequence s) {
		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
		
		// Always reverify cursor
		RemoveCursor();
		
		switch (s.Event) {
			#region GoToTile
			case ScriptedEvent.GoToTile:
				// Verify inputs
				if(GetTargetTile(s) == null) {
					Debug.LogError("Scripted Sequence error! Got NULL TargetTile for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetUserTile(s) == null) {
					Debug.LogError("Scripted Sequence error! Got NULL UserTile for " + s.Event.ToString() + "!");
					return false;
				}
				// GetUnit is used here rather than GetUserUnit, so any unit passes, attackable or
				// not.
				if(GetUserTile(s).GetUnit() == null) {
					Debug.LogError("Scripted Sequence error! Got UserTile without a unit for " + s.Event.ToString() + "!");
					return false;
				}

				if (s.PromptUser) {
					// Don't need to wait for a hover, 
					// our prompt will show the target
					
					// slight translate to the tile we want the player to select
					Singleton<CameraController>.instance.TranslateToPosition(s.UserTile);
					
					UpdateCursorForSequence(s);
				} else {
					// Directly command the move
					bfi.OnCommandMove(GetUserTile(s), GetTargetTile(s));
				}

				return true;
			#endregion

			#region NormalAttackUnit
			case ScriptedEvent.NormalAttackUnit:
				// Verify inputs
				if(GetTargetTile(s) == null) {
					Debug.LogError("Scripted Sequence error! Got NULL TargetTile for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetUserTile(s) == null) {
					Debug.LogError("Scripted Sequence error! Got NULL UserTile for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetUserTile(s).GetUnit() == null) {
					Debug.LogError("Scripted Sequence error! Got UserTile without a unit for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetTargetTile(s).GetUnit() == null) {
					Debug.LogError("Scripted Sequence error! Got TargetTile without a unit for " + s.Event.ToString() + "!");
					return false;
				}

				if(s.PromptUser) {
					// Don't need to wait for a hover, 
					// our prompt will show the target
					UpdateCursorForSequence(s);

					// slight translate to the tile we want the player to select
					Singleton<CameraController>.instance.TranslateToPosition(s.UserTile);
				} else {
					// Directly command the attack
					bfi.OnCommandUseAbility(GetUserTile(s), GetTargetTile(s), GetUserUnit(s).NormalAttack);
				}
				
				return true;
			#endregion

			#region SpecialAbility
			case ScriptedEvent.SpecialAbility:
				// Verify inputs
				if(GetTargetTile(s) == null) {
					Debug.LogError("Scripted Sequence error! Got NULL TargetTile for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetUserTile(s) == null) {
					Debug.LogError("Scripted Sequence error! Got NULL UserTile for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetUserTile(s).GetUnit() == null) {
					Debug.LogError("Scripted Sequence error! Got UserTile without a unit for " + s.Event.ToString() + "!");
					return false;
				}
				if(GetTargetTile(s).GetUnit() == null) {
					Debug.LogError("Scripted Sequence error! Got TargetTile without a unit for " + s.Event.ToString() + "!");
					return false;
				}
				
				if(s.PromptUser) {
					// Don't need to wait for a hover, 
					// our prompt will show the target
					UpdateCursorForSequence(s);
					
					// slight translate to the tile we want the player to select
					Singleton<CameraController>.instance.TranslateToPosition(s.UserTile);
				} else {
					// Directly command the ability
					bfi.OnCommandUseAbility(GetUserTile(s), GetTargetTile(s), GetUserUnit(s).ActiveAbilities[0]);
				}
				
				return true;
			#endregion

			#region NextTurn
			case ScriptedEvent.NextTurn:
				bfi.NextTurn();
				return true;
			#endregion

			#region FocusCamera
			case ScriptedEvent.FocusCamera:
				// The break reaches the final return false, so the next event runs at once while
				// the camera moves.
				Singleton<CameraController>.instance.TranslateToPosition(s.TargetTile);
				// Do not require a player prompt
				break;
			#endregion

			#region Dialogue
			case ScriptedEvent.Dialogue:
				// An empty Input shows the literal text "null". An unknown name shows an "Invalid
				// input" text instead of throwing.
				string input = "null";
				if(s.Input != string.Empty) {
					try {
						RCLocalization.RCLocalizationInput localizationInput = (RCLocalization.RCLocalizationInput)
							System.Enum.Parse(typeof(RCLocalization.RCLocalizationInput), s.Input);
						input = RCLocalization.GetString(localizationInput);
					} catch(System.ArgumentException) {
						input = "Invalid input (" + s.Input + ")";
					}
				}
				
				// Check if our next sequence is also text
				ScriptedSequence? nextSequence = GetCurrentSequence();
				// The index already points past this event, so offset 0 is the following one.
				// Returning true halts on this line only when more dialogue follows.
				bool willShowNext = nextSequence != null && ((ScriptedSequence)nextSequence).Event == 
					ScriptedSequences.ScriptedEvent.Dialogue;

				Singleton<TutorialGUI>.instance.ShowText(input, s.animation.ToString().ToLower(), willShowNext);

				return willShowNext;
			#endregion

			#region HideDialogue 
			case ScriptedEvent.ClearDialogue:
				Singleton<TutorialGUI>.instance.HideText();
				// Returns false so the next event runs straight after hiding.
				return false;
			#endregion

			#region Wait
			case ScriptedEvent.Wait:
				// Cannot have any input events and wait at the same time
				// Prevent input and wait
				float waitTime;
				// Input must parse as a number of seconds. On failure the break leads to return
				// false and the script carries on without waiting.
				if(!float.TryParse(s.Input, out waitTime)) {
					Debug.LogError("Unable to identify Input in scripted event " + s.Event.ToString());
					break;
				}

				// Blocks actions until OnWaitExpired clears the flag, and return true halts the
				// chain meanwhile.
				bfi.SetIsPerformingAction(true);
				StartCoroutine(OnWaitExpired(waitTime));
				return true;
			#endregion
		}

		// Return false after no valid input/interpretion of scripted sequence
		return false;
	}

	System.Collections.IEnumerator OnWaitExpired(float duration) {
		// With zero or less there is no yield, so the flag is cleared at once, inside
		// StartCoroutine.
		if(duration > 0) {
			yield return new WaitForSeconds(duration);
		}

		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
		bfi.SetIsPerformingAction(false);
	}

	void SetCursorAtTile(BaseTile t) {
		if(ReferenceEquals(t,null)) {
			Debug.LogError("Attempted to set cursor at NULL tile");
			return;
		}

		// Clears earlier arrows so only one shows. A tile holding an attackable unit gets the
		// arrow on the unit instead.
		Singleton<TutorialGUI>.instance.HideArrows();


		if(t.HasAttackableUnit())
			Singleton<TutorialGUI>.instance.ShowArrow(t.GetUnit());
		else
			Singleton<TutorialGUI>.instance.ShowArrow(t);
	}

	void RemoveCursor() {
		Singleton<TutorialGUI>.instance.HideArrows();
	}

	static ScriptedSequences _instance;
	protected static ScriptedSequences GetInstance() {
		return _instance;
	}

	/// <summary>
	/// No instance or no current event means no restriction. Any current event other than GoToTile
	/// blocks moves. A prompted GoToTile allows only UserTile (when set) to TargetTile, while an
	/// unprompted one allows any move.
	/// </summary>
	public static bool CanUserMoveToTile(BaseTile from, BaseTile to) {

		ScriptedSequences inst = GetInstance();
		if(inst == null)
			return true;

		ScriptedSequence? sequence = inst.GetCurrentSequence(-1);
		if(!sequence.HasValue) 
			return true;

		ScriptedSequence seq = sequence.Value;

		// Intuitively we can't prevent a user from moving if it's not requested,
		// this is because of the ambiguity of the "from" and "to" tiles. We may
		// not want to move the unit, but there's a good chance that the unit might already
		// be at the target destination
		if(seq.Event != ScriptedEvent.GoToTile)
			return false;

		if(seq.Event == ScriptedEvent.GoToTile && seq.PromptUser) {
			if(!ReferenceEquals(inst.GetTargetTile(seq), to)) {
				return false;
			}
	
			BaseTile seqUserTile = inst.GetUserTile(seq);
			if(!ReferenceEquals(seqUserTile, null) && !ReferenceEquals(seqUserTile, from)) {
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Abilities are allowed only during NormalAttackUnit or SpecialAbility. When prompted, the
	/// first needs the normal attack and the second needs anything else, and the target must be
	/// TargetTile. from must then hold a unit.
	/// </summary>
	public static bool CanUserUseAbility(BaseTile from, BaseTile to, ActiveAbility ab) {

		ScriptedSequences inst = GetInstance();
		if(inst == null)
			return true;
		
		ScriptedSequence? sequence = inst.GetCurrentSequence(-1);
		if(!sequence.HasValue) 
			return true;
		
		ScriptedSequence seq = sequence.Value;

		if(seq.Event != ScriptedEvent.NormalAttackUnit && seq.Event != ScriptedEvent.SpecialAbility) {
			return false;
		}

		// Make sure that the ability the user is trying to use is the same one in our scripted sequence
		if(seq.Event == ScriptedEvent.NormalAttackUnit && seq.PromptUser
		   && !ReferenceEquals(from.GetUnit().NormalAttack, ab)) {
			return false;
		}

		// Make sure that the ability the user is trying to use is the same one in our scripted sequence
		if(seq.Event == ScriptedEvent.SpecialAbility && seq.PromptUser
		   && ReferenceEquals(from.GetUnit().NormalAttack, ab)) {
			return false;
		}
		
		if(seq.Event == ScriptedEvent.NormalAttackUnit || seq.Event == ScriptedEvent.SpecialAbility) {
			if(seq.PromptUser && !ReferenceEquals(inst.GetTargetTile(seq), to)) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Re-aims the arrow for the current event after each tile selection.
	/// </summary>
	public static void OnSelectedTile(BaseTile t) {
		ScriptedSequences inst = GetInstance();
		if(inst == null)
			return;
		
		ScriptedSequence? sequence = inst.GetCurrentSequence(-1);
		if(!sequence.HasValue) 
			return;
		
		ScriptedSequence seq = sequence.Value;

		inst.UpdateCursorForSequence(seq);
	}


	void UpdateCursorForSequence(ScriptedSequence s) {
		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();
		BaseTile selected = bfi.GetSelectedTile();

		ScriptedSequences inst = GetInstance();

		// Intuitively we can set the cursor to the TargetTile because
		// that's what the users actions are going to be restrained to
		if(s.Event != ScriptedEvent.GoToTile && s.Event != ScriptedEvent.NormalAttackUnit 
		   && s.Event != ScriptedEvent.SpecialAbility)
			return;

		if(!s.PromptUser)
			return;

		// The arrow points at UserTile until that tile is selected, then at TargetTile.
		if (!ReferenceEquals(selected, s.UserTile)) {
			inst.SetCursorAtTile(s.UserTile);
		} else {
			inst.SetCursorAtTile(s.TargetTile);
		}
	}

	public static void OnCommandUseAbility() {
		ScriptedSequences inst = GetInstance();
		if(inst == null)
			return;

		GetInstance().RemoveCursor();
	}

}
