/*
 * Holds the configured Audio list, persists across scene loads and instantiates all sounds in
 * Awake through AudioManager. It also runs coroutines for the audio classes that are not
 * MonoBehaviours and, when debug is set, draws one play button per sound.
 */
using System.Collections;
using UnityEngine;

public class AudioClips : Singleton<AudioClips>
{
	public bool debug;
	public Audio[] audios = new Audio[0];
	int columns;
	float buttonWidth = 125;
	float buttonHeight = 30;

	void Awake ()
	{
		AudioManager.InstantiateSounds ();
		DontDestroyOnLoad (gameObject);
	}

	void Start ()
	{
	}

	public void RemoteStartCoroutine (IEnumerator coroutine)
	{
		StartCoroutine (coroutine);
	}

	public void OnGUI ()
	{
		if (debug) {
			// Fits 125-pixel columns into the screen width and gives the leftover pixels to the
			// last button in each row; e.g. 1010 pixels gives 8 columns of 126 with the last one
			// 128 wide.
			columns = Screen.width / 125;
			buttonWidth = Screen.width / columns;
			for (int i = 0; i < audios.Length; i++) {
				if (GUI.Button (new Rect (i % columns * buttonWidth,
								i / columns * buttonHeight,
								buttonWidth + (((i + 1) % columns) == 0 ? Screen.width % columns : 0),
								buttonHeight), audios [i].key)) {
					audios [i].Play ();
				}
			}
		}
	}
}
