using UnityEngine;

//This is for enabling/disabling the credits plane.
public class CreditsScreen : MonoBehaviour 
{
	bool IsVisible = false;
	
	/// <summary>
	/// Sets the layer on this object and its direct children only, not on deeper descendants.
	/// </summary>
	void SetLayer(string layerName)
	{
		gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach(Transform t in transform)
			t.gameObject.layer = LayerMask.NameToLayer(layerName);
	}
	
	//Call this to make the screen visible and update it
	public void OnVisible() 
	{
		// A repeat call while visible does nothing, so layers and children are not touched twice.
		if(IsVisible)
			return;
		
		
		SetLayer("Interactable");
		
		IsVisible = true;
		foreach(Transform t in transform)
			t.gameObject.SetActive(true);
	}
	
	//Call this to hide the screen
	void DoHide() 
	{
		if(!IsVisible)
			return;
		
		SetLayer("Default");
		
		IsVisible = false;
		
		foreach(Transform t in transform)
			t.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(IsVisible)
		{
			// Any frame with the primary mouse button held hides the screen, wherever the press
			// lands.
			if(Input.GetMouseButton(0))
			{
				DoHide();
			}
		}
	}
}
