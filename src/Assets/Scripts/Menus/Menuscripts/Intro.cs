/*
 * Stops all audio and plays the fullscreen cutscene. It then loads Language if the player save
 * file is missing or empty, and otherwise loads WorldMap.
 */
using System.IO;
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		AudioManager.StopAll(true);
		StartCoroutine(PlayVideo());
	}

	private IEnumerator PlayVideo()
	{
		Handheld.PlayFullScreenMovie("Cutscene.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
		yield return new WaitForEndOfFrame();
		ChangeScene();
	}

	private void ChangeScene()
	{
		string file = Application.persistentDataPath + Path.DirectorySeparatorChar + "raidcraftplayer.rcp";
		if (!File.Exists(file) || (File.ReadAllText(file) == string.Empty))
		{
			Application.LoadLevel("Language");
		}
		else
		{
			Application.LoadLevel("WorldMap");
		}
	}
}
