// Stand-in for the NGUI UI library: the widgets the game's code calls, keeping their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Center,
		BottomLeft,
		Bottom,
	}

	public Color color = Color.white;
	public int depth = 0;
	public Pivot pivot = Pivot.Center;

	// NGUI rebuilds the widget's geometry on the next update; there is no geometry here.
	public void MarkAsChanged ()
	{
	}
}

public class UIFont : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
}

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	// Shows the given sprite of the atlas.
	public void SetAtlasSprite (UIAtlas.Sprite sp)
	{
		spriteName = (sp != null) ? sp.name : "";
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	// The slider's value, from 0 to 1.
	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UICheckbox : MonoBehaviour
{
	// NGUI checkboxes start checked.
	public bool isChecked = true;

	// Sent by the UI camera when the checkbox's object is tapped.
	void OnClick ()
	{
		isChecked = !isChecked;
	}
}
