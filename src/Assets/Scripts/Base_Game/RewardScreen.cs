/*
 * Builds the end-of-battle result screen at runtime. Display parents a full-screen collider, a win
 * or lose banner, localized labels for the outcome, XP and gold, and a back button to the main
 * camera, and a global touch handler returns to the world map when that button is tapped. Every
 * size and offset is a fraction of the camera's orthographic size, so the layout scales with the
 * view. The button is moved to layer 5 a tenth of a second later through SetLayer.
 */
using UnityEngine;

public class RewardScreen : Singleton<RewardScreen>
{
    /// <summary>
    /// Sized to the whole view and placed half a unit farther from the camera than the other
    /// elements.
    /// </summary>
    private GameObject rewardScreen; // base container object

    private GameObject goBanner;
    private GameObject goBannerLabel;

    private GameObject goXpLabel;
    private GameObject goGoldLabel;

    private GameObject goButton;
    private GameObject goButtonLabel;

    public Texture winTexture;
    public Texture loseTexture;
    public Texture buttonTexture;

    private UITexture uiTexture;
    private UITexture uiTextureButton;

    private UILabel uiBannerLabel;

    private UILabel uiXpLabel;
    private UILabel uiGoldLabel;

    private UILabel uiHoldLabel;

    private UILabel uiButtonLabel;

    public UIFont uiFont;

    /// <summary>
    /// The handler is removed before it is added, so repeated calls leave a single subscription; C#
    /// removes a delegate that wraps the same method on the same instance.
    /// </summary>
    public void Display(int xp = 0, int gold = 0, bool win = true)
    {
        Singleton<TouchEventHandler>.instance.TouchEvent -= new TouchEventHandler.OnTouchEvent(ClickOnButton);
        Singleton<TouchEventHandler>.instance.TouchEvent += new TouchEventHandler.OnTouchEvent(ClickOnButton);

        rewardScreen = new GameObject("Reward Screen");
        MoveInFrontOfCamera(rewardScreen, 0.5f);
        rewardScreen.AddComponent<BoxCollider>();
        // An orthographic camera sees 2 × orthographicSize vertically and that times aspect
        // horizontally; e.g. size 5 at aspect 1.6 gives a 16 by 10 backdrop.
        rewardScreen.transform.localScale = new Vector3(Camera.main.orthographicSize * 2 * Camera.main.aspect, Camera.main.orthographicSize * 2, 0.05f);
        rewardScreen.layer = 5;

        goBanner = new GameObject("UI Banner");
        MoveInFrontOfCamera(goBanner);
        // e.g. with orthographicSize 5 the banner is 10 by 5 units, raised 1.25 units above the
        // centre.
        goBanner.transform.localScale = new Vector3(Camera.main.orthographicSize * 2, Camera.main.orthographicSize, 1);
        goBanner.transform.localPosition += Vector3.up * (Camera.main.orthographicSize / 4);
        uiTexture = goBanner.AddComponent<UITexture>();
        uiTexture.mainTexture = win ? winTexture : loseTexture;

        goBannerLabel = new GameObject("UI Button Label");
        MoveInFrontOfCamera(goBannerLabel);
        goBannerLabel.transform.localScale = new Vector3(Camera.main.orthographicSize / 4, Camera.main.orthographicSize / 4, 1);
        goBannerLabel.transform.localPosition += Vector3.up * (Camera.main.orthographicSize / 4);
        uiBannerLabel = goBannerLabel.AddComponent<UILabel>();
        uiBannerLabel.font = uiFont;
        uiBannerLabel.text = RCLocalization.GetString(win ? RCLocalization.RCLocalizationInput.UI_EndScreenVictory : RCLocalization.RCLocalizationInput.UI_EndScreenDefeat);

        goXpLabel = new GameObject("UI XP Label");
        MoveInFrontOfCamera(goXpLabel);
        goXpLabel.transform.localScale = new Vector3(Camera.main.orthographicSize / 8, Camera.main.orthographicSize / 8, 1);
        goXpLabel.transform.localPosition += Vector3.down * (Camera.main.orthographicSize / 10);
        // The XP and gold labels sit side by side, half an orthographic size left and right of the
        // centre and a tenth of it below.
        goXpLabel.transform.localPosition += Vector3.left * (Camera.main.orthographicSize / 2);
        uiXpLabel = goXpLabel.AddComponent<UILabel>();
        uiXpLabel.font = uiFont;
        uiXpLabel.text = "XP: " + xp;

        goGoldLabel = new GameObject("UI Gold Label");
        MoveInFrontOfCamera(goGoldLabel);
        goGoldLabel.transform.localScale = new Vector3(Camera.main.orthographicSize / 8, Camera.main.orthographicSize / 8, 1);
        goGoldLabel.transform.localPosition += Vector3.down * (Camera.main.orthographicSize / 10);
        goGoldLabel.transform.localPosition += Vector3.right * (Camera.main.orthographicSize / 2);
        uiGoldLabel = goGoldLabel.AddComponent<UILabel>();
        uiGoldLabel.font = uiFont;
        uiGoldLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.Currency_Gold) + ": " + gold;

        goButton = new GameObject("UI Button");
        MoveInFrontOfCamera(goButton);
        goButton.transform.localScale = new Vector3(Camera.main.orthographicSize, Camera.main.orthographicSize / 5, 1);
        goButton.transform.localPosition += Vector3.down * (Camera.main.orthographicSize / 2);
        goButton.AddComponent<BoxCollider>();
        uiTextureButton = goButton.AddComponent<UITexture>();
        uiTextureButton.mainTexture = buttonTexture;
        // Invoke finds SetLayer by its name string, so renaming that method stops the layer change
        // without a compile error.
        Invoke("SetLayer", .1f);

        goButtonLabel = new GameObject("UI Button Label");
        MoveInFrontOfCamera(goButtonLabel);
        goButtonLabel.transform.localScale = new Vector3(Camera.main.orthographicSize / 8, Camera.main.orthographicSize / 8, 1);
        goButtonLabel.transform.localPosition += Vector3.down * (Camera.main.orthographicSize / 2);
        uiButtonLabel = goButtonLabel.AddComponent<UILabel>();
        uiButtonLabel.font = uiFont;
        uiButtonLabel.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.UI_Button_BackToWorldMap);
    }

    private void SetLayer()
    {
        goButton.layer = 5;
    }

	/// <summary>
	/// Parents the object to the main camera and places it on the camera's forward axis at 1 +
	/// offset units with no local rotation; e.g. offset 0.5 puts the backdrop at z 1.5, behind the
	/// elements at z 1.
	/// </summary>
	private void MoveInFrontOfCamera(GameObject go, float offset = 0f)
    {
        go.transform.parent = Camera.main.transform;
        go.transform.localPosition = (Vector3.forward + (Vector3.forward * offset));
        go.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// The tap must hit the button object itself; taps anywhere else, including on the backdrop,
    /// are ignored.
    /// </summary>
    private void ClickOnButton(TouchGesture touchGesture)
    {
        if (goButton == touchGesture.gameObject
            && touchGesture.gestureType == GestureType.Tap)
        {
            Singleton<SceneManager>.instance.ChangeScene("WorldMap");
        }
    }
}
