/*
 * Drives the tutorial overlay: a guide sprite, a speech bubble and a text label parented to the
 * main camera, plus a bobbing pointer that can be placed above a unit or a tile. Start must run
 * before the public methods. It subscribes to taps and zoom changes, sorts atlas sprites by name,
 * builds the overlay objects and hides them. ShowText picks a pose, sets the text and scales the
 * overlay to the camera's orthographic size. While a message is shown with canProgress set, a tap
 * clears the battlefield's performing-action state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialGUI : Singleton<TutorialGUI>
{
	/// <summary>
	/// Scale of the label per unit of the zoom-derived size.
	/// </summary>
	float fontSize = 0.12f;

	Camera mainCamera;
	GameObject goTextbox;
	GameObject goGuyParent;
	GameObject goGuy;
	GameObject goText;
	GameObject goTextParent;

	UISprite uiTextbox;
	UISprite uiGuy;
	UILabel uiText;
	/// <summary>
	/// The camera's X tilt, recorded in Start so that pointers can be pitched to face the camera.
	/// </summary>
	float rotation;

	public Texture textbox;

	UIAtlas uiAtlas;

	public UIFont font;

	Vector3 textboxPosition;
	Vector3 guyPosition;
	Vector3 textPosition;

	UIAtlas.Sprite spriteBasic;
	UIAtlas.Sprite spriteLookingDown;
	UIAtlas.Sprite spriteCheer;
	UIAtlas.Sprite spriteAngry;
	UIAtlas.Sprite spriteSpeechBubble;
	UIAtlas.Sprite spriteArrow;
	UIAtlas.Sprite spriteButton;
	UIAtlas.Sprite currentSprite;

	float size;

	GameObject ArrowParent;
	Vector3 ArrowInitialPosition;

	float ArrowTime = 0;

	bool canProgress = false;
	
	void Start ()
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += ClickOnButton;
		uiAtlas = GetComponent<UIAtlas>();

		mainCamera = Camera.main;
		rotation = mainCamera.transform.rotation.eulerAngles.x;
		Singleton<CameraController>.instance.ZoomEvent += UpdateTextbox;

		foreach (UIAtlas.Sprite sprite in uiAtlas.spriteList)
		{
			SetSprite(sprite);
		}

		InstantiateTextbox();
		HideText();

		Singleton<CameraController>.instance.ZoomCameraTo(6);
	}

	/// <summary>
	/// Name matching ignores case and the first matching keyword wins. Any sprite that matches none
	/// of them becomes spriteBasic, so with several such sprites the last one in atlas order is
	/// kept.
	/// </summary>
	void SetSprite (UIAtlas.Sprite sprite)
	{
		if (sprite.name.ToLower().Contains("lookingdown"))
		{
			spriteLookingDown = sprite;
		}
		else if (sprite.name.ToLower().Contains("cheer"))
		{
			spriteCheer = sprite;
		}
		else if (sprite.name.ToLower().Contains("angry"))
		{
			spriteAngry = sprite;
		}
		else if (sprite.name.ToLower().Contains("bubble"))
		{
			spriteSpeechBubble = sprite;
		}
		else if (sprite.name.ToLower().Contains("hand"))
		{
			spriteArrow = sprite;
		}
		else if (sprite.name.ToLower().Contains("button"))
		{
			spriteButton = sprite;
		}
		else
		{
			spriteBasic = sprite;
		}
	}

	/// <summary>
	/// Only exact lowercase pose names match; any other icon, including null, falls back to the
	/// basic pose.
	/// </summary>
	UIAtlas.Sprite GetSprite (string name)
	{
		switch(name)
		{
		case "lookingdown":
			return spriteLookingDown;
		case "cheer":
			return spriteCheer;
		case "angry":
			return spriteAngry;
		default:
			return spriteBasic;
		}
	}

	/// <summary>
	/// Guide and label are children of separate parents, so scaling a parent leaves the child's
	/// pivot offset intact. The label parent sits 2 units ahead of the camera instead of 3, nearer
	/// than the bubble and the guide.
	/// </summary>
	void InstantiateTextbox ()
	{
		goGuyParent = new GameObject("UI Guy Parent");
		MoveInFrontOfCamera(goGuyParent);

		goGuy = new GameObject("UI Guy");
		Reset(goGuy, goGuyParent.transform);

		guyPosition = goGuyParent.transform.localPosition;

		uiGuy = goGuy.AddComponent<UISprite>();
		uiGuy.pivot = UIWidget.Pivot.Bottom;
		uiGuy.atlas = uiAtlas;
		uiGuy.SetAtlasSprite(spriteBasic);
		uiGuy.depth = 2;

		goTextbox = new GameObject("UI Textbox");
		MoveInFrontOfCamera(goTextbox);

		textboxPosition = goTextbox.transform.localPosition;

		uiTextbox = goTextbox.AddComponent<UISprite>();
		uiTextbox.atlas = uiAtlas;
		uiTextbox.SetAtlasSprite(spriteSpeechBubble);
		uiTextbox.depth = 2;
		
		goTextParent = new GameObject("UI Label Parent");
		MoveInFrontOfCamera(goTextParent, -1);

		goText = new GameObject("UI Label");
		Reset(goText, goTextParent.transform);

		textPosition = goTextParent.transform.localPosition;

		uiText = goText.AddComponent<UILabel>();
		uiText.font = font;
		uiText.color = Color.black;
		uiText.depth = 3;

		uiText.MarkAsChanged();
	}

	/// <summary>
	/// Shows the specified text and tutor guy using an icon.
	/// </summary>
	public void ShowText (string text, string icon, bool canProgress = true)
	{
		SetTextVisible(true);

		this.canProgress = canProgress;

		currentSprite = GetSprite(icon);
		ChangeSprite(currentSprite);
		uiText.text = text;
		
		// Sizing runs after activation because UpdateTextbox does nothing while the overlay is
		// hidden.
		UpdateTextbox();
	}

	/// <summary>
	/// Hides the text.
	/// </summary>
	public void HideText ()
	{
		SetTextVisible(false);
	}

	/// <summary>
	/// Sets the text visible.
	/// </summary>
	public void SetTextVisible(bool visible)
	{
		goTextbox.SetActive(visible);
		goGuyParent.SetActive(visible);
		goTextParent.SetActive(visible);

        // Passes the overlay's visibility on to the in-battle character display.
        CharactersInBattle.Instance().SetHidden(visible);

		List<GameObject> buttons = new List<GameObject>();
		buttons.AddRange(GameObject.FindGameObjectsWithTag("EndTurnButton"));

		foreach (GameObject button in buttons)
		{
			button.GetComponent<BattlefieldButtons>().OnTutorialMessageBox(visible);
		}
	}

	/// <summary>
	/// The overlay's size follows the camera zoom. For an orthographicSize of 6, size is 300, so
	/// each sprite pixel scales by 0.9 and the bubble moves down by 187.5.
	/// </summary>
	void UpdateTextbox (float zoom = 0)
	{
		if (goGuyParent.activeSelf)
		{
			size = mainCamera.orthographicSize * 50;
			goGuyParent.transform.localScale = new Vector3(currentSprite.outer.width * size * 0.003f, currentSprite.outer.height * size * 0.003f, 1);
			goGuyParent.transform.localPosition = guyPosition + Vector3.down * (size / 2.25f) + Vector3.left * (size * mainCamera.aspect / 1.7f);
			
			goTextbox.transform.localScale = new Vector3(spriteSpeechBubble.outer.width * size * 0.003f, spriteSpeechBubble.outer.height * size * 0.003f, 1);
			goTextbox.transform.localPosition = textboxPosition + Vector3.down * (size / 1.6f);
			
			goTextParent.transform.localScale = Vector3.one * size * fontSize;
			goTextParent.transform.localPosition = textPosition + Vector3.down * (size / 1.45f);
		}
	}

	public void ShowArrow(BaseUnit baseUnit)
	{
		// Units get a higher pointer offset (3.4) than tiles (1.5).
		ShowArrow(baseUnit.transform, 3.4f);
	}

	public void ShowArrow(BaseTile baseTile)
	{
		ShowArrow(baseTile.transform, 1.5f);
	}

	/// <summary>
	/// Replaces any existing pointer. It is parented to the target so it follows it, and
	/// ArrowInitialPosition records the centre of the bob.
	/// </summary>
	void ShowArrow(Transform tr, float offset)
	{
		HideArrows();

		ArrowParent = new GameObject("Arrow Parent");

		LookAtCamera(ArrowParent, tr, 0);

		GameObject goArrow = new GameObject("Arrow");
		LookAtCamera(goArrow, ArrowParent.transform, 0);

		goArrow.transform.localScale = Vector3.one * 1.25f;
		goArrow.transform.localPosition += goArrow.transform.right * .5f;
		goArrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 135));

		ArrowParent.transform.position += Vector3.up * offset;

		UISprite uiArrow = goArrow.AddComponent<UISprite>();
		uiArrow.pivot = UIWidget.Pivot.BottomLeft;
		uiArrow.atlas = uiAtlas;
		uiArrow.SetAtlasSprite(spriteArrow);

		ArrowInitialPosition = ArrowParent.transform.position;
	}

	public void HideArrows()
	{
		if (ArrowParent == null) return;

		Debug.Log(ArrowParent);
		Destroy(ArrowParent);
		ArrowParent = null;
	}

	void Update ()
	{
		if (ArrowParent != null)
		{
			float bobHeight = .4f;
			// ArrowTime advances by 5 per second and is not reset for a new pointer.
			ArrowTime += TimeWrapper.DeltaTime() * 5f;
			ArrowParent.transform.position = ArrowInitialPosition + Mathf.Sin(ArrowTime) * Vector3.up * bobHeight;

			Vector3 scale = new Vector3(1, 1, 1);
			// Squash and stretch in step with the bob. At a sine of 1 the scale is (1, 1.1, 1); at
			// -1 it is (1.2, 0.9, 1.2), because z copies x.
			float stretch = Mathf.Sin(ArrowTime) * .1f;
			scale.y *= (1 + stretch);
			scale.x *= (1.1f - stretch);
			scale.z *= scale.x;
			ArrowParent.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Uses the size from the last UpdateTextbox call, so the scale is stale until the next zoom or
	/// ShowText.
	/// </summary>
	void ChangeSprite (UIAtlas.Sprite sprite)
	{
		goGuyParent.transform.localScale = new Vector3(sprite.outer.width * size * 0.003f, sprite.outer.height * size * 0.003f, 1);
		uiGuy.SetAtlasSprite(sprite);
	}

	/// <summary>
	/// Eases 0.3 units up and back with a smoothstep curve, stepping t by 0.01 about every 0.01
	/// seconds, so each leg takes about 100 steps.
	/// </summary>
	IEnumerator Hover (GameObject go, float time)
	{
		float length = 0.3f;
		float wait = .01f;
		float speed = .01f;
		float t = 0;

		Vector3 startPosition = go.transform.position;

		while (t < 1)
		{
			t += speed;
			go.transform.position = Vector3.Lerp(startPosition, startPosition + Vector3.up * length, t * t * (3.0f - 2.0f * t));
			yield return new WaitForSeconds(wait);
		}

		while (t > 0)
		{
			t -= speed;
			go.transform.position = Vector3.Lerp(startPosition, startPosition + Vector3.up * length, t * t * (3.0f - 2.0f * t));
			yield return new WaitForSeconds(wait);
		}
	}

	#region utility

	/// <summary>
	/// Moves the specified GameObject to the position right in front of the camera.
	/// </summary>
	/// <param name="go">GameObject</param>
	void MoveInFrontOfCamera (GameObject go, float offset = 0)
	{
		//Sets the transform, so the object is specifically in front of the camera.
		go.transform.parent = mainCamera.transform;
		go.transform.localPosition = Vector3.forward * 3 + Vector3.forward * offset;
		go.transform.localRotation = Quaternion.identity;
	}

	void LookAtCamera (GameObject go, Transform tr, float offset = 2.5f)
	{
		//Sets the transform, so the object is specifically in front of the unit, pointed towards the camera.
		go.transform.parent = tr;
		go.transform.localPosition = Vector3.zero + Vector3.up * offset;
		go.transform.localRotation = Quaternion.identity;
		// Turns the object to face world direction (-1,0,1), then pitches it by the camera's
		// recorded X angle.
		go.transform.LookAt(go.transform.position + new Vector3(-1, 0, 1));
		go.transform.Rotate(Vector3.right, rotation);
	}

	/// <summary>
	/// Resets the specified GameObject.
	/// </summary>
	/// <param name="go">GameObject</param>
	void Reset (GameObject go, Transform parent)
	{
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Only taps count, and only while canProgress is set; the text itself is not hidden here.
	/// </summary>
	void ClickOnButton (TouchGesture touchGesture)
	{
		if (touchGesture.gestureType == GestureType.Tap && canProgress)
		{
			BattlefieldInteractions.GetBattlefieldInteractions().SetIsPerformingAction(false);
		}
	}

	#endregion
}
