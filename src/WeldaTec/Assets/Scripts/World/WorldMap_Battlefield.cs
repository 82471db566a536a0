using UnityEngine;

/// <summary>
/// WorldMap_Battlefield script.
/// A mission on the world map; a tap on an open mission opens the mission popup (LevelInfoScreen)
/// </summary>
public class WorldMap_Battlefield : MonoBehaviour
{
    // Number of the mission, 0 is the tutorial
    public int BattleFieldNumber;
    // How many heroes the player can take on the raid
    public int MaxUnits = 3;
    // Battle scene of the mission
    public string sceneName;

    private static readonly Color lockedColor = new Color(90f / 255f, 90f / 255f, 90f / 255f);

    void Start()
    {
        TouchEventHandler.instance.TouchEvent += OnTouch;
    }

    void OnTouch(TouchGesture tg)
    {
        if (gameObject == tg.gameObject && tg.gestureType == GestureType.Tap &&
            BattleFieldNumber <= PlayerProgress.instance.Level)
        {
            AudioManager.Play(AudioName.Effects_Map);
            LevelInfoScreen.GetGameObject().SetActive(true);
            LevelInfoScreen.Instance().ShowInfo(this);
        }
    }

    /// <summary>
    /// Shows the mission's progress on its marker (WorldMap.RefreshDots): grey while locked, green once won
    /// </summary>
    public void ShowProgress(bool open, bool won)
    {
        GetComponent<UISprite>().color = !open ? lockedColor : won ? Color.green : Color.white;
    }
}
