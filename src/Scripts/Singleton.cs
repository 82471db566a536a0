/*
 * Finds the scene's component of type T on first access and caches it. If none is found it logs an
 * error, except for the four listed types, which may be absent without a message.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T: MonoBehaviour {
	public static T instance
	{
		get
		{

			if (_instance == null )
			{

				_instance = (T)FindObjectOfType(typeof(T));

				if (_instance == null && !(
					typeof(T) == typeof(AudioClips) ||
					typeof (T) == typeof(MetricsController) ||
					typeof (T) == typeof(TouchEventHandler) ||
					typeof (T) == typeof (TimeWrapper)))
				{
					Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");

				}


			}
			return _instance;
		}

	}
	protected static T _instance;
}
