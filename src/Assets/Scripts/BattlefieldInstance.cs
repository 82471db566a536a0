/*
 * Builds a grid battlefield from the tiles and units placed in a Unity scene, and answers grid
 * queries on it. IdentifyTiles measures the x/z extent of every BaseTile, counts distinct columns
 * and rows, and fills the Tiles array. GetTile, the radius queries and GetTileAtPosition all read
 * that array afterwards. SpawnUnits instantiates prefabs at UnitSpawn markers, and LoadUnits
 * recreates units that UnitManager lists as in battle. BindUnitsToTiles then snaps each scene unit
 * to its nearest tile, so IdentifyTiles must have filled Tiles before it runs. A lazily cached
 * static reference lets other code reach the scene's battlefield.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattlefieldInstance : MonoBehaviour
{
	void Start()
	{
	}
	
	/// <summary>
	/// Returns whichever Camera FindObjectsOfType lists first, or null when the scene has none.
	/// With several cameras, the choice does not depend on tag or depth.
	/// </summary>
	public static Camera GetMainCamera()
	{
		Camera[] Cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
		
		if(Cameras.Length == 0)
		{
			return null;
		}
		
		return Cameras[0];
	}
	
	/// <summary>
	/// Searches only while the cache is empty. Unity's overloaded == treats a destroyed cached
	/// instance as null, so that case triggers a fresh search. When no battlefield exists, null is
	/// returned and nothing is cached, so the next call searches again.
	/// </summary>
	public static BattlefieldInstance GetBattlefieldInstance()
	{
		if(instance == null)
		{
			BattlefieldInstance[] Battlefields = FindObjectsOfType(typeof(BattlefieldInstance)) as BattlefieldInstance[];
			
			if(Battlefields.Length == 0)
			{
				return null;
			}
			
			instance = Battlefields[0];
		}
		
		return instance;
	}
	
	/// <summary>
	/// Runs two passes over the spawn markers, friendly first and enemy second. On friendly
	/// markers, Tutorial or Multiplayer builds a fresh unit of the marker's class. Otherwise each
	/// friendly marker takes the next chosen unit in list order, whatever the marker's class. For
	/// example, with 3 friendly markers and 2 chosen units, the third marker stays empty. With 2
	/// markers and 3 chosen units, the third unit is never placed.
	/// </summary>
	protected void SpawnUnits()
	{
		// Grab spawn points
		UnitSpawn[] unitSpawns = FindObjectsOfType<UnitSpawn>();
		var chosenList = UnitManager.GetAllUnitsChosenForBattle ();
		// Every chosen unit is flagged before spawning, including any that find no marker.
		chosenList.ForEach ((x) => x.inBattle = true);
		// Advances only when a saved unit is actually placed, so markers and chosen units pair up
		// in order.
		int chosenIndex = 0;
		
		for(int i = 0; i < unitSpawns.Length; i++)
		{
			if(unitSpawns[i].unitTeam == UnitInfo.Teams.Friendly)
			{
				// Spawn new units in tutorial and multiplayer maps
				if(Tutorial || Multiplayer)
				{
					BaseUnit newUnit;
					switch(unitSpawns[i].unitClass)
					{
					case UnitInfo.UnitType.Archer:
						newUnit = ((GameObject)Instantiate (archerPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit> ();
						break;
					case UnitInfo.UnitType.Berserker:
						newUnit = ((GameObject)Instantiate (berserkerPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit> ();
						break;
					case UnitInfo.UnitType.Juggernaut:
						newUnit = ((GameObject)Instantiate (juggernautPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit> ();
						break;
					case UnitInfo.UnitType.ShieldMaiden:
						newUnit = ((GameObject)Instantiate (shieldMaidenPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit> ();
						break;
					case UnitInfo.UnitType.WarBringer:
						newUnit = ((GameObject)Instantiate (warbringerPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit> ();
						break;
					case UnitInfo.UnitType.StandardUnit:
						newUnit = ((GameObject)Instantiate (standardUnitPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit> ();
						break;
					default:
						Debug.LogError ("Tried to spawn unknown unit: " + unitSpawns [i].unitClass);
						newUnit = null;
						break;
					}
					// Turns the unit 180 degrees about the vertical axis. In this method only
					// friendly units get the turn; enemy units keep the prefab's rotation.
					newUnit.transform.Rotate (new Vector3(0, 180, 0));

					newUnit.MyTeam = UnitInfo.Teams.Friendly;

					// The clamp writes back into the marker, so a Level of 0 or below becomes 1.
					// For example, Level 0 becomes 1 and triggers no level-up, while Level 3 calls
					// OnLevelUp(GetLevel(), 3).
					if (unitSpawns [i].Level < 1)
						unitSpawns [i].Level = 1;

					if (unitSpawns [i].Level > 1)
						newUnit.OnLevelUp (newUnit.GetLevel (), unitSpawns [i].Level);

					// Units spawned fresh on friendly markers are always player-controlled.
					newUnit.ControlledByAI = false;
				}

				// Load existing units otherwise
				else if (chosenIndex < chosenList.Count) {
					BaseUnit newUnit;
					// The prefab comes from the saved unit's type, not from the marker's
					// unitClass.
					switch(chosenList[chosenIndex].type)
					{
					case UnitInfo.UnitType.Archer:
						newUnit = ((GameObject)Instantiate (archerPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit>();
						break;
					case UnitInfo.UnitType.Berserker:
						newUnit = ((GameObject)Instantiate (berserkerPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit>();
						break;
					case UnitInfo.UnitType.Juggernaut:
						newUnit = ((GameObject)Instantiate (juggernautPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit>();
						break;
					case UnitInfo.UnitType.ShieldMaiden:
						newUnit = ((GameObject)Instantiate (shieldMaidenPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit>();
						break;
					case UnitInfo.UnitType.WarBringer:
						newUnit = ((GameObject)Instantiate (warbringerPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit>();
						break;
					case UnitInfo.UnitType.StandardUnit:
						newUnit = ((GameObject)Instantiate (standardUnitPrefab, unitSpawns [i].transform.position, Quaternion.identity)).GetComponent<BaseUnit>();
						break;
					default:
						Debug.LogError ("Tried to spawn unknown unit: " + unitSpawns [i].unitClass);
						newUnit = null;
						break;
					}
					newUnit.transform.Rotate (new Vector3(0, 180, 0));

					// Load saved info
					newUnit.loadInfo = chosenList[chosenIndex++];
					newUnit.loadPosition = false;
				}
			}
		}
		
		// Enemy markers are handled the same way in every mode and always use the marker's own
		// class.
		for(int i = 0; i < unitSpawns.Length; i++)
		{
			if(unitSpawns[i].unitTeam == UnitInfo.Teams.Enemy)
			{
				BaseUnit newUnit;
				switch(unitSpawns[i].unitClass)
				{
				case UnitInfo.UnitType.Archer:
					newUnit = ((GameObject)Instantiate(enemyArcherPrefab,unitSpawns[i].transform.position,Quaternion.identity)).GetComponent<BaseUnit>();
					break;
				case UnitInfo.UnitType.Berserker:
					newUnit = ((GameObject)Instantiate(enemyBerserkerPrefab,unitSpawns[i].transform.position,Quaternion.identity)).GetComponent<BaseUnit>();
					break;
				case UnitInfo.UnitType.Juggernaut:
					newUnit = ((GameObject)Instantiate(enemyJuggernautPrefab,unitSpawns[i].transform.position,Quaternion.identity)).GetComponent<BaseUnit>();
					break;
				case UnitInfo.UnitType.ShieldMaiden:
					newUnit = ((GameObject)Instantiate(enemyShieldMaidenPrefab,unitSpawns[i].transform.position,Quaternion.identity)).GetComponent<BaseUnit>();
					break;
				case UnitInfo.UnitType.WarBringer:
					newUnit = ((GameObject)Instantiate(enemyWarbringerPrefab,unitSpawns[i].transform.position,Quaternion.identity)).GetComponent<BaseUnit>();
					break;
				case UnitInfo.UnitType.StandardUnit:
					newUnit = ((GameObject)Instantiate(enemyStandardUnitPrefab,unitSpawns[i].transform.position,Quaternion.identity)).GetComponent<BaseUnit>();
					break;
				default:
					Debug.LogError("Tried to spawn unknown unit: "+unitSpawns[i].unitClass);
					newUnit = null;
					break;
				}

				newUnit.MyTeam = UnitInfo.Teams.Enemy;

				if (unitSpawns[i].Level < 1) 
					unitSpawns [i].Level = 1;

				if (unitSpawns[i].Level > 1) 
					newUnit.OnLevelUp(newUnit.GetLevel(), unitSpawns[i].Level);

				// Whether an enemy is AI-driven comes from each marker's own flag.
				newUnit.ControlledByAI = unitSpawns[i].EnemyIsAIControlled;
			}
		}
	}
	
	/// <summary>
	/// Recreates every unit, of either team, that UnitManager reports as in battle. Instantiate
	/// gets no position, so units appear at the prefab's default and loadPosition is set true.
	/// </summary>
	protected void LoadUnits()
	{
		var inBattle = UnitManager.GetAllUnitsInBattle ();
		foreach(var info in inBattle) {
			// Don't spawn units that fell last battle
			if(info.healthStatus == UnitInfo.HealthStatus.Fallen)
				continue;

			BaseUnit newUnit;
			// Only Friendly selects the player prefab; any other team value selects the enemy
			// prefab.
			switch (info.type) {
			case UnitInfo.UnitType.Archer:
				if(info.myTeam == UnitInfo.Teams.Friendly)
					newUnit = ((GameObject)Instantiate (archerPrefab)).GetComponent<BaseUnit> ();
				else
					newUnit = ((GameObject)Instantiate (enemyArcherPrefab)).GetComponent<BaseUnit> ();
				break;
			case UnitInfo.UnitType.Berserker:
				if(info.myTeam == UnitInfo.Teams.Friendly)
					newUnit = ((GameObject)Instantiate (berserkerPrefab)).GetComponent<BaseUnit>();
				else
					newUnit = ((GameObject)Instantiate (enemyBerserkerPrefab)).GetComponent<BaseUnit>();
				break;
			case UnitInfo.UnitType.Juggernaut:
				if(info.myTeam == UnitInfo.Teams.Friendly)
					newUnit = ((GameObject)Instantiate (juggernautPrefab)).GetComponent<BaseUnit> ();
				else
					newUnit = ((GameObject)Instantiate (enemyJuggernautPrefab)).GetComponent<BaseUnit> ();
				break;
			case UnitInfo.UnitType.ShieldMaiden:
				if(info.myTeam == UnitInfo.Teams.Friendly)
					newUnit = ((GameObject)Instantiate (shieldMaidenPrefab)).GetComponent<BaseUnit> ();
				else
					newUnit = ((GameObject)Instantiate (enemyShieldMaidenPrefab)).GetComponent<BaseUnit> ();
				break;
			case UnitInfo.UnitType.WarBringer:
				if(info.myTeam == UnitInfo.Teams.Friendly)
					newUnit = ((GameObject)Instantiate (warbringerPrefab)).GetComponent<BaseUnit> ();
				else
					newUnit = ((GameObject)Instantiate (enemyWarbringerPrefab)).GetComponent<BaseUnit> ();
				break;
			case UnitInfo.UnitType.StandardUnit:
				if(info.myTeam == UnitInfo.Teams.Friendly)
					newUnit = ((GameObject)Instantiate (standardUnitPrefab)).GetComponent<BaseUnit> ();
				else
					newUnit = ((GameObject)Instantiate (enemyStandardUnitPrefab)).GetComponent<BaseUnit> ();
				break;
			default:
				Debug.LogError ("Tried to spawn unknown unit: " + info.type);
				newUnit = null;
				break;
			}
			// Here units of both teams get the 180 degree turn, unlike SpawnUnits.
			newUnit.transform.Rotate (new Vector3(0, 180, 0));
			newUnit.loadInfo = info;
			newUnit.loadPosition = true;
		}
	}
	
	/// <summary>
	/// Marks every BaseUnit that FindObjectsOfType returns as in battle, then registers it on the
	/// tile nearest its transform.
	/// </summary>
	protected void BindUnitsToTiles()
	{
		BaseUnit[] AllUnitsInScene = FindObjectsOfType(typeof(BaseUnit)) as BaseUnit[];
		foreach(BaseUnit unit in AllUnitsInScene)
		{
			unit.InBattle = true;
			
			// Nearest by 3D distance, so any unit maps to some tile. The result is null only when
			// Tiles holds no tile at all.
			BaseTile Tile = GetTileAtPosition(unit.transform.position);
			
			if(ReferenceEquals(Tile, null))
			{
				Debug.LogError("Unable to find tile for unit!");
				continue;
			}
			
			Tile.MoveUnitToTile(unit, false);
			
			// After registering, the unit is snapped onto the tile's exact centre, so small
			// placement offsets in the scene disappear.
			unit.transform.position = Tile.transform.position;
		}
		
	}
	
	/// <summary>
	/// Scene x becomes grid X and scene z becomes grid Y; height is ignored.
	/// </summary>
	protected void IdentifyTiles()
	{
		BaseTile[] AllTiles = FindObjectsOfType(typeof(BaseTile)) as BaseTile[];
		
		if(AllTiles.Length == 0)
		{
			Debug.LogError("Unable to find any BaseTiles!");
			return;
		}
		
		// Sizes are reset before counting so that a repeated call does not add to old counts.
		SizeX = 0;
		SizeY = 0;
		
		float? MinX = null;
		float? MinY = null;
		float? MaxX = null;
		float? MaxY = null;
		// Epsilon merges coordinates into the same row or column while counting. TileTolerance is
		// the half-width of the window used to match a tile to a grid slot.
		float Epsilon = 0.01f;
		float TileTolerance = 0.5f;
		
		foreach(BaseTile Tile in AllTiles)
		{
			float x = Tile.transform.position.x;
			float z = Tile.transform.position.z;
			
			if(!MinY.HasValue || (MinY.HasValue && z < MinY.Value))
				MinY = z;
			
			if(!MinX.HasValue || (MinX.HasValue && x < MinX.Value))
				MinX = x;
			
			if(!MaxY.HasValue || (MaxY.HasValue && z > MaxY.Value))
				MaxY = z;
			
			if(!MaxX.HasValue || (MaxX.HasValue && x > MaxX.Value))
				MaxX = x;
		}
		
		if(Debugging)
		{
			Debug.Log("Bounds min: ["+MinX.ToString()+", "+MinY.ToString()+"]");
			Debug.Log("Bounds max: ["+MaxX.ToString()+", "+MaxY.ToString()+"]");
		}
		
		if(!MinX.HasValue || !MinY.HasValue || !MaxX.HasValue || !MaxY.HasValue)
		{
			Debug.LogError("Unable to determine BattlefieldInstance bounds");
			return;
		}
		
		// Counts distinct z values, each compared against the first value recorded for its row.
		// For example, z values 0, 0.005 and 2 give SizeY 2.
		List<float> DifferentPositions = new List<float>();
		
		foreach(BaseTile Tile in AllTiles)
		{
			float y = Tile.gameObject.transform.position.z;
			
			bool AlreadyIncluded = false;
			
			// Check if we've already seen this tile in our loop (we need to get the number of different tiles)
			foreach(float OtherY in DifferentPositions)
			{
				if(y >= OtherY-Epsilon && y <= OtherY+Epsilon)
				{
					AlreadyIncluded = true;
					break;
				}
			}
			
			if(AlreadyIncluded)
				continue;
			
			if(Debugging)
				Debug.Log("Found unique Y tile: "+y.ToString());
			
			DifferentPositions.Add(y);
			SizeY ++;
		}
		
		// The same list is reused to count distinct x values as columns.
		DifferentPositions.Clear();
		
		foreach(BaseTile Tile in AllTiles)
		{
			float x = Tile.transform.position.x;
			
			bool AlreadyIncluded = false;
			
			// Check if we've already seen this tile in our loop (we need to get the number of different tiles)
			foreach(float OtherX in DifferentPositions)
			{
				if(x >= OtherX-Epsilon && x <= OtherX+Epsilon)
				{
					AlreadyIncluded = true;
					break;
				}
			}
			
			if(AlreadyIncluded)
				continue;
			
			DifferentPositions.Add(x);
			SizeX ++;
		}
		
		if(SizeX == 0 || SizeY == 0)
		{
			Debug.LogError("Unable to find any tiles in BattlefieldInstance!");
			return;
		}
		
		// At least 2 rows and 2 columns are required because the spacing below divides by Size-1.
		if(SizeX <= 1 || SizeY <= 1)
		{
			Debug.LogError("Need at least 2 rows and 2 columns of tiles in BattlefieldInstance!");
			return;
		}
		
		// Create safe store for tiles
		Tiles = new BaseTile[SizeX,SizeY];
		
		// Estimate dimensions of tiles!
		float DX = (MaxX.Value - MinX.Value)/(SizeX-1);
		float DY = (MaxY.Value - MinY.Value)/(SizeY-1);
		
		if(Debugging)
			Debug.Log("Tile dimensions: ["+DX.ToString()+", "+DY.ToString()+"]");
		
		int TileCount = 0;
		
		// Brute force sort our tiles into our safe store
		for(int x = 0;x < SizeX;x++)
		{
			for(int y = 0;y < SizeY;y++)
			{
				float TileX = MinX.Value+(x)*DX;
				float TileY = MinY.Value+(y)*DY;
				
				foreach(BaseTile Tile in AllTiles)
				{
					float TestX = Tile.transform.position.x;
					float TestY = Tile.transform.position.z;
					
					// We've done an estimation of tile dimensions to make this part faster
					if(TestX > TileX + TileTolerance)
						continue;
					
					if(TestY > TileY + TileTolerance)
						continue;
					
					if(TestX < TileX - TileTolerance)
						continue;
					
					if(TestY < TileY - TileTolerance)
						continue;
					
					Tile.SetPosition(new TPosition(x,y));
					
					Tiles[x,y] = Tile;
					TileCount ++;
					break;
				}
			}
		}
		
		// TileCount falls below SizeX*SizeY when the layout has holes or irregular spacing.
		if(Debugging)
			Debug.Log("Found "+TileCount.ToString()+" tiles in scene ("+SizeX.ToString()+" x "+SizeY.ToString()+")!");
	}
	
	private BaseTile CreateTile(TPosition pos)
	{
		GameObject tilePrefab = null;
		
		if(!tilePrefab)
		{
			Debug.LogError("Missing TilePrefab in BattlefieldInstance");
			return null;
		}
		
		GameObject newTile = Instantiate(tilePrefab) as GameObject;
		
		// Failed to create new tile from prefab!
		if(!newTile)
			return null;
		
		BaseTile newBaseTile = newTile.GetComponent<BaseTile>();
		
		if(ReferenceEquals(newBaseTile, null))
			return null;
		
		newBaseTile.SetPosition(pos);
		
		Tiles[pos.GetX(),pos.GetY()] = newBaseTile;
		
		return newBaseTile;
	}
	
	public int GetSizeX()
	{
		return SizeX;
	}
	
	public int GetSizeY()
	{
		return SizeY;
	}
	
	/// <summary>
	/// Out-of-range positions return null instead of throwing; the radius loops rely on this to
	/// clip at the grid edges. In-range slots that IdentifyTiles left empty also return null.
	/// </summary>
	public BaseTile GetTile(TPosition pos)
	{
		if(pos.GetX() >= SizeX || pos.GetX() < 0)
			return null;
		
		if(pos.GetY() >= SizeY || pos.GetY() < 0)
			return null;
		
		return Tiles[pos.GetX(),pos.GetY()];
	}
	
	public BaseUnit GetUnit(TPosition pos)
	{
		return GetTile(pos).GetUnit();
	}
	
	/// <summary>
	/// Manhattan distance. For example, from (1,2) to (4,0) gives 3+2 = 5.
	/// </summary>
	public int GetTileDistance(TPosition from, TPosition to)
	{
		return Mathf.Abs(from.GetX()-to.GetX())+Mathf.Abs(to.GetY()-from.GetY());
	}
	
	/// <summary>
	/// Scans the bounding square of side 2*radius+1 and clips it to the grid. With square set, the
	/// whole square is kept; otherwise Tile.GetDistance drops tiles beyond radius. For example,
	/// radius 1 yields at most 9 tiles as a square.
	/// </summary>
	public List<BaseTile> GetTilesInRadius(TPosition pos, int radius, bool square = false)
	{
		List<BaseTile> ReturnTiles = new List<BaseTile>();
		for(int x = pos.GetX()-radius;x <= pos.GetX()+radius;x++)
		{
			for(int y = pos.GetY()-radius;y <= pos.GetY()+radius;y++)
			{
				TPosition NewPos = new TPosition(x,y);
				
				BaseTile Tile = GetTile(NewPos);
				
				if(ReferenceEquals(Tile,null))
					continue;
				
				if(!square)
				{
					// This means we'll be using a diamond approach
					if(Tile.GetDistance(pos) > radius)
						continue;
				}
				
				ReturnTiles.Add(Tile);
			}
		}
		
		return ReturnTiles;
	}
	
	/// <summary>
	/// Collects the unit from each tile that GetTilesInRadius returns. Empty tiles and tiles whose
	/// unit reference is null are skipped.
	/// </summary>
	public List<BaseUnit> GetUnitsInRadius(TPosition pos, int radius, bool square = false)
	{
		List<BaseUnit> ReturnUnits = new List<BaseUnit>();
		
		// Get tiles in radius
		List<BaseTile> TilesInRadius = GetTilesInRadius(pos, radius, square);
		
		foreach(BaseTile Tile in TilesInRadius)
		{
			if(!Tile.HasUnit())
				continue;
			
			BaseUnit UnitOnTile = Tile.GetUnit();
			
			if(ReferenceEquals(UnitOnTile,null))
				continue;
			
			ReturnUnits.Add(UnitOnTile);
		}
		
		return ReturnUnits;
	}
	
	/// <summary>
	/// Always scans a square around root, with no diamond filter. A tile is dropped when its attack
	/// distance from root is below minDistance. A unit is kept only if its tile reports an
	/// attackable unit that is not friendly to the given unit.
	/// </summary>
	public List<BaseUnit> GetAttackableUnitsInRadius(BaseTile root, BaseUnit unit, int radius, int minDistance=0)
	{
		List<BaseUnit> ReturnUnits = new List<BaseUnit>();
		
		int rootX = root.GetPosition().GetX();
		int rootY = root.GetPosition().GetY();
		
		for(int x = rootX-radius; x <= rootX+radius; x ++)
		{
			for(int y = rootY-radius; y <= rootY+radius; y ++)
			{
				BaseTile ExaminedTile = GetTile(new TPosition(x,y));
				
				if(ReferenceEquals(ExaminedTile,null))
					continue;
				
				if(root.GetAttackDistance(ExaminedTile, minDistance) < minDistance)
					continue;
				
				if(ExaminedTile.HasAttackableUnit() && !ExaminedTile.GetUnit().IsFriendly(unit))
					ReturnUnits.Add(ExaminedTile.GetUnit());
			}
		}
		
		return ReturnUnits;
	}
	
	/// <summary>
	/// Returns false without changing anything when the tile refuses the unit. Both calls pass the
	/// same false flag.
	/// </summary>
	public bool MoveUnit(BaseUnit u, BaseTile t)
	{
		if(!t.CanUnitMoveToTile(u, false))
			return false;
		
		t.MoveUnitToTile(u, false);
		return true;
	}
	
	public int GetCostToTile(TPosition from, TPosition to)
	{
		return 1;
	}
	
	//determine the closest tile to a position
	public BaseTile GetTileAtPosition(Vector3 Pos) {
		// Strict < keeps the first tile found on ties. Foreach over the 2D array visits [x,y] with
		// y varying fastest. Tiles must already be built by IdentifyTiles. Null slots are skipped,
		// and the result is null if every slot is empty.
		float? MinDistance = null;
		BaseTile ClosestTile = null;

		//check every tile in the battlefield, and find which one is closest to the position we are examining
		foreach(BaseTile t in Tiles) {
			if (ReferenceEquals(t,null))
				continue;
			
			float distance = Vector3.Distance(t.transform.position, Pos);
			
			if(!MinDistance.HasValue || distance < MinDistance.Value) {
				ClosestTile = t;
				MinDistance = distance;
			}
		}
	
		return ClosestTile;
	}
	
	/// <summary>
	/// Filled by GetBattlefieldInstance on first successful lookup.
	/// </summary>
	private static BattlefieldInstance instance;
	
	public bool City = false;
	/// <summary>
	/// Tutorial and Multiplayer make SpawnUnits build fresh friendly units from marker classes
	/// instead of loading chosen ones.
	/// </summary>
	public bool Tutorial = false;
	public bool Multiplayer = false;

	//properties
	public bool Debugging = false;
	
	//prefabs for the different players units
	[SerializeField]
	private GameObject archerPrefab;
	[SerializeField]
	private GameObject berserkerPrefab;
	[SerializeField]
	private GameObject juggernautPrefab;
	[SerializeField]
	private GameObject shieldMaidenPrefab;
	[SerializeField]
	private GameObject warbringerPrefab;
	[SerializeField]
	private GameObject standardUnitPrefab;

	//prefabs for the enemy units
	[SerializeField]
	private GameObject enemyArcherPrefab;
	[SerializeField]
	private GameObject enemyBerserkerPrefab;
	[SerializeField]
	private GameObject enemyJuggernautPrefab;
	[SerializeField]
	private GameObject enemyShieldMaidenPrefab;
	[SerializeField]
	private GameObject enemyWarbringerPrefab;
	[SerializeField]
	private GameObject enemyStandardUnitPrefab;

	//list of tiles
	protected BaseTile[,] Tiles;
	
	//stores the X and Y size of the battlefield
	private int SizeX;
	private int SizeY;
}
