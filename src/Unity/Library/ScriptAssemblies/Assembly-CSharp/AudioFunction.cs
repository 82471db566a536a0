/*
 * Configurable behaviour attached to an Audio. Instantiate stores the parent and, depending on
 * type, either changes it once (loop, fixed delay, keepPlaying, dontDestroy) or subscribes to its
 * AudioPlay event so that a random delay, a random clip or a follow-up sound is applied on every
 * Play. The parent and follow-up references are not public fields and are set only in Instantiate.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AudioFunction 
{
	public enum FunctionTypes
	{
		None,
		Loop,
		Delay,
		PlayWhenFinished,
		RandomizeAudio,
		DontStopOnPlay,
		DontDestroyOnSceneChange
	}

	public FunctionTypes type;
	Audio parent;
	public bool foldout = true;
	//Delay
	public bool randomizedDelay;
	public float delay;
	public float delayFrom;
	public float delayTo;
	//PlayWhenFinished
	Audio audioWhenFinished;
	//RandomizeAudio
	public AudioClip[] audioClips = new AudioClip[0];
	/// <summary>
	/// -1 means no clip has been chosen yet, so the first random pick may be any index.
	/// </summary>
	int audioClipID = -1;
	//Can't go inside methods as serialization wont save values inside methods
	public string audioNameWhenFinished = string.Empty;

	//Instantiates and prepares values
	public void Instantiate (Audio audio)
	{
		parent = audio;
		switch (type) {
		case FunctionTypes.Loop: Loop (); break;
		case FunctionTypes.Delay:
			if (randomizedDelay) {
				parent.AudioPlay += AudioPlay; 
			}
			// With randomizedDelay, an initial delay is drawn here and drawn again on every play.
			Delay (); break;
		case FunctionTypes.DontStopOnPlay: DontStopOnPlay (); break;
		case FunctionTypes.DontDestroyOnSceneChange: DontDestroyOnSceneChange (); break;
		case FunctionTypes.PlayWhenFinished:
			parent.AudioPlay += AudioPlay;
			// The follow-up is looked up by key once, so it must already be in the AudioClips
			// array; an unknown name leaves it null and nothing is ever queued.
			audioWhenFinished = GetAudioFromName (audioNameWhenFinished);
			break;
		case FunctionTypes.RandomizeAudio:
			parent.AudioPlay += AudioPlay;
			break;
		}
	}

	Audio GetAudioFromName (string audioName)
	{
		foreach (Audio audio in Singleton<AudioClips>.instance.audios) {
			if (audio.key == audioName) {
				return audio;
			}
		}
		return null;
	}

	/// <summary>
	/// Resets the configuration fields but leaves type and parent as they are.
	/// </summary>
	public void ClearData ()
	{
		audioClips = new AudioClip[0];
		audioClipID = -1;
		//Delay
		randomizedDelay = false;
		delay = 0;
		delayFrom = 0;
		delayTo = 0;
		//PlayWhenFinished
		audioNameWhenFinished = string.Empty;
		audioWhenFinished = null;
	}

	//Used when playing, always called
	void AudioPlay ()
	{
		switch (type) {
		case FunctionTypes.Delay: AudioPlay_Delay (); break;
		case FunctionTypes.PlayWhenFinished: AudioPlay_PlayWhenFinished (); break;
		case FunctionTypes.RandomizeAudio: AudioPlay_RandomizeAudio (); break;
		}
	}

	#region Instantatiates/Prepares
	void Loop ()
	{
		parent.source.loop = true;
	}

	void Delay ()
	{
		if (randomizedDelay) {
			// The float overload of Random.Range can return either end of the range.
			parent.delay = UnityEngine.Random.Range (delayFrom, delayTo);
		}
		else {
			parent.delay = delay;
		}
	}

	void DontDestroyOnSceneChange ()
	{
		//Applied to Audio
		parent.SetDontDestory (true);
	}

	void DontStopOnPlay ()
	{
		//Applied to Audio
		parent.keepPlaying = true;
	}

	void RandomizeAudio ()
	{
		parent.source.loop = true;
	}
	#endregion

	#region AudioPlay Events
	void AudioPlay_Delay ()
	{
		if (randomizedDelay) {
			parent.delay = UnityEngine.Random.Range (delayFrom, delayTo);
		}
	}

	void AudioPlay_PlayWhenFinished ()
	{
		if (audioWhenFinished != null) {
			if (parent.source != null && parent.source.clip != null) {
				// Waits for the clip length plus the parent's delay; e.g. a 2-second clip with a
				// 0.5-second delay queues the follow-up 2.5 seconds after Play.
				Singleton<AudioClips>.instance.RemoteStartCoroutine (StartQueue (audioWhenFinished, parent, parent.source.clip.length + parent.delay));
			}
		}
	}

	/// <summary>
	/// With two or more clips, the loop draws again until the index differs from the last one, so
	/// the same clip never plays twice in a row.
	/// </summary>
	void AudioPlay_RandomizeAudio ()
	{
		if (audioClips.Length > 0) {
			if (audioClips.Length == 1) {
				audioClipID = 0;
				Debug.Log ("Audio: \"" + parent.key + "\" only one clip in AudioClips in array!");
			}
			else {
				int random;
				do {
					// The int overload excludes the upper bound, so random is always a valid
					// index.
					random = UnityEngine.Random.Range (0, audioClips.Length);
				} while (random == audioClipID);
				audioClipID = random;
			}
			parent.source.clip = audioClips [audioClipID];
		}
		else {
			Debug.Log ("Audio: \"" + parent.key + "\" missing AudioClips in array!");
		}
	}
	#endregion

	#region Functions
	IEnumerator StartQueue (Audio audio, Audio previous, float delay = 0f)
	{
		yield return new WaitForSeconds (delay);
		// The follow-up is skipped if the previous sound was stopped during the wait; stop is
		// cleared again by its next Play.
		if (!previous.stop) {
			AudioManager.Play (audio);
		}
	}
	#endregion
}
