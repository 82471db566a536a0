/*
 * Wraps one named sound. Instantiate creates a hidden child GameObject with an AudioSource under
 * the AudioClips singleton, applies each AudioFunction and registers for volume changes. Play
 * activates that object, sets its volume from the per-tag global level, raises AudioPlay so
 * functions can change the delay or clip, then plays and usually schedules a coroutine that
 * deactivates the object once the clip and delay have passed plus five seconds. Coroutines run on
 * the AudioClips singleton because this class is not a MonoBehaviour.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Audio
{
	public delegate void AudioPlayEvent();
	/// <summary>
	/// key holds the enum value's name, which is how other code finds an Audio by its AudioName.
	/// </summary>
	public Audio (AudioName newKey)
	{
		this.key = newKey.ToString ();
	}
	public event AudioPlayEvent AudioPlay;

	public void Instantiate ()
	{
		// Runs once per Audio: later calls find gameObject set and do nothing, and nothing happens
		// while no AudioClips singleton exists.
		if (this.gameObject == null && Singleton<AudioClips>.instance != null) {
			gameObject = new GameObject ("Audio: " + key);
			gameObject.transform.parent = Singleton<AudioClips>.instance.transform;
			source = gameObject.AddComponent<AudioSource> ();
			AudioManager.ChangeVolume += ChangeVolume;
			for (int function = 0; function < functions.Length; function++) {
				functions [function].Instantiate (this);
			}
			// Starts inactive; Play activates it.
			gameObject.SetActive (false);
		}
	}

	public void Move (Transform transform)
	{
		if (transform != null) {
			// Reparents only when there is no parent or the parent differs from the target; a null
			// target is ignored.
			if (gameObject.transform.parent != null && gameObject.transform.parent != transform || gameObject.transform.parent == null) {
				gameObject.transform.parent = transform;
			}
		}
	}

	public void Play ()
	{
		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		stop = false;
		// While a fade is running, the volume is left to the fade coroutine.
		if (!fadeOut) {
			source.volume = volume * GetVolume (tag);
		}
		if (audioClip != null) {
			// Unless keepPlaying is set, current playback is stopped and the clip replaced; with
			// keepPlaying, a playing clip keeps running.
			if (!keepPlaying) {
				if (source.isPlaying) {
					source.Stop ();
				}
			}
			source.clip = audioClip;
		}
		// Raised after the clip is assigned, so RandomizeAudio listeners can replace source.clip
		// and Delay listeners can change delay before both are read below.
		if (AudioPlay != null) {
			AudioPlay ();
		}
		if (source.clip != null) {
			if (delay > 0) {
				source.PlayDelayed (delay);
			}
			else {		 		 
				// With keepPlaying, Play is skipped while the source is already playing; otherwise
				// the source always restarts.
				if (keepPlaying && !source.isPlaying || !keepPlaying) {
					source.Play ();
				}
			}
			// Skipped for persistent sounds, for keepPlaying sounds and while a deactivation is
			// already pending, so at most one deactivation coroutine runs per Audio at a time.
			if (!dontDestroy && !keepPlaying && !settingInactive) {
				Singleton<AudioClips>.instance.RemoteStartCoroutine (SetInactiveCoroutine (this));
			}
		}
		else {
			Debug.LogWarning ("Audio \"" + key + "\" has no AudioClip attached!");
			gameObject.SetActive (false);
		}
	}

	public void Stop ()
	{
		stop = true;
		if (gameObject.activeSelf) {
			if (source.isPlaying) {
				source.Stop ();
			}
			gameObject.SetActive (false);
		}
	}

	public void SetDontDestory (bool value)
	{
		dontDestroy = value;
	}

	/// <summary>
	/// Only active sounds with the matching tag change at once; inactive ones pick up the new level
	/// on their next Play.
	/// </summary>
	void ChangeVolume (AudioTag tagType)
	{
		if (gameObject.activeSelf && tag == tagType) {
			source.volume = volume * GetVolume (tag);
		}
	}

	float GetVolume (AudioTag tagType)
	{
		switch (tagType) {
		case AudioTag.Effect: return AudioManager.effectVolume; 
		case AudioTag.Music: return AudioManager.musicVolume; 
		// Tags other than Effect and Music play at zero volume.
		default: return 0.0f;
		}
	}

	public void FadeOut ()
	{
		if (gameObject.activeSelf) {
			fadeOut = true;
			Singleton<AudioClips>.instance.RemoteStartCoroutine (FadeOutCoroutine (this));
		}
	}

	IEnumerator FadeOutCoroutine (Audio audio)
	{
		// Lowers the volume by 0.2 every 0.1 seconds until it reaches about 0.2 or playback ends,
		// then silences and stops the sound; from 1.0 this takes about four steps.
		while (!audio.breakFade && audio.source.isPlaying && audio.source.volume > 0.2f) {
			audio.source.volume -= 0.2f;
			yield return new WaitForSeconds (0.1f);
		}
		audio.source.volume = 0;
		audio.Stop ();
		audio.fadeOut = false;
		audio.breakFade = false;
	}

	IEnumerator SetInactiveCoroutine (Audio audio)
	{
		audio.settingInactive = true;
		if (audio.source != null) {
			// e.g. a 3-second clip with a 0.5-second delay is deactivated after 8.5 seconds, and
			// only if it is not playing by then.
			float wait = audio.source.clip.length + audio.delay + 5f;
			yield return new WaitForSeconds (wait);
			if (audio != null && audio.source != null && audio.gameObject != null && !audio.source.isPlaying) {
				audio.gameObject.SetActive (false);
			}
		}
		audio.settingInactive = false;
	}

	public string key;
	public AudioClip audioClip;
	public GameObject gameObject;
	public AudioSource source;
	public AudioTag tag = AudioTag.Effect;
	public bool foldout = true;
	public AudioFunction[] functions = new AudioFunction[0];
	public bool functionsFoldout = true;
	public float volume = 1;
	public bool destroy;
	public bool settingInactive;
	bool breakFade;
	bool fadeOut;
	public float delay;
	public bool keepPlaying;
	public bool dontDestroy;
	public bool stop;
}
