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
        Singleton<AudioClips>.instance.audios[91].dontDestroy = true;
        AudioManager.Play(AudioName.Lets_Raid);

        Singleton<SceneManager>.instance.ChangeScene(Singleton<PlayerProgress>.instance.BattleScene);
        Camera.main.cullingMask = (1 << 10);
    }
}
