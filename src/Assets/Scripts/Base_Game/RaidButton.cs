/*
 * On tap, plays the button sound and the raid voice line, then loads the player's battle scene.
 */
using UnityEngine;

public class RaidButton : MonoBehaviour
{
    private GameObject meObj;

	void Start ()
    {
        meObj = this.gameObject;
        GetComponent<RCButton>().OnButtonTapped += new RCButton.ButtonFeedbackEvent(RaidButton_OnButtonTapped);
    }

    private void RaidButton_OnButtonTapped()
    {
        AudioManager.Play(AudioName.Effects_Button);
        // Marks the raid clip dontDestroy before playing it, so Audio.Play does not schedule its
        // deactivation coroutine for this sound.
        System.Array.Find(Singleton<AudioClips>.instance.audios, a => a.key == AudioName.Lets_Raid.ToString()).dontDestroy = true;
        AudioManager.Play(AudioName.Lets_Raid);

        Singleton<SceneManager>.instance.ChangeScene(Singleton<PlayerProgress>.instance.BattleScene);
        // After the scene change is requested, the main camera renders only layer 10.
        Camera.main.cullingMask = (1 << 10);
    }
}
