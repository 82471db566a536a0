/*
 * Shows two full-screen splash images in turn, then loads the next scene. The second image and the
 * intro music appear after 2 seconds or on the first touch or click. After that, a touch loads the
 * scene once units have loaded, and the timer loads it 14.25 seconds later either way. New players
 * with a missing or empty save go to IntroVideo; players with friendly units in battle return to
 * the saved battle scene; everyone else goes to WorldMap.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
	public GUITexture gui1;
	public GUITexture gui2;
	bool changeGui = false;
	bool unitsLoaded= false;
	bool loadBattle = false;

	void Awake ()
	{
		Singleton<UnitManager>.instance.UnitsLoadedEvent += instance_UnitsLoadedEvent;
	}

	void instance_UnitsLoadedEvent ()
	{
		unitsLoaded = true;
		// loadBattle is only ever set here, so the battle scene is chosen only after this event
		// reports friendly units.
		if(UnitManager.GetAllFriendlyUnitsInBattle().Count != 0)
		{
			loadBattle = true;
		}
	}

	void Start ()
	{
		if(Application.systemLanguage == SystemLanguage.Danish)
		{
			RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.Danish);
		}
		else
		{
			RCLocalization.SetCurrentLanguage(RCLocalization.LocalizationLanguage.English);
		}
		StartCoroutine(ChangeScene());
	}

	void Update ()
	{
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			if (!changeGui)
			{
				ChangeGUI();
			}
			else if (unitsLoaded)
			{
				LoadScene();
			}
		}
	}

	void OnGUI ()
	{
		if (!changeGui)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), gui1.texture, ScaleMode.StretchToFill);
		}
		else
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), gui2.texture, ScaleMode.StretchToFill);
		}
	}

	void ChangeGUI ()
	{
		if (!changeGui)
		{
			changeGui = true;
			AudioManager.Play(AudioName.Music_IntroScene);
		}
	}

	private IEnumerator ChangeScene()
	{
		yield return new WaitForSeconds(2f);
		ChangeGUI();
		yield return new WaitForSeconds(14.25f);
		// The timer path does not check unitsLoaded; if units have not loaded, loadBattle is still
		// false and WorldMap is chosen.
		LoadScene();
	}

	void LoadScene()
	{
		string file = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftplayer.rcp";
		if (!File.Exists(file) || (File.ReadAllText(file) == string.Empty))
		{
			Application.LoadLevel("IntroVideo");
		}
		else if (!loadBattle)
		{
			Application.LoadLevel("WorldMap");
		}
		else
		{
			Application.LoadLevel(Singleton<PlayerProgress>.instance.BattleScene);
		}
	}
}
