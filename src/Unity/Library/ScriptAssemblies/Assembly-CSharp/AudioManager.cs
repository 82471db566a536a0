/*
 * Keeps two mute flags, one for effects and one for music, and plays or stops the scene's Audio
 * entries held by the AudioClips singleton. Muting or unmuting fires ChangeVolume with the tag, so
 * listeners can read effectVolume or musicVolume again. InstantiateSounds, Play by name and
 * StopAll do nothing when no AudioClips instance exists.
 */
using UnityEngine;

public static class AudioManager
{
	public delegate void VolumeEvent (AudioTag tag);
	public static event VolumeEvent ChangeVolume;

	static bool effectMuted;
	static bool musicMuted;

	/// <summary>
	/// Volume is all or nothing: 0 while muted, otherwise 1, with no level in between.
	/// </summary>
	public static float effectVolume {
		get { return effectMuted ? 0.0f : 1.0f; }
	}

	public static float musicVolume {
		get { return musicMuted ? 0.0f : 1.0f; }
	}

	public static bool HasEffect {
		get { return !effectMuted; }
	}

	public static bool HasMusic {
		get { return !musicMuted; }
	}

	//Gives every audio of the scene its GameObject and AudioSource
	public static void InstantiateSounds ()
	{
		AudioClips clips = Singleton<AudioClips>.instance;
		if (clips == null) {
			return;
		}
		for (int i = 0; i < clips.audios.Length; i++) {
			clips.audios [i].Instantiate ();
		}
	}

	public static void Play (AudioName audioName)
	{
		AudioClips clips = Singleton<AudioClips>.instance;
		if (clips == null) {
			return;
		}
		// The enum value's name is compared with each Audio.key, and only the first match plays.
		// With no match, nothing plays.
		string key = audioName.ToString ();
		foreach (Audio audio in clips.audios) {
			if (audio.key == key) {
				Play (audio);
				return;
			}
		}
	}

	public static void Play (Audio audio)
	{
		if (audio == null) {
			return;
		}
		// Instantiate runs before every play, and the audio plays only if it has a GameObject
		// afterwards.
		audio.Instantiate ();
		if (audio.gameObject != null) {
			audio.Play ();
		}
	}

	//Stops every audio; those kept over scene changes only when all is set
	public static void StopAll (bool all = false)
	{
		AudioClips clips = Singleton<AudioClips>.instance;
		if (clips == null) {
			return;
		}
		foreach (Audio audio in clips.audios) {
			if (audio.gameObject != null && (all || !audio.dontDestroy)) {
				audio.Stop ();
			}
		}
	}

	public static void Mute (AudioTag tag)
	{
		SetMuted (tag, true);
	}

	public static void Unmute (AudioTag tag)
	{
		SetMuted (tag, false);
	}

	/// <summary>
	/// A tag other than Effect or Music changes no flag but still fires ChangeVolume.
	/// </summary>
	static void SetMuted (AudioTag tag, bool muted)
	{
		switch (tag) {
		case AudioTag.Effect: effectMuted = muted; break;
		case AudioTag.Music: musicMuted = muted; break;
		}
		if (ChangeVolume != null) {
			ChangeVolume (tag);
		}
	}
}
