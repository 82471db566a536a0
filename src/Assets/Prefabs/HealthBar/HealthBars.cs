using UnityEngine;

public class HealthBars : Singleton<HealthBars> 
{

	private float rotation;
	public Object HealthBar;

	void Awake()
	{
		// get rotation from script values (not editor)
		rotation = Camera.main.transform.rotation.eulerAngles.x;
	}

	/// <summary>
	/// Creates a bar for the unit, parents it above the unit facing the camera, and tints enemy
	/// bars red. Init must run before UpdateHealth, because UpdateHealth needs the slider that Init
	/// caches.
	/// </summary>
	public void SpawnHealthBar(BaseUnit baseUnit)
	{
		// instantiate healthbar prefab, get default rotation
		GameObject newHealthBar = Instantiate(HealthBar) as GameObject;
		newHealthBar.name = "Health Bar";
		
		// look at camera
		newHealthBar.transform.localScale = Vector3.one * 0.005f;
		LookAtCamera(newHealthBar.transform, baseUnit.transform);
		
		// add healthbar script
		HealthBar healthBarScript = newHealthBar.AddComponent<HealthBar>();
		healthBarScript.healthBars = this;
		healthBarScript.baseUnit = baseUnit;
		if(baseUnit.GetTeam()==UnitInfo.Teams.Enemy)
		{
			newHealthBar.transform.Find("Foreground").GetComponent<UISprite>().color = new Color(1,0,0);
		}
		healthBarScript.Init();
		healthBarScript.UpdateHealth();
	}

	/// <summary>
	/// Scans every HealthBar in the scene, so the cost grows with the number of bars. Returns null
	/// when no bar belongs to u.
	/// </summary>
	public static HealthBar GetHealthBar(BaseUnit u) // this only works for spawned units
	{
		HealthBar[] healthBars = FindObjectsOfType(typeof(HealthBar)) as HealthBar[];
		foreach (HealthBar healthBar in healthBars)
		{
			if(healthBar.baseUnit == u)
			{
				return healthBar;
			}
		}
		return null;
	}

	/// <summary>
	/// Rebuilds tr's whole pose from the parent each call, so it can run every frame. The order
	/// matters: local placement, then the fixed (-1,0,1) facing, then the camera pitch, then the
	/// pull toward the camera.
	/// </summary>
	public void LookAtCamera(Transform tr, Transform tfParent, float offset = 2f)
	{
		// put in parent
		tr.parent = tfParent;
		
		// up by offset
		tr.localPosition = Vector3.zero + (Vector3.up * offset);
		tr.localRotation = Quaternion.identity;
		
		tr.position += Vector3.left * 0.5f;//offset moves slider "left" so need to make an adjustment.
		
		// point at camera
		tr.LookAt(tr.position + new Vector3(-1,0,1));
		
		// use rotation
		tr.Rotate( Vector3.right, rotation );
		
		// push -z by a bit
		tr.position += Camera.main.transform.forward * -10;
	}
}
