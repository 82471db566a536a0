/*
 * Shows a unit's health as a slider fraction of its base health and keeps the bar placed above the
 * unit every frame through HealthBars.LookAtCamera. Init must run before Update or UpdateHealth,
 * because it caches the unit transform and the slider.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour 
{
	[HideInInspector]
	public HealthBars healthBars;
	Transform healthBarsTransform;

	[HideInInspector]
	public BaseUnit baseUnit;
	Transform baseUnitTransform;

	UISlider uiSlider;

	int unitHealth;
	int maxHealth;



	void Update () 
	{
		healthBars.LookAtCamera(gameObject.transform, baseUnitTransform, 2f);
	}

	public void UpdateHealth()
	{
		unitHealth = baseUnit.Health.GetValue();
		UpdateSlider();
	}

	public void AddHealth(int i)
	{
		// Only the local count changes, not the unit's own health, so the bar can drift from the
		// unit until UpdateHealth reads the real value again.
		unitHealth += i;
		UpdateSlider();
	}

	public void SubtractHealth(int i)
	{
		unitHealth -= i;
		UpdateSlider();
	}

	public void Init()
	{
		healthBarsTransform = healthBars.transform;
		baseUnitTransform = baseUnit.transform;
		uiSlider = GetComponent<UISlider>();
	}

	void UpdateSlider()
	{
		if(baseUnit != null && maxHealth == 0)
			maxHealth = baseUnit.Health.GetBaseValue(); // it's possible this value won't be available when the health bar is created.
		if(uiSlider != null)
			uiSlider.sliderValue = (float)unitHealth/(float)maxHealth;
	}
}
