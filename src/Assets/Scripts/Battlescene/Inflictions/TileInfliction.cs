/*
 * Burning-tile effect left by a unit on one target tile. The expected order is AddTile, then
 * VisualizeInfliction, which clones the unit's archerEffects_grp fire visuals onto the tile, then
 * one OnNewTurn call per turn. On each of these turns the tile's occupant is damaged if it belongs
 * to the current team. When the turn count runs out, OnExpire destroys the spawned fire objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileInfliction : MonoBehaviour {
	private BaseTile TargetTile;

	private ActiveAbility ability;

	private BaseUnit unit;

	public int turns;
	
	private List<GameObject> FireList;

	public TileInfliction(ActiveAbility ability, BaseUnit unit, int duration = 1) {
		// The damage source stored here is a BurningTile built from the unit's info, and OnNewTurn
		// uses it.
		this.ability = new BurningTile(unit.unitInfo);
		this.turns = duration;
		this.unit = unit;

	}
	
	public void VisualizeInfliction(){
		
		
		if (unit == null)
			return;
		
		FireList = new List<GameObject>();
		VisualizeInfliction (TargetTile);
		
	}
	
	public void VisualizeInfliction(BaseTile t)
	{
		// The fire visuals are cloned from a child of the casting unit, so that unit must carry
		// the group.
		Transform child = unit.transform.Find("archerEffects_grp");
		GameObject visualizingObject = child != null ? child.gameObject : null;

		if(visualizingObject == null)
		{
			Debug.LogError("Unit doesnt have necessary archerEffects_grp child");
			return;
		}

		GameObject finalObject = Instantiate(visualizingObject, t.transform.position, t.transform.rotation) as GameObject;
		finalObject.SetActive(true);

		child = finalObject.transform.Find("ArcherFireGroundEnemy");
		visualizingObject = child != null ? child.gameObject : null;
		
		if(visualizingObject != null)
		{
			visualizingObject.SetActive(true);
		}
		
		child = finalObject.transform.Find("fireExplosionEnemy_grp");
		visualizingObject = child != null ? child.gameObject : null;
		
		if(visualizingObject != null)
		{
			visualizingObject.SetActive(true);
		}

		FireList.Add(finalObject);
	}
	
	public void AddTile(BaseTile t)
	{
		TargetTile = t;
	}

	public BaseTile GetTargetTile()
	{
		return TargetTile;
	}

	public bool OnNewTurn(UnitInfo.Teams CurrentTeam)
	{
		if (turns <= 0) {
			return false;
		}

		// The count is decremented before any damage. With a duration of 3, the next two calls
		// deal damage and the third expires the effect. A duration of 1 expires on its first call
		// and deals no damage.
		turns--;
		
		if (turns <= 0) {
			OnExpire();
			
			return false;
		} else
		{
			int newTurns = 0;
			
			if(OnNewTurn(CurrentTeam, TargetTile))
			{
				newTurns++;
			}
			
			return newTurns > 0;
		}
	}
	
	public bool OnNewTurn(UnitInfo.Teams CurrentTeam, BaseTile t )
	{
		// Only an occupant of the team whose turn it is takes damage; the camera focus and pauses
		// around the hit are queued as animations.
		if(!t.HasUnit())
		{
			return false;
		}
		
		if(t.GetUnit().GetTeam() != CurrentTeam)
		{
			return false;
		}
		
		
		AbilityAnimations.PushCameraFocusAnimation(t);
		AbilityAnimations.PushSleepAnimation(.4f, false, false);
		
		unit.DoInflictDamage(t, ability);
		
		AbilityAnimations.PushSleepAnimation(.6f, false, false);
		
		
		return true;
		
	}
	
	public void OnExpire()
	{
		while (FireList.Count > 0) {
			GameObject fire = FireList [0];
			FireList.RemoveAt (0);
			Destroy (fire);
		}
		FireList = null;
	}

	

	public bool IsExpired() {
		return turns <= 0;
	}
}
