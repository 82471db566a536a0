/*
 * Keeps a UILabel showing the localized player-level prefix followed by the current level,
 * rewritten every frame.
 */
using UnityEngine;

public class PlayerLevelLabel : MonoBehaviour
{
    private UILabel label;

    void Start()
    {
        label = GetComponent<UILabel>();
    }

	void Update ()
    {
        label.text = RCLocalization.GetString(RCLocalization.RCLocalizationInput.PlayerLevelString) + Singleton<PlayerProgress>.instance.Level.ToString();
	}
}
