/*
 * Represents one battlefield grid square. It holds a grid position, a move cost and an
 * accessibility flag, the unit standing on it, and any friendly arrows lying there. A tile can
 * also hold an emulated unit. That unit takes precedence over the real one in HasUnit and GetUnit,
 * and while it is set, real moves onto the tile are refused. MoveUnitToTile detaches the unit from
 * its previous tile, links unit and tile both ways, and then lets a friendly archer pick up
 * arrows. Distances are Manhattan distances on the grid position.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseTile : MonoBehaviour
{
	private TPosition position;

	public int moveCost = 1;

	public bool isAccessible = true;
	public bool isImmuneToStatusEffects = false;

	private BaseUnit UnitOnTile;
	private BaseUnit EmulatedUnitOnTile;
	/// <summary>
	/// Number of friendly arrows lying here, kept alongside the ArrowsOnTile objects that show
	/// them.
	/// </summary>
	private int friendlyArrowsOnTile;

	private List<GameObject> ArrowsOnTile;
	public GameObject ArrowPrefab;

	// Use this if it's graph
	[HideInInspector]
	public int PX;
	[HideInInspector]
	public int PY;
	[HideInInspector]
	public int G;
	[HideInInspector]
	public int H;
	[HideInInspector]
	public int F;

#region Unity
	// Use this for initialization
	void Start()
	{
		gameObject.tag = "Drag";
	}

	// Update is called once per frame
	void Update()
	{

	}
#endregion

	#region POSITION
	public TPosition GetPosition()
	{
		return position;
	}
	
	public void SetPosition(TPosition p)
	{
		position = p;
	}
	#endregion

	/// <summary>
	/// Only inaccessibility or a different unit (real or emulated) blocks the move; the unit
	/// already standing here may stay, and ignoreUnit skips the occupancy check entirely.
	/// </summary>
	public bool CanUnitMoveToTile(BaseUnit u, bool ignoreUnit = false)
	{
		if (!isAccessible)
		{
			return false;
		}
		if(HasUnit() && !ReferenceEquals(GetUnit(), u) && !ignoreUnit)
		{
			return false;
		}

		return true;
	}

	#region UNITFETCH
	public bool HasUnit()
	{
		return !ReferenceEquals(UnitOnTile, null) || HasEmulatedUnit();
	}

	protected bool HasEmulatedUnit()
	{
		return !ReferenceEquals(EmulatedUnitOnTile, null);
	}

	/// <summary>
	/// Expected use is paired: set a unit while none is emulated, then clear with null. A mismatch
	/// is logged, but the assignment still happens.
	/// </summary>
	public void SetEmulatedUnit(BaseUnit u)
	{
		if (ReferenceEquals(u, null) && !HasEmulatedUnit())
		{
			Debug.LogError("Error! Attempted to set emulated unit to NULL while it has no unit. It looks like you don't know what you're doing. Ask Pelle.");
		}
		else if (!ReferenceEquals(u, null) && HasEmulatedUnit())
		{
			Debug.LogError("Error! Attempted to set emulated unit while it already has a unit. It looks like you don't know what you're doing. Ask Pelle.");
		}

		EmulatedUnitOnTile = u;
	}

	/// <summary>
	/// A unit counts as attackable only if it is present and neither fallen nor dead.
	/// </summary>
	public bool HasAttackableUnit()
	{
		if(HasUnit())
		{
			if (GetUnit().IsFallen())
			{
				return false;
			}
			else if (GetUnit().IsDead())
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		return false;
	}
	
	public BaseUnit GetUnit()
	{
		return HasEmulatedUnit() ? EmulatedUnitOnTile : UnitOnTile;
	}

	/// <summary>
	/// Clears only the real unit; an emulated unit stays in place.
	/// </summary>
	public void DetachUnit()
	{
		UnitOnTile = null;
	}
	#endregion
	
	#region TILE_MOVEMENT		
	public bool MoveUnitToTile(BaseUnit u, bool overrideConditions = false)
	{
		if (HasEmulatedUnit())
		{
			Debug.LogError("Error! Cant move unit to tile while emulating unit!! Ask Pelle.");
			return false;
		}
		else if (ReferenceEquals(u, null))
		{
			Debug.LogError("Error! Unit is NULL in MoveUnitToTile for " + this);
			return false;
		}
		else
		{
			if(overrideConditions)
			{
				UnitOnTile = u;
				u.SetTile(this);
			}
			if(!overrideConditions && !CanUnitMoveToTile(u))
			{
				return false;
			}
			if(!ReferenceEquals(u.GetTile(),null))
			{
				u.DetachFromTile();
			}
			UnitOnTile = u;
			u.SetTile(this);

			OnTakeArrows(u);

			return true;
		}
	}
	#endregion
	
	#region DISTANCE
	public int GetDistance(BaseTile t)
	{
		return GetDistance(t.GetPosition());
	}
	
	public int GetDistance(TPosition t)
	{
		return Mathf.Abs(t.GetX() - GetPosition().GetX()) + Mathf.Abs(t.GetY() - GetPosition().GetY());
	}
	#endregion

	/// <summary>
	/// Within a minimum range of 0 or 1, a diagonal neighbour counts as range 1. For example, (0,0)
	/// to (1,1) has distance 2 but returns 1, while (0,0) to (2,0) stays 2. The default of -1 never
	/// takes this shortcut.
	/// </summary>
	public int GetAttackDistance(BaseTile t, int min_range = -1)
	{
		int dist = GetDistance(t.GetPosition());
		if (min_range <= 1 && min_range >= 0 && dist == 2 && IsDiagonal(t))
		{
			return 1;
		}
		return dist;
	}

	#region DIAGONAL
	/// <summary>
	/// True whenever both coordinates differ, not only for adjacent tiles.
	/// </summary>
	public bool IsDiagonal(BaseTile t)
	{
		if (t.GetPosition().GetX() != GetPosition().GetX() && t.GetPosition().GetY() != GetPosition().GetY())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Cost of entering t, doubled on a diagonal step: a moveCost of 1 entered diagonally costs 2.
	/// </summary>
	public int GetCostBetweenTwoTouchingTiles(BaseTile t)
	{
		int cost = t.moveCost;
		if(IsDiagonal(t))
		{
			cost *= 2;
		}
		return cost;
	}
	#endregion

	public void SetMaterial(Material mat)
	{
		renderer.material = mat;
	}

	public void SetSharedMaterial(Material mat1, Material mat2)
	{
		// Checkerboard pattern: tile (2,3) sums to 5, which is odd, so it gets mat2.
		if ((position.GetX()+position.GetY())%2 ==0) 
			renderer.sharedMaterial = mat1;
		else
			renderer.sharedMaterial = mat2;	
	}

	public void SetOnFire()
	{

	}

	public void ExtinguishFire()
	{

	}

	/// <summary>
	/// Only friendly arrows are tracked. Each arrow spawns a scattered object up to 0.3 units off
	/// centre and 0.2 units above the tile.
	/// </summary>
	public void GiveArrow(UnitInfo.Teams team, int count) {
		if (team != UnitInfo.Teams.Friendly)
			return;

		if (ArrowsOnTile == null)
			ArrowsOnTile = new List<GameObject>();

		LoadArrowPrefab ();

		if (ArrowPrefab != null) {
			for (int i = 0; i < count; i++) {
				Vector3 position = transform.position + new Vector3 (Random.Range (-0.3f, 0.3f), 0.2f, Random.Range (-0.3f, 0.3f));
				GameObject arrow = Instantiate (ArrowPrefab, position, Random.rotation) as GameObject;
				ArrowsOnTile.Add(arrow);
			}			
		}

		friendlyArrowsOnTile += count;
	}

	public void LoadArrowPrefab() {
		if (ArrowPrefab != null) {
			return;
		}

		// Loads from Resources only when no prefab has been assigned.
		ArrowPrefab = Resources.Load("ArrowOnTile", typeof(GameObject)) as GameObject;
	}

	public void OnTakeArrows(BaseUnit u) {
		if (u.GetTeam () != UnitInfo.Teams.Friendly)
			return;

		if (u.unitInfo.type != UnitInfo.UnitType.Archer)
			return;

		// An archer takes only as many arrows as it is missing. With a base of 10, a current count
		// of 7 and 2 arrows on the tile, it gathers 2.
		int mostToGather = u.Arrows.GetBaseValue () - u.Arrows.GetValue ();

		if (mostToGather <= 0)
			return;

		int toGather = Mathf.Min (mostToGather, friendlyArrowsOnTile);

		OnTakeArrows (u, toGather);
	}

	public void OnTakeArrows(BaseUnit u, int count) {
		u.Arrows.Add (count);

		// Removes the oldest arrow objects first, one per arrow taken.
		for (int i = 0; i < count; i++) {
			GameObject arrow = ArrowsOnTile[0];
			ArrowsOnTile.RemoveAt(0);
			Destroy(arrow);
		}

		friendlyArrowsOnTile -= count;

		if (friendlyArrowsOnTile <= 0) {
			// The list is dropped when the tile is empty, so GiveArrow creates a fresh one next
			// time.
			ArrowsOnTile = null;
		}
	}
}
