/*
 * Scene-wide pause switch: DeltaTime returns 0 while paused and Unity's frame delta otherwise.
 * Each assignment to the static speed raises SpeedChange, and the pause calls go through the
 * instance found in the scene.
 */
using UnityEngine;

public class TimeWrapper : Singleton<TimeWrapper>
{
	private static float _speed = 1f;

	public static float speed {
		get {
			return _speed;
		}
		set {
			_speed = value;
			if (SpeedChange != null)
				SpeedChange ();
		}
	}

	private bool isPaused = false;

	public delegate void OnSpeedChange ();

	public static event OnSpeedChange SpeedChange;

	public static float DeltaTime ()
	{
		return instance.isPaused ? 0 : Time.deltaTime;
	}

	public static bool IsPaused () {
		return instance.isPaused;
	}

	public static void SetPaused (bool paused) {
		instance.isPaused = paused;
	}
}
