using System.Collections;
using UnityEngine;

public class AudioClips : Singleton<AudioClips>
{
	public bool debug;
	public Audio[] audios = new Audio[0];
	int width;
	float x = 125;
	float y = 30;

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
			width = Screen.width / 125;
			x = Screen.width / width;
			for (int i = 0; i < audios.Length; i++) {
				if (GUI.Button (new Rect (i % width * x,
								i / width * y,
								x + (((i + 1) % width) == 0 ? Screen.width % width : 0),
								y), audios [i].key)) {
					audios [i].Play ();
				}
			}
		}
	}
}
