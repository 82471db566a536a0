/*
 * Runs a turn-based tile battle: on start it builds tile materials and places units, then turns
 * taps into selection, movement and ability commands, tints tiles to show reach and targets, and
 * passes turns between the friendly and enemy teams until one side has no attackable units left.
 * Control is gated by the isPerformingAction flag. Commands set it while a move or ability plays,
 * and clearing it through SetIsPerformingAction lets the AI, then scripted sequences, then the
 * automatic turn-end check run, in that order. The selected tile, the selected ability and the
 * queued attack target are shared by the tap, move-complete and ability-complete handlers. When a
 * win is decided, rewards and progress are written to StaticInfo and PlayerProgress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattlefieldInteractions : BattlefieldInstance
{
	/// <summary>
	/// Raised at most once per battle, from OnTeamWin, with the winning team.
	/// </summary>
	public delegate void OnTeamWinEvent(UnitInfo.Teams team);
	public static event OnTeamWinEvent TeamWinEvent;

	/// <summary>
	/// Team whose turn it is. OnTeamPostWin sets it to None, and from then on NextTurn returns at
	/// once.
	/// </summary>
	[HideInInspector]
	public UnitInfo.Teams CurrentTeam = UnitInfo.Teams.Friendly;

	/// <summary>
	/// Every tile recoloured by the highlight methods goes here, so ResetHighlightedTiles can
	/// restore each one to the plain material pair. A tile may appear more than once, which only
	/// repeats the reset.
	/// </summary>
	private List<BaseTile> highlightedTiles = new List<BaseTile>();
	/// <summary>
	/// Filled and emptied within one HighlightReachableTiles call.
	/// </summary>
	private List<BaseTile> reachableTiles = new List<BaseTile>();
	private List<BaseTile> attackableTiles = new List<BaseTile>();
	private List<BaseTile> expandedTiles = new List<BaseTile>();

	/// <summary>
	/// Marker that is parented under the selected friendly unit and parked below the board when
	/// nothing is selected.
	/// </summary>
	private GameObject selectionPlane;

	/// <summary>
	/// Incremented on every NextTurn call, including calls that keep the same team.
	/// </summary>
	public int currentTurn = 1;
	private float waitAfterTurn = 1.5f;
	/// <summary>
	/// Share of the battle's base rewards given on a loss, further scaled by the fraction of enemy
	/// units that have fallen.
	/// </summary>
	private const float percentLoseReward = 0.75f;

	[SerializeField]
	private int EXPRewardRange = 10;
	[SerializeField]
	private int GoldRewardRange = 10;

	public bool ShowFloatingCombatText = true;
	public bool ShowHighlightedTiles = true;

	private BaseTile SelectedTile;
	/// <summary>
	/// Survives a change of selection only if the newly selected unit has the same ability.
	/// Otherwise SetSelectedTile falls back to the unit's NormalAttack.
	/// </summary>
	private ActiveAbility SelectedAbility;
	/// <summary>
	/// Target remembered when it was out of range, so OnUnitMoveCompleted can attack it once the
	/// approach move ends.
	/// </summary>
	private BaseTile UnitToAttack;

	/// <summary>
	/// Set when an ability is used. Update consumes it after the animation queue finishes, to
	/// auto-select the next friendly unit.
	/// </summary>
	private bool selectUnitNext;

	/// <summary>
	/// While true, taps, ability choices and ordinary selection changes are ignored.
	/// </summary>
	private bool isPerformingAction;

	private AbilityButtonAnchor AbilityButtons;

	[HideInInspector]
	private List<TileInfliction> tileInflictions = new List<TileInfliction>();

	/// <summary>
	/// Because of the "as" cast, this returns null when the shared instance is some other
	/// BattlefieldInstance type.
	/// </summary>
	public static BattlefieldInteractions GetBattlefieldInteractions()
	{
		return BattlefieldInstance.GetBattlefieldInstance () as BattlefieldInteractions;
	}

	// Use this for initialization
	void Start () {
		// Spawned at y = -10 so it stays out of sight until the first selection. IdentifyTiles
		// must run before the naming and material steps below, because they read Tiles.
		this.selectionPlane = (GameObject)Instantiate(Resources.Load<GameObject>(
				"selectionPlane"), new Vector3(0,-10,0), Quaternion.identity);
		AudioManager.Play(AudioName.Effects_EnterLevel);
		AudioManager.Play(City ? AudioName.Music_City : AudioName.Music_Default);
		AudioManager.Play(AudioName.Effects_Environment);
		CurrentTeam = UnitInfo.Teams.Friendly;
		IdentifyTiles ();

		if (displayTilePositions) {
			DisplayTilePositions ();
		} 

		ShiftMaterials ();

		// A fresh spawn happens for tutorial and multiplayer battles, or when UnitManager holds no
		// units. Otherwise the stored battle is resumed, and whose turn it is comes from
		// PlayerProgress.MyTurn. OnBeginBattle(false) skips saving because the units were only
		// just loaded.
		if (Tutorial || Multiplayer || UnitManager.GetAllUnitsInBattle().Count == 0)
		{
			SpawnUnits ();
			BindUnitsToTiles ();
			if (Tutorial || Multiplayer)
			{
				CharactersInBattle.Instance().myGameObject.SetActive(false);
			}
		} 
		else 
		{
			LoadUnits();
			OnBeginBattle(false);
			
			CurrentTeam = Singleton<PlayerProgress>.instance.MyTurn ? UnitInfo.Teams.Friendly : UnitInfo.Teams.Enemy;
		}

		Singleton<TouchEventHandler>.instance.TouchEvent += TouchEvent;
		CharactersInBattle.Instance ().ShowIcons (UnitManager.GetAllFriendlyUnitsInBattle ());

		// Invoke finds the method by its name string, so renaming StartGame would silently stop
		// the battle from starting.
		Invoke ("StartGame", 0.1f);
		AbilityButtons = AbilityButtonAnchor.Instance ();
		AbilityButtons.SubscribeAbilityButton(ButtonAnimationFinished);
	}

	/// <summary>
	/// Calling SetIsPerformingAction(false) here is what first runs the AI, scripted sequences and
	/// the turn-end check.
	/// </summary>
	private void StartGame()
	{
		SelectRandomUnit ();
		PositionCameraAtUnits ();
		SetIsPerformingAction(false);
	}

	/// <summary>
	/// Averages the positions of the current team's living units, then moves the camera halfway
	/// from where it is now toward that average. Example: camera at (0,0,0) with an average of
	/// (10,0,4) gives a target of (5,0,2).
	/// </summary>
	public void PositionCameraAtUnits()
	{
		if (Tutorial)
		{
			return;
		}
		if (Singleton<CameraController>.instance)
		{
			Vector3 pos = Vector3.zero;
			int num = 0;
			var units = GetUnitsByTeam(CurrentTeam);
			foreach (BaseUnit unit in units)
			{
				if (unit.Health.GetValue() <= 0)
				{
					continue;
				}
				num++;
				pos += unit.transform.position;
			}
			pos /= num;
		
			if (Singleton<CameraController>.instance)
			{
				Singleton<CameraController>.instance.TranslateToPosition((Singleton<CameraController>.instance.transform.position + pos) * 0.5f);
			}
		}
	}
	
	/// <summary>
	/// Despite its name, this picks the first unit in tile scan order (first index, then second)
	/// that has not ended its turn. It selects nothing if every unit has ended its turn.
	/// </summary>
	public void SelectRandomUnit()
	{
		if (Tutorial)
		{
			return;
		}
		List<BaseUnit> units = GetUnitsByTeam(CurrentTeam);
		if (units.Count < 1)
		{
			return;
		}
		BaseUnit choise = null;
		foreach (BaseUnit unit in units)
		{
			if (unit.HasEndedTurn())
			{
				continue;
			}
			choise = unit;
			break;
		}
		if (choise != null)
		{
			SetSelectedTile(choise.GetTile());
		}
	}

	/// <summary>
	/// Set when a non-standard ability switches its icon. While it is true,
	/// UpdateAbilitySelectionButtons keeps the buttons shown. ButtonAnimationFinished clears it.
	/// </summary>
	public bool waitingForIconAnimation;

	/// <summary>
	/// Callback from the ability buttons. It also hides them when the current team has only
	/// AI-controlled units.
	/// </summary>
	private void ButtonAnimationFinished()
	{
		waitingForIconAnimation = false;
		if (!TeamHasPlayerControlledUnits(CurrentTeam))
		{
			AbilityButtons.ShowButtons(false, null);
		}
	}

	/// <summary>
	/// Each colour comes as a pair: a base material and a "2" copy darkened by chessStyleShift.
	/// SetSharedMaterial receives both, which gives the board its alternating shade.
	/// </summary>
	Material regularMaterial;
	Material regularMaterial2;

	public Material highlightMaterial;
	Material highlightMaterial2;

	public Material attackOrangeMaterial;
	Material attackOrangeMaterial2;

	public Material attackRedMaterial;
	Material attackRedMaterial2;

	public Material baseHighlightMaterial;
	Material baseHighlightMaterial2;

	public Material healGreenMaterial;
	Material healGreenMaterial2;

	/// <summary>
	/// When false, the highlight materials are built as copies of the tile material, so they share
	/// its shader and texture and differ only in colour. When true, the materials assigned in the
	/// inspector are used.
	/// </summary>
	public bool useDedicatedMaterials;
	public bool displayTilePositions;

	Color highlightColor = new Color(0, 157f / 256f, 255f / 255f);
	Color attackOrangeColor = new Color(255f / 255f, 153f / 255f, 43f / 255f);
	Color attackRedColor = Color.red;
	Color baseHighlightColor = Color.yellow;
	Color healGreenColor = Color.green;

	/// <summary>
	/// Fraction of the way toward black for each darker variant. Lerp(c, black, 0.2) is 0.8 times
	/// c, so yellow (1,1,0) becomes (0.8,0.8,0).
	/// </summary>
	float chessStyleShift = 0.2f;

	/// <summary>
	/// The template is the material of the first non-null tile in scan order. The found flag stops
	/// the outer loop once the inner break fires. Unity's renderer.material returns a per-renderer
	/// instance, and every other material is copied from it. baseHighlightMaterial is copied from
	/// itself even in the non-dedicated branch, so it must be assigned in the inspector in both
	/// modes.
	/// </summary>
	private void ShiftMaterials()
	{
		// Get the material
		BaseTile t;
		bool found = false;

		// Loop through outer array
		for (int i = 0, x = Tiles.GetLength(0); i < x && !found; i++) {
			for (int j = 0, y = Tiles.GetLength(1); j < y; j++) {
				t = Tiles[i, j];
				if (t != null)
				{
					regularMaterial = t.renderer.material;
					found = true;
					break;
				}
			}
		}
		
		if (object.ReferenceEquals(regularMaterial, null))
		{
			Debug.LogError("No material on tile at position (0, 0)! Shared materials can therefore not " +
			               "be initialized.");
		}
		else
		{
			// Kopier og endre her
			regularMaterial2 = new Material( regularMaterial );
			regularMaterial2.name += "_2";
			regularMaterial2.color = Color.Lerp(regularMaterial2.color, Color.black, chessStyleShift);
			
			// Runs only once regularMaterial2 exists, since every accessible tile is given the
			// pair.
			ShiftTiles();
		}
		
		if ( !useDedicatedMaterials )
		{
			highlightMaterial = new Material ( regularMaterial );
			highlightMaterial.color = highlightColor;

			attackOrangeMaterial = new Material ( regularMaterial );
			attackOrangeMaterial.color = attackOrangeColor;

			attackRedMaterial = new Material ( regularMaterial );
			attackRedMaterial.color = attackRedColor;

			healGreenMaterial = new Material ( regularMaterial );
			healGreenMaterial.color = healGreenColor;

			baseHighlightMaterial = new Material ( baseHighlightMaterial );
		}

		highlightMaterial2    = new Material ( highlightMaterial );
		attackOrangeMaterial2 = new Material ( attackOrangeMaterial );
		attackRedMaterial2    = new Material ( attackRedMaterial );
		healGreenMaterial2    = new Material ( healGreenMaterial );
		baseHighlightMaterial2= new Material ( baseHighlightMaterial );
		
		highlightMaterial2.color =    Color.Lerp(highlightMaterial2.color, Color.black, chessStyleShift);
		attackOrangeMaterial2.color = Color.Lerp(attackOrangeMaterial2.color, Color.black, chessStyleShift);
		attackRedMaterial2.color =    Color.Lerp(attackRedMaterial2.color, Color.black, chessStyleShift);
		healGreenMaterial2.color =    Color.Lerp(healGreenMaterial2.color, Color.black, chessStyleShift);
		baseHighlightMaterial2.color= Color.Lerp(baseHighlightMaterial.color, Color.black, chessStyleShift);

		// The full target colours are captured here, before any fading, because
		// FadeHighlightedTiles later overwrites the material colours while blending from the
		// regular colours toward these targets.
		targetHighlightColor 		= highlightMaterial.color;
		targetHighlight2Color  		= highlightMaterial2.color;
		targetAttackOrangeColor 	= attackOrangeMaterial.color;
		targetAttackOrange2Color  	= attackOrangeMaterial2.color;
		targetAttackRedColor 		= attackRedMaterial.color;
		targetAttackRed2Color   	= attackRedMaterial2.color;
		targetBaseHighlightColor	= baseHighlightMaterial.color;
		targetBaseHighlight2Color   = baseHighlightMaterial2.color;
		targetHealGreenColor 		= healGreenMaterial.color;
		targetHealGreen2Color  		= healGreenMaterial2.color;

		// The suffixes are appended to the existing names, so running this method twice would
		// stack them.
		highlightMaterial.name  	   += "_highlight_1";
		highlightMaterial2.name 	   += "_highlight_2";
		attackOrangeMaterial.name 	   += "_attack_orange_1";
		attackOrangeMaterial2.name	   += "_attack_orange_2";
		attackRedMaterial.name   	   += "_attack_red_1";
		attackRedMaterial2.name  	   += "_attack_red_2";
		baseHighlightMaterial.name	   += "_base_highlight_1";
		baseHighlightMaterial2.name    += "_base_highlight_2";
		healGreenMaterial.name   	   += "_heal_green_1";
		healGreenMaterial2.name  	   += "_heal_green_2";
	}

	/// <summary>
	/// Gives every accessible tile the plain material pair, which clears any highlight colours.
	/// Inaccessible tiles keep whatever material they already have. The loops run up to and
	/// including GetSizeX() and GetSizeY().
	/// </summary>
	private void ShiftTiles()
	{
		//Shift materials
		for ( int i = 0; i <= GetSizeX(); i++) 
		{
			for ( int j = 0; j <= GetSizeY(); j++)
			{
				BaseTile thisTile =  GetTile(new TPosition(i,j));
				
				if ( !object.ReferenceEquals(thisTile, null) )
				{
					if (! thisTile.isAccessible)
					{
						continue;
					}
					thisTile.SetSharedMaterial(regularMaterial, regularMaterial2);
				}
			}
		}
	}
	
	void Update()
	{
		FadeHighlightedTiles ();

		// When the animation queue reports true, the running action is treated as over. Clearing
		// the flag can start the AI or end the turn. A friendly unit is then auto-selected only if
		// an ability set selectUnitNext.
		if ( AbilityAnimations.EvaluateAnimationItem () )
		{
			SetIsPerformingAction(false);

			if (CurrentTeam == UnitInfo.Teams.Friendly && selectUnitNext)
			{
				SelectRandomUnit();
				if (Singleton<CameraController>.instance && SelectedTile != null)
				{
					Singleton<CameraController>.instance.TranslateToPosition(SelectedTile.transform.position);
				}
				selectUnitNext = false;
			}
		}
	}


    /// <summary>
    /// Debug aid that renames each tile object to "(i, j)". Unlike ShiftTiles, its loops stop
    /// before the size values.
    /// </summary>
    public void DisplayTilePositions()
    {
        for (int i = 0; i < GetSizeX() ; i++)
        {
            for (int j = 0; j < GetSizeY(); j++ )
            {
				BaseTile ThisTile = Tiles[i,j];
				
				if ( !object.ReferenceEquals( ThisTile, null ) )
				{
	                ThisTile.gameObject.name = "(" + i + ", " + j + ")";
				}
            }
        }
    }

	/// <summary>
	/// A tap on a unit is redirected to that unit's tile. Objects that are neither a unit nor a
	/// tile are ignored, and only Tap gestures go further.
	/// </summary>
	private void TouchEvent(TouchGesture touchGesture)
	{
		BaseUnit unit = touchGesture.gameObject.GetComponent<BaseUnit> ();
		BaseTile tile = touchGesture.gameObject.GetComponent<BaseTile> ();
		if (object.ReferenceEquals(unit, null)) 
		{
			if(object.ReferenceEquals(tile, null))
			{
				return;
			}
		}
		else
		{
			tile = unit.GetTile();
		}

		if (touchGesture.gestureType == GestureType.Tap)
		{
			OnTileTapped(tile);
		}
	}

	/// <summary>
	/// Order of checks: a tap on the selected tile deselects it. With a unit selected and an
	/// ability chosen, an enemy-target ability on an enemy, or a friendly-target ability on a
	/// friend, fires if in range and otherwise moves toward the target and queues it. A tile-target
	/// ability fires on any other tile. Failing those, an empty tile is a move order. Every other
	/// case falls through to selecting an own-team player unit or playing the "impossible" sound.
	/// </summary>
	private void OnTileTapped(BaseTile NewTile)
	{
		if (IsPerformingAction ()) 
		{
			return;
		}

		if ( !object.ReferenceEquals(SelectedTile , null)) 
		{
			if ( object.ReferenceEquals( NewTile , SelectedTile) ) 
			{
				SetSelectedTile(null);
				return;
			} 
			else if ( SelectedTile.HasUnit() ) //Selected Tile has unit...
			{
				if (  !object.ReferenceEquals(SelectedAbility, null) )//...and we have an ability selected
				{
					if( NewTile.HasUnit()   //New tile has a unit...
					   && !NewTile.GetUnit().IsFriendly( SelectedTile.GetUnit() ) //...that is an enemy
					   && SelectedAbility.GetAbilityTarget() == ActiveAbility.AbilityTarget.EnemyUnit ) {
						if ( SelectedAbility.IsInRange(SelectedTile, NewTile))
						{
							OnCommandUseAbility(SelectedTile, NewTile, SelectedAbility);
						}
						else
						{
							UnitToAttack = NewTile;
							MoveToUnit(NewTile, SelectedAbility);
						}
						return;
					} 
					else if( NewTile.HasUnit()
					        && NewTile.GetUnit().IsFriendly( SelectedTile.GetUnit() )
					        && SelectedAbility.GetAbilityTarget() == ActiveAbility.AbilityTarget.FriendlyUnit ) 
					{
						if ( SelectedAbility.IsInRange(SelectedTile, NewTile))
						{
							OnCommandUseAbility(SelectedTile, NewTile, SelectedAbility);
						}
						else
						{
							UnitToAttack = NewTile;
							MoveToUnit(NewTile, SelectedAbility);
						}
						return;
					}
					else if ( !object.ReferenceEquals(NewTile, null) 
					         && !object.ReferenceEquals(NewTile, SelectedTile)
					         && SelectedAbility.GetAbilityTarget() == ActiveAbility.AbilityTarget.Tile)
					{
						// Range is not checked here. OnCommandUseAbility does that check and
						// refuses a target that is out of range.
						OnCommandUseAbility(SelectedTile, NewTile, SelectedAbility);
						return;
					}
				}
				//There was nothing to target with current ability
				if ( !NewTile.HasUnit()) //Move unit to new tile, if it's empty
				{
					if ( SelectedTile.GetUnit().CanMoveTo(NewTile) )
					{
						OnCommandMove(SelectedTile, NewTile);
					}
					else
					{
						SetSelectedTile(null);
					}
					return;
				}
				//No target to move or attack at
			}
		}

		if ( (NewTile.HasUnit() && NewTile.GetUnit().GetTeam() == CurrentTeam &&
		     !NewTile.GetUnit().IsAIControlled())) 
		{
			SetSelectedTile(NewTile);
		} 
		else 
		{
			// The sound is muted in the tutorial and after a team has won.
			if ( ! Tutorial && teamHasWon == UnitInfo.Teams.None)
			{
				AudioManager.Play(AudioName.Effects_Impossible);
			}
		}
	}

	/// <summary>
	/// Asks AIStrategy for the closest tile from which the ability reaches the target. If none is
	/// returned, no move is made.
	/// </summary>
	private void MoveToUnit(BaseTile newTile, ActiveAbility ability)
	{
		if ( !SelectedAbility.IsInRange(SelectedTile, newTile) )
		{
			BaseTile choice = AIStrategy.GetClosestTileForAttackingUnit(SelectedTile, newTile, ability, this);
			if (choice)
			{
				OnCommandMove(SelectedTile, choice);
			}
		}
	}

	/// <summary>
	/// The base tile and the ability's target tiles enter highlightedTiles first, so the reachable
	/// loop skips them and they keep their yellow, red or green. A reachable tile from which some
	/// enemy can be hit turns orange, and so does each enemy it can hit. Resetting colorTransition
	/// restarts the fade-in.
	/// </summary>
	private void HighlightReachableTiles(BaseTile root, BaseUnit unit, ActiveAbility ability)
	{
		ResetHighlightedTiles ();
		
		if (!ShowHighlightedTiles)
		{
			return;
		}
		if (!TeamHasPlayerControlledUnits(unit.GetTeam()))
		{
			return;
		}

		colorTransition = 0f;
		HighlightBaseTile(root);
		HighlightAttackableTiles(root, unit, ability);
		reachableTiles = unit.GetAcessibleTiles ();
		
		foreach (BaseTile ThisTile in reachableTiles) 
		{
			if ( highlightedTiles.Contains( ThisTile ) )
			{
				continue;
			}
			else if ( !object.ReferenceEquals( ability, null ) 
			         && !ThisTile.HasAttackableUnit()
			         && unit.CanAttackAnyoneFromLocation(ThisTile, ability) ) 
			{
				ThisTile.SetSharedMaterial( attackOrangeMaterial, attackOrangeMaterial2);
				foreach (UnitInfo enemy in UnitManager.GetAllEnemyUnitsAlive())
				{
					if (unit.CanAttackSpecificFromLocation(ThisTile, ability, enemy.myUnit) 
					    && !highlightedTiles.Contains(enemy.myUnit.GetTile()))
					{
						enemy.myUnit.GetTile().SetSharedMaterial( attackOrangeMaterial, attackOrangeMaterial2);
						highlightedTiles.Add(enemy.myUnit.GetTile());
					}
				}
			} 
			else 
			{
				ThisTile.SetSharedMaterial(highlightMaterial, highlightMaterial2);
			}
		}
		
		highlightedTiles.AddRange (reachableTiles);
		reachableTiles.Clear ();
	}

	private void HighlightBaseTile(BaseTile tile)
	{
		if (!ShowHighlightedTiles)
		{
			return;
		}
		tile.SetSharedMaterial (baseHighlightMaterial, baseHighlightMaterial2);
		highlightedTiles.Add (tile);
	}

	/// <summary>
	/// Candidates are the tiles within the ability's maximum range, kept only if CanUseAbility
	/// allows them from root. Tiles holding a unit of CurrentTeam, not of the acting unit's team,
	/// turn green. All others turn red.
	/// </summary>
	private void HighlightAttackableTiles(BaseTile root, BaseUnit unit, ActiveAbility ability)
	{
		attackableTiles.Clear ();
		if ( object.ReferenceEquals ( ability, null ) )
		{
			return;
		}

		int range = ability.GetMaxRange ();
		List<BaseTile> tiles = GetTilesInRadius (root.GetPosition(), range, true);

		foreach (BaseTile thisTile in tiles)
		{
			if ( !ability.CanUseAbility(root, thisTile) )
			{
				continue;
			}
			highlightedTiles.Add (thisTile);
			if ( thisTile.HasUnit() && thisTile.GetUnit().GetTeam() == CurrentTeam )
			{
				thisTile.SetSharedMaterial( healGreenMaterial, healGreenMaterial2);
			}
			else 
			{
				thisTile.SetSharedMaterial( attackRedMaterial, attackRedMaterial2);
			}
		}
	}

	Color targetHighlightColor;
	Color targetHighlight2Color;
	Color targetAttackOrangeColor;
	Color targetAttackOrange2Color;
	Color targetAttackRedColor;
	Color targetAttackRed2Color;
	Color targetBaseHighlightColor;
	Color targetBaseHighlight2Color;
	Color targetHealGreenColor;
	Color targetHealGreen2Color;
	float colorTransition;
	/// <summary>
	/// colorTransition grows by 7 per second and stops at 1, so a fade takes about 0.14 s. At 60
	/// fps it rises about 0.117 per frame and is full after 9 frames. The base highlight is not
	/// blended here, so it shows at full colour at once. Nothing fades without a TimeWrapper
	/// instance.
	/// </summary>
	private void FadeHighlightedTiles()
	{
		if ( highlightedTiles.Count > 0 && Singleton<TimeWrapper>.instance &&
		    colorTransition < 1f)
		{
			colorTransition 				+= TimeWrapper.DeltaTime() * 7f;
			colorTransition = Mathf.Min(colorTransition, 1f);
			                              

			highlightMaterial.color 	   	 = Color.Lerp(regularMaterial.color, targetHighlightColor, colorTransition);
			highlightMaterial2.color	   	 = Color.Lerp(regularMaterial2.color, targetHighlight2Color, colorTransition);
			attackOrangeMaterial.color 	 	= Color.Lerp(regularMaterial.color, targetAttackOrangeColor, colorTransition);
			attackOrangeMaterial2.color 	 = Color.Lerp(regularMaterial2.color, targetAttackOrange2Color, colorTransition);
			attackRedMaterial.color 	 	= Color.Lerp(regularMaterial.color, targetAttackRedColor, colorTransition);
			attackRedMaterial2.color 	 	= Color.Lerp(regularMaterial2.color, targetAttackRed2Color, colorTransition);		
			healGreenMaterial.color 	 	= Color.Lerp(regularMaterial.color, targetHealGreenColor, colorTransition);
			healGreenMaterial2.color 	 	= Color.Lerp(regularMaterial2.color, targetHealGreen2Color, colorTransition);
		}
	}

	private void ResetHighlightedTiles()
	{
		foreach (BaseTile ThisTile in highlightedTiles) 
		{
			ThisTile.SetSharedMaterial(regularMaterial, regularMaterial2);
		}
		highlightedTiles.Clear ();
		attackableTiles.Clear ();
		expandedTiles.Clear ();
		reachableTiles.Clear ();
	}
	
	/// <summary>
	/// Target tile kept when a detailed attack menu opens. It is cleared on every selection change.
	/// </summary>
	BaseTile DetailedAttackMenu;

	/// <summary>
	/// ignore_blocking lets OnUnitMoveCompleted reselect while the action flag is still set.
	/// Deselecting (null) keeps SelectedAbility as it was. The selection plane and hero panel
	/// change only during the friendly turn.
	/// </summary>
	public void SetSelectedTile(BaseTile t, bool ignore_blocking = false)
	{
		if (!ignore_blocking && IsPerformingAction ()) 
		{
			return;
		}

		if (object.ReferenceEquals (t, SelectedTile)) 
		{
			return;
		}

		BaseTile previous = SelectedTile;
		SelectedTile = t;
		DetailedAttackMenu = null;

		if ( !object.ReferenceEquals (SelectedAbility, null) && !object.ReferenceEquals (t, null)) 
		{
			if (!t.HasAttackableUnit() || !t.GetUnit().HasAbility(SelectedAbility))
			{
				SelectedAbility = null;
			}
		}

		if ( !object.ReferenceEquals (SelectedTile, null) 
		     && SelectedTile.HasAttackableUnit() &&
		    object.ReferenceEquals (SelectedAbility, null))
		{
			SelectedAbility = SelectedTile.HasAttackableUnit() ? SelectedTile.GetUnit().NormalAttack : null;
		}

		ResetHighlightedTiles();
		if ( !object.ReferenceEquals (t, null) && t.HasAttackableUnit() ) 
		{
			HighlightReachableTiles( t, t.GetUnit(), SelectedAbility );
		}

		UpdateAbilitySelectionButtons(t, previous);

		if (CurrentTeam == UnitInfo.Teams.Friendly)
		{
			if (t != null)
			{
				if (t.GetUnit() != null)
				{
					selectionPlane.transform.position = t.GetUnit().transform.position + new Vector3(0,0.01f,0);
					selectionPlane.transform.parent = t.GetUnit().transform;
					CharactersInBattle.Instance().SetSelectedHero(t.GetUnit().unitInfo);
				}
				else
				{
					CharactersInBattle.Instance().SetSelectedHero(null);
				}
			}
			else
			{
				selectionPlane.transform.parent = null;
				selectionPlane.transform.position = new Vector3(0,-1,0);
				CharactersInBattle.Instance().SetSelectedHero(null);
			}
		}

		ScriptedSequences.OnSelectedTile (t);
	}

	/// <summary>
	/// When the new tile has no attackable unit, the previous tile is used for the level check and
	/// the button list. Buttons stay visible while an icon animation is pending. They are hidden if
	/// the unit's first ability fails its level requirement or the team is fully AI-controlled.
	/// </summary>
	private void UpdateAbilitySelectionButtons(BaseTile t, BaseTile previous)
	{
		bool hasAbilities = !object.ReferenceEquals (t, null) && t.HasAttackableUnit ();
		if (!hasAbilities)
		{
			t = previous;
		}
		if (hasAbilities)
		{
			AbilityButtons.SetUnit(t.GetUnit());
		}
		if (waitingForIconAnimation)
		{
			hasAbilities = true;
		}
		if (t.GetUnit() && t.GetUnit().ActiveAbilities.Count > 0 && 
		    !t.GetUnit().ActiveAbilities[0].MeetsLevelRequirement(t))
		{
			hasAbilities = false;
		}

		if (!TeamHasPlayerControlledUnits(CurrentTeam))
		{
			hasAbilities = false;
		}
		if (hasAbilities)
		{
			AbilityButtons.ShowButtons(true, t.GetUnit().ActiveAbilities);
		}
		else
		{
			AbilityButtons.ShowButtons(false, null);
		}
	}

	/// <summary>
	/// With no selected tile, the ability is forced to null. A cooldown or level refusal returns
	/// before SelectedAbility changes, so the earlier choice stays. Self-target abilities fire on
	/// the selected unit as soon as they are chosen.
	/// </summary>
	public void SetSelectedAbility(ActiveAbility ability)
	{
		if (IsPerformingAction ()) 
		{
			return;
		}

		if (object.ReferenceEquals (SelectedTile, null)) 
		{
			ability = null;
		}

		//Ability on cooldown?
		if ( !object.ReferenceEquals(ability, null) ) 
		{
			if ( ability.OnCooldown )
			{
				Debug.Log("Unable to use ability '" + RCLocalization.GetString( ability.abilityName ) + "': it's on cooldown!");
				return;
			} 
			else if ( !ability.MeetsLevelRequirement(SelectedTile) )
			{
				Debug.Log("Unable to use ability '" 
				          + RCLocalization.GetString( ability.abilityName ) + "', not high enough level!");
				return;
			}
		}
		
		//Ability is OK to use
		SelectedAbility = ability;
		ResetHighlightedTiles ();
		if ( !object.ReferenceEquals (SelectedTile, null) && SelectedTile.HasAttackableUnit() ) 
		{
			HighlightReachableTiles( SelectedTile, SelectedTile.GetUnit(), SelectedAbility);
		}

		if (! object.ReferenceEquals (ability, null)
		         && ability.GetAbilityTarget() == ActiveAbility.AbilityTarget.Self)
		{
			OnCommandUseAbility(SelectedTile, SelectedTile, ability);
		}
	}

	/// <summary>
	/// Checks run in order: null ability, ended turn, cooldown, level, range (skipped for
	/// self-target), CanUseAbility, then scripted permission. The optional input, such as an arrow
	/// count, becomes 0 when absent. Any ability that is not a StandardAttack gets a two-turn
	/// cooldown and an icon switch.
	/// </summary>
	public void OnCommandUseAbility( BaseTile from, BaseTile to, ActiveAbility ability, int? input = null)
	{
		if (object.ReferenceEquals (ability, null))
		{
			Debug.LogError("Unable to use NULL ability!");
			return;
		}
		// The from tile must hold a unit, because it is dereferenced here without a check.
		if (from.GetUnit().HasEndedTurn())
		{
			Debug.Log("Unable to use ability '" + RCLocalization.GetString( ability.abilityName ) + "': unit's turn has ended!");
			return;
		}
		//Ability on cooldown?
		if ( ability.OnCooldown )
		{
			Debug.Log("Unable to use ability '" + RCLocalization.GetString( ability.abilityName ) + "': it's on cooldown!");
			return;
		} 
		else if ( !ability.MeetsLevelRequirement(from) )
		{
			Debug.Log("Unable to use ability '" + RCLocalization.GetString( ability.abilityName ) + "', not high enough level!");
			return;
		}
		else if ( ability.GetAbilityTarget() != ActiveAbility.AbilityTarget.Self  
		         && !ability.IsInRange( from, to ) )
		{
			Debug.Log("Unable to use ability '" + RCLocalization.GetString( ability.abilityName ) + "', target not in range");
			return;
		}

		int input_value = input.HasValue ? input.Value : 0;
		if ( !ability.CanUseAbility(from, to, input_value) )
		{
			Debug.LogError("Unable to use ability '" + RCLocalization.GetString( ability.abilityName ) + "' with current target!");
			return;
		}

		if ( !ScriptedSequences.CanUserUseAbility(from, to, ability) )
		{
			return;
		}

		if ( HasDetailedAttackMenu(from, ability) && !input.HasValue )
		{
			DetailedAttackMenu = to;
			Debug.Log("Opened detailed UI box!");
			return;
		}

		//It's OK to use the ability
		Debug.Log("Using ability '" + RCLocalization.GetString( ability.abilityName ) + "'!");

		if ( ability as StandardAttack == null )
		{
			ability.OnCooldown = true;
			ability.CooldownTimer = 2;
			waitingForIconAnimation = true;
			AbilityButtons.SwitchAbilityIcon(ability);
		}

		//Deselect the attacking unit
		SetSelectedTile(null);
		SetIsPerformingAction(true);

		// One-shot subscription: OnAbilityActivationCompleted removes itself, and that removal is
		// what clears the action flag.
		ability.OnActivationCompleteDelegates.Add(OnAbilityActivationCompleted);
		if ( Singleton<CameraController>.instance )

		{
			Singleton<CameraController>.instance.TranslateToPosition( 
			        (from.gameObject.transform.position + to.gameObject.transform.position) * 0.5f);
		}

		ScriptedSequences.OnCommandUseAbility ();

		// Set before UseAbility, so that when the animation queue ends Update selects the next
		// friendly unit.
		selectUnitNext = true;
		ability.UseAbility (ref from, ref to, input_value);
	}
	
	public void OnAbilityActivationCompleted(ActiveAbility ability, BaseTile user, BaseTile target)
	{
		Debug.Log ("OnAbilityActivationCompleted");
		// Removing itself keeps each use's completion from firing again on later uses of the same
		// ability.
		ability.OnActivationCompleteDelegates.Remove(OnAbilityActivationCompleted);
		SetIsPerformingAction (false);
	}

	/// <summary>
	/// Refuses the move if action points run short, if the unit cannot move there, or if a scripted
	/// sequence forbids it. The unit is then animated along the A* path, and the tile's ownership
	/// changes at once, before the animation finishes. The flag is set last, so the checks above
	/// run while input is still open.
	/// </summary>
	public void OnCommandMove(BaseTile from, BaseTile to)
	{
		if ( !from.GetUnit().HasEnoughActionPointsToMoveTo(to) )
		{
			Debug.Log("Not enough Movement Points to move there!");
			return;
		} 
		else if ( !from.GetUnit().CanMoveTo(to) )
		{
			Debug.Log("Can't move there!");
			return;
		}

		if ( !ScriptedSequences.CanUserMoveToTile(from, to) )
		{
			return;
		}

		List<BaseTile> path = AStarNavigation.AStarPath (from, to, this, from.GetUnit());

		if (path == null)
		{
			Debug.Log("A* path not found from " + from.GetPosition() + " to " + to.GetPosition());
		}
		if (from.GetUnit().MyTeam == UnitInfo.Teams.Friendly) {
			new Metric.CharacterPosition (to.GetPosition ().GetX(), to.GetPosition ().GetY(), from.GetUnit().GetType().ToString(), false);	
		}
		from.GetUnit().DoMove(path);
		from.GetUnit().OnMoveCompleteDelegates.Add(OnUnitMoveCompleted);
		to.MoveUnitToTile(from.GetUnit());
		
		if ( Singleton<CameraController>.instance )
		{
			Singleton<CameraController>.instance.TranslateToPosition(to);
		}
		AbilityButtons.ShowButtons(false, null);
		SetIsPerformingAction(true);
	}
	
	//Subscriber delegate
	public void OnUnitMoveCompleted(BaseUnit u)
	{
		CharactersInBattle.Instance().UpdateActionPoints();

		u.OnMoveCompleteDelegates.Remove(OnUnitMoveCompleted);
		if (TeamHasPlayerControlledUnits(u.MyTeam))
		{
			SetSelectedTile(u.GetTile(), true);
		}
		SetIsPerformingAction (false);

		if ( UnitToAttack != null && SelectedTile != null && SelectedTile.HasAttackableUnit() )
		{
			OnCommandUseAbility(SelectedTile, UnitToAttack, SelectedAbility);
		}
		UnitToAttack = null;
	}

	/// <summary>
	/// A unit still counts as able to act when it has not ended its turn and either has action
	/// points or can attack someone from where it stands.
	/// </summary>
	protected bool DoesCurrentTeamHaveMovesLeft()
	{
		List<BaseUnit> units = GetUnitsByTeam(CurrentTeam);
		
		foreach (BaseUnit u in units)
		{
			if (u.HasEndedTurn())
			{
				continue;
			}
			if ( u.ActionPoints.GetValue() == 0 && ! u.CanAttackAnyoneFromLocation() )
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Marks each team that still has an attackable unit on the board. The flags are indexed by the
	/// enum's numeric value and sized by the number of enum names, so the team values must run
	/// contiguously from zero. Enemy absence is checked first, so a board with neither team counts
	/// as a friendly win.
	/// </summary>
	protected UnitInfo.Teams DidATeamWin()
	{
		List<bool> teams = new List<bool>();

		int numTeams = System.Enum.GetNames( typeof(UnitInfo.Teams) ).Length;

		for (int i = 0 ; i < numTeams ; i++){
			teams.Add(false);
		}

		BaseTile t;
		
		// Loop through arrays
		for (int i = 0, x = Tiles.GetLength(0); i < x; i++) 
		{
			for (int j = 0, y = Tiles.GetLength(1); j < y; j++)
			{
				t = Tiles[i,j];
				
				if ( object.ReferenceEquals(t, null) )
				{
					continue;
				} 
				else if ( !t.HasAttackableUnit() )
				{
					continue;
				}
				
				int teamId = (int) t.GetUnit().GetTeam();
				teams[teamId] = true;
			}
		}
		
		if ( ! teams[ (int) UnitInfo.Teams.Enemy ] )
		{
			return UnitInfo.Teams.Friendly;
		} 
		else if (! teams[ (int) UnitInfo.Teams.Friendly ] )
		{
			return UnitInfo.Teams.Enemy;
		} 
		return UnitInfo.Teams.None;
	}

	/// <summary>
	/// The win check comes first, so a win is detected even while an action is still running. A
	/// turn passes only when the current team has nothing left to do and no action is in progress.
	/// </summary>
	public void PerformAutomaticTurnEnd()
	{ 
		UnitInfo.Teams whichTeamWon = DidATeamWin ();
		if ( whichTeamWon != UnitInfo.Teams.None)
		{
			OnTeamWin( whichTeamWon );
			return;
		}
		if ( DoesCurrentTeamHaveMovesLeft() )
		{
			return;
		}
		if ( IsPerformingAction() )
		{
			return;
		}
		NextTurn();
	}

	/// <summary>
	/// Once set, OnTeamWin ignores further calls, and OnTileTapped stops playing the "impossible"
	/// sound.
	/// </summary>
	private UnitInfo.Teams teamHasWon = UnitInfo.Teams.None;

	/// <summary>
	/// Runs only once. Setting the action flag to true blocks input for the rest of the battle. The
	/// victory or defeat sound is queued, and the post-win step runs 0.2 seconds later.
	/// </summary>
	public void OnTeamWin(UnitInfo.Teams team)
	{
		if (teamHasWon != UnitInfo.Teams.None)
		{
			return;
		}

		teamHasWon = team;
		if (TeamWinEvent != null) TeamWinEvent(team);
		SetIsPerformingAction(true);
		
		AbilityAnimations.PushSoundAnimation
			(null, team == UnitInfo.Teams.Friendly ? AudioName.Effects_Victory : AudioName.Effects_Defeat);
		
		float camera_speed = 0f;
		if ( camera_speed > 0 )
		{
			List<BaseUnit> teamUnits = GetUnitsByTeam(team);
			
			foreach (BaseUnit u in teamUnits)
			{
				if (u.animationHandler == null) {
					continue;
				}
				u.animationHandler.Play(AnimationHandler.Animations.Win, 1.5f * camera_speed);
			}
			StartCoroutine(CallOnTeamPostWin(team, 1.9f / camera_speed ));
		} 
		else
		{
			StartCoroutine(CallOnTeamPostWin(team, 0.2f));
		}
	}
	
	private IEnumerator CallOnTeamPostWin(UnitInfo.Teams team, float sleep)
	{
		while (sleep > 0)
		{
			float s = sleep;
			sleep = 0; //In case it changes during sleep
			yield return new WaitForSeconds(s);
		}
		OnTeamPostWin(team);
	}

	/// <summary>
	/// A friendly win keeps the base rewards. On a loss they are scaled by 0.75 times the share of
	/// enemies that have fallen. Example: base 100 with 3 of 4 enemies fallen gives ceil(100 × 0.75
	/// × 0.75) = ceil(56.25) = 57, which then passes through CalculateGoldOrExp. A loss with no
	/// enemy units gives nothing.
	/// </summary>
	private void OnTeamPostWin(UnitInfo.Teams team)
	{
		Debug.Log ("Team " + team + " won!!!");
		var xpToGive = PlayerProgress.GetExpForBattle(Singleton<PlayerProgress>.instance.CurrentBattle);

		var goldToGive = PlayerProgress.GetGoldForBattle(Singleton<PlayerProgress>.instance.CurrentBattle);


		if (Singleton<PlayerProgress>.instance && team == UnitInfo.Teams.Friendly)
		{
		}
		else if(UnitManager.GetAllEnemyUnits().Count > 0){

			var deadUnitsInEnemyTeam = UnitManager.GetAllEnemyUnits().FindAll(p => p.healthStatus == UnitInfo.HealthStatus.Fallen).Count;

			xpToGive = Mathf.CeilToInt(xpToGive* percentLoseReward* (((float) deadUnitsInEnemyTeam)/((float)UnitManager.GetAllEnemyUnits().Count)));
			xpToGive = PlayerProgress.CalculateGoldOrExp(xpToGive, Singleton<PlayerProgress>.instance.CurrentBattle);

			goldToGive = Mathf.CeilToInt(goldToGive* percentLoseReward* (((float) deadUnitsInEnemyTeam)/((float)UnitManager.GetAllEnemyUnits().Count)));
			goldToGive = PlayerProgress.CalculateGoldOrExp(goldToGive, Singleton<PlayerProgress>.instance.CurrentBattle);

		}
		else{
			Debug.Log ("No enemy units found. No XP or Gold given");
			xpToGive = 0;
			goldToGive = 0;
		}
		if(!Tutorial || Multiplayer)
		{
			foreach (UnitInfo unit in UnitManager.GetAllFriendlyUnits())
			{
				// Iterates backward so that a passive removing itself during OnBattleEnd does not
				// cause the next one to be skipped. A unit is saved once per passive, so a unit
				// with no passives is not saved here.
				for (int i = unit.passiveAbilities.Count - 1; i >= 0; i--)
				{
					unit.passiveAbilities[i].OnBattleEnd(unit);
					unit.SaveData();
				}
			}
		}

		if (team == UnitInfo.Teams.Friendly) {
			StaticInfo.hasWon = true;
		} else {
			StaticInfo.hasWon = false;
		}

		StaticInfo.xpToGive = xpToGive;
		StaticInfo.goldToGive = goldToGive;

		StaticInfo.SetUnitsInBattle();
		
		if (Singleton<PlayerProgress>.instance && team == UnitInfo.Teams.Friendly)
		{
			PlayerProgress.WonBattle();
		}
		else if ( !Singleton<PlayerProgress>.instance )
		{
			Debug.LogError("Failed to progress, no PlayerProgress instance");
		}

		// Setting the team to None makes any later NextTurn call a no-op.
		CurrentTeam = UnitInfo.Teams.None;
		if (!Multiplayer)
		{
			PlayerProgress.SaveData();
		}


		BattleFinishedScreen.GetInstance().Show(team);
	}
	
	/// <summary>
	/// Persists every unit in the battle. Tutorial and multiplayer battles are never saved.
	/// </summary>
	private void Save()
	{
		if ( Tutorial || Multiplayer )
		{
			return;
		}

		foreach (UnitInfo unit in UnitManager.GetAllUnitsInBattle())
		{
			unit.SaveData();
		}
	}

	public void OnBeginBattle(bool save = true)
	{
		if (save)
		{
			Save();
		}
		ShiftTiles();
		UpdateEndTurnButton();
	}
	
	/// <summary>
	/// no_team_change keeps the same team but still ends and restarts its turn. The first pass
	/// zeroes every unit's action points and ends the last team's turn and ability timers. The
	/// second pass zeroes them again and starts the current team's turn. End must come before start
	/// so that a same-team call works. The next-turn voice plays only when the turn passes to the
	/// enemy.
	/// </summary>
	public void NextTurn(bool no_team_change = false)
	{
		if (CurrentTeam == UnitInfo.Teams.None)
		{
			return;
		}
		currentTurn++;
		SetSelectedTile(null);

		UnitInfo.Teams lastTeam = CurrentTeam;
		if (!no_team_change)
		{
			if ( CurrentTeam == UnitInfo.Teams.Enemy )
			{
				CurrentTeam = UnitInfo.Teams.Friendly;
			} 
			else 
			{
				CurrentTeam = UnitInfo.Teams.Enemy;

				AbilityAnimations.PushSoundAnimation
					(null, RCLocalization.GetCurrentLanguage () == RCLocalization.LocalizationLanguage.Danish 
					 ? AudioName.Voice_NextTurnDA : AudioName.Voice_NextTurnEN);
			}
		}

		if (TeamHasPlayerControlledUnits(CurrentTeam))
		{
			PositionCameraAtUnits();
			Singleton<PlayerProgress>.instance.MyTurn = true;
		}
		else 
		{
			Singleton<PlayerProgress>.instance.MyTurn = false;
		}

		if (!Tutorial && !Multiplayer)
		{
			PlayerProgress.SaveData();
		}
	
		FeedbackBattlefield.GetInstance().ShowFeedback(CurrentTeam);
		// Loop through arrays
		for (int i = 0, x = Tiles.GetLength(0); i < x; i++)
		{
			for (int j = 0, y = Tiles.GetLength(1); j < y; j++)
			{
				BaseTile ThisTile = Tiles[i, j];
				
				if ( object.ReferenceEquals(ThisTile, null) )
				{
					continue;
				}
				
				
				if ( ThisTile.HasUnit() )
				{
					ThisTile.GetUnit().ActionPoints.SetValue(0);
					if (ThisTile.GetUnit().GetTeam() == lastTeam)
					{
						foreach (ActiveAbility aa in ThisTile.GetUnit().ActiveAbilities)
						{
							aa.OnNextTurn();
						}
						ThisTile.GetUnit().OnTeamTurnEnd();
					}
				}
			}
		}
		
		// Loop through arrays
		for (int i = 0, x = Tiles.GetLength(0); i < x; i++)
		{
			for (int j = 0, y = Tiles.GetLength(1); j < y; j++)
			{
				BaseTile ThisTile = Tiles[i, j];
				
				if ( object.ReferenceEquals(ThisTile, null) )
				{
					continue;
				}

				
				if ( ThisTile.HasUnit() )
				{
					ThisTile.GetUnit().ActionPoints.SetValue(0);
					if (ThisTile.GetUnit().GetTeam() != CurrentTeam)
					{
						continue;
					}

					ThisTile.GetUnit().OnTeamTurnStart();
				} 
			}
		}
		
		Save();
		UpdateEndTurnButton();

		if (TeamHasPlayerControlledUnits(CurrentTeam))
		{
			CharactersInBattle.Instance().UpdateBars();
		}

		AbilityAnimations.PushSleepAnimation (.6f);
		// Inflictions act after the 0.6-second pause has been queued, so their effects follow it.
		InflictionsTurn ();
		if (TeamHasPlayerControlledUnits (CurrentTeam)) 
		{
			SelectRandomUnit ();
		} 
		else 
		{
			AbilityButtons.ShowButtons(false, null);
		}
		if (SelectedTile != null) 
		{
			// Needs a CameraController instance whenever a unit has been selected.
			Singleton<CameraController>.instance.TranslateToPosition (SelectedTile.transform.position);
		} 
		else 
		{
			Debug.Log ("No unit");
		}
		//The pause pushed above is an action: the queue's end ends it
		SetIsPerformingAction(true);
	}

	/**
	 * Set the camera to focus the center of all the units on the given team.
	 **/
	public void TranslateCameraToTeamUnits(UnitInfo.Teams team)
	{
		Vector3 v = new Vector3 (0, 0, 0);
		int cntr = 0;
		
		for (int i = 0, x = Tiles.GetLength (0); i < x; i++) {
			for (int j = 0, y = Tiles.GetLength (1); j < y; j++) {
				BaseTile t = Tiles [i, j];
				if (object.ReferenceEquals(t, null)) {
					continue;
				}
				if (!t.HasUnit ()) {
					continue;
				}
				if (t.GetUnit().GetTeam() != team) {
					continue;
				}
				
				v += t.gameObject.transform.position;
				cntr++;
			}
		}
		
		if (cntr <= 0) {
			return;
		}
		
		v /= cntr;
		
		Singleton<CameraController>.instance.TranslateToPosition (v);
	}

	/// <summary>
	/// One-shot subscriber: it removes itself before clearing the action flag.
	/// </summary>
	public void OnFeedbackComplete()
	{
		FeedbackBattlefield.GetInstance().OnFeedbackCompleteDelegates.Remove(OnFeedbackComplete);
		SetIsPerformingAction(false);
	}
	
	public UnitInfo.Teams GetCurrentTeam()
	{
		return CurrentTeam;
	}

	/// <summary>
	/// Expires and removes any earlier infliction on the same tile before adding the new one. The
	/// index advances only when nothing was removed, because RemoveAt shifts later items down.
	/// Example: [A(t1), B(t2), C(t1)] plus a new t1 entry expires A and C, keeps B, then appends
	/// the new one.
	/// </summary>
	public void AddInfliction(TileInfliction infliction)
	{
		int count = 0;
		while (count < tileInflictions.Count)
		{
			if (tileInflictions[count].GetTargetTile() == infliction.GetTargetTile())
			{
				tileInflictions[count].OnExpire();
				tileInflictions.RemoveAt(count);
			}
			else
			{
				count++;
			}
		}
		tileInflictions.Add (infliction);

	}

	/// <summary>
	/// Each infliction receives the team that now has the turn. Expired ones are removed only after
	/// the loop, since changing the list inside foreach would throw.
	/// </summary>
	private bool InflictionsTurn()
	{
		bool anyAction = false;
		foreach (TileInfliction infliction in tileInflictions)
		{
			if ( infliction.OnNewTurn( GetCurrentTeam() ) )
			{
				anyAction = true;
			}
		}
		tileInflictions.RemoveAll(infliction => infliction.IsExpired());
		return anyAction;
	}

	public bool IsPerformingAction()
	{
		return isPerformingAction;
	}

	/// <summary>
	/// Setting true only blocks input. Clearing it gives the AI the first chance to act (outside
	/// tutorial and multiplayer), then the scripted sequence. Either one can claim control by
	/// returning true. Otherwise the automatic turn end is tried. These callbacks may issue
	/// commands that set the flag again.
	/// </summary>
	public void SetIsPerformingAction(bool b)
	{
		isPerformingAction = b;
		if (!isPerformingAction)
		{
			if (!Tutorial && !Multiplayer && EnemyController.EvalulateAI())
			{
				return;
			}
			if (ScriptedSequences.EvalulateSequence())
			{
				return;
			}
			PerformAutomaticTurnEnd();
		}
	}

	/// <summary>
	/// Only attackable units are included, listed in tile scan order by first index, then second.
	/// </summary>
	public List<BaseUnit> GetUnitsByTeam(UnitInfo.Teams team)
	{
		List<BaseUnit> result = new List<BaseUnit> ();

		// Loop through arrays
		for (int i = 0, x = Tiles.GetLength(0); i < x; i++) {
			for (int j = 0, y = Tiles.GetLength(1); j < y; j++) {
				BaseTile ThisTile = Tiles [i, j];
				
				if ( object.ReferenceEquals(ThisTile, null) )
				{
					continue;
				}
				if ( ThisTile.HasAttackableUnit () && ThisTile.GetUnit().GetTeam() == team)
				{
					result.Add(ThisTile.GetUnit());
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true at the first non-AI attackable unit of the team, and false if the team's units
	/// are all AI-controlled. default_value is returned only when the team has no attackable unit
	/// at all.
	/// </summary>
	public bool TeamHasPlayerControlledUnits(UnitInfo.Teams team, bool default_value=false)
	{
		int cntr_num_units = 0;
		// Loop through arrays
		for (int i = 0, x = Tiles.GetLength(0); i < x; i++) {
			for (int j = 0, y = Tiles.GetLength(1); j < y; j++) {
				BaseTile ThisTile = Tiles [i, j];
				
				if ( object.ReferenceEquals(ThisTile, null) )
				{
					continue;
				}
				if ( !ThisTile.HasAttackableUnit ()) {
					continue;
				}
				if ( ThisTile.GetUnit().GetTeam() != team)
				{
					continue;
				}
				cntr_num_units++;
				if ( ThisTile.GetUnit().IsAIControlled() ) {
					continue;
				}

				return true;
			}
		}
		if (cntr_num_units > 0) {
			return false;
		}
		return default_value;
	}

	/// <summary>
	/// Looks the buttons up by tag on each call. Every object with that tag needs a
	/// BattlefieldButtons component.
	/// </summary>
	public void UpdateEndTurnButton()
	{
		var buttons = GameObject.FindGameObjectsWithTag("EndTurnButton");
		
		foreach (GameObject button in buttons)
		{
			button.GetComponent<BattlefieldButtons>().OnBattleStateChanged();
		}
		
	}

	public BaseTile GetSelectedTile(){
		return SelectedTile;
	}

	public bool HasDetailedAttackMenu(BaseTile t, ActiveAbility ab)
	{
		if (t == null)
		{
			return false;
		}
		if (!t.HasAttackableUnit())
		{
			return false;
		}
		BaseUnit u = t.GetUnit();
		if (u == null)
		{
			return false;
		}
		if ( !object.ReferenceEquals(u.NormalAttack, ab) ) 
		{
			return false;
		}
		return false;
	}

	private void OnGUI()
	{
	}

	private void RenderCurrentArrowCount(BaseUnit u)
	{
		Vector3 pos = Singleton<CameraController>.instance.camera.WorldToScreenPoint(u.transform.position);

		float width = 100;
		float height = 30;

		GUI.Box (new Rect(pos.x-width/2, Screen.height - pos.y-90-height/2, width, height), 
		         "Arrows: " + u.Arrows.GetValue().ToString() 
				 + " / " + u.Arrows.GetBaseValue().ToString());
	}

	private void RenderDetailedAttackMenu()
	{
		if ( DetailedAttackMenu == null )
		{
			return;
		}
		else if ( SelectedTile == null )
		{
			return;
		}
		BaseUnit u = SelectedTile.GetUnit();
		if ( u == null )
		{
			return;
		}

		int box_x = 10;
		int box_y = 10;
		
		GUI.Box(new Rect(box_x + 50, box_y, 100, 40), "Arrows: " + 
		   u.Arrows.GetValue().ToString() + " / " 
		   + u.Arrows.GetBaseValue().ToString());
		box_y += 40;

		GUI.Box(new Rect(box_x, box_y, 200, 40), "Select arrows to fire!");
		box_y += 40;
		for (int i = 1; i <= u.Arrows.GetValue(); i++)
		{
			Rect r = new Rect(box_x + 50, box_y, 100, 40);
			box_y += 40;
			if (GUI.Button(r, i + " arrow"))
			{
				OnCommandUseAbility( SelectedTile, DetailedAttackMenu, u.NormalAttack, i);
			}
		}
	}

	/// <summary>
	/// Picks uniformly among the tiles within the radius, excluding t itself and any tile holding
	/// an attackable unit. Random.Range with int arguments excludes its upper bound, so every
	/// remaining index can be chosen.
	/// </summary>
	public BaseTile GetTileNear(BaseTile t, int radius)
	{
		List<BaseTile> tiles = GetTilesInRadius(t.GetPosition(), radius, true);
		tiles.Remove(t);
		tiles.RemoveAll(tile => tile.HasAttackableUnit());
		return tiles[Random.Range(0, tiles.Count)];
	}
}
