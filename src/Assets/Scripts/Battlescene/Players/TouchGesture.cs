using UnityEngine;

/// <summary>
/// State of one touch or mouse gesture. initial is null for mouse input, and initialMouse stands in
/// for it then.
/// </summary>
public class TouchGesture
{
	public GestureType gestureType;
	public Touch[] initial = null;
	public Vector2 lastPosition;
	public Vector2 position;
	public float startTime;
	public float dragDistance;
	public float zoomDifference;
	public float zoomValue = 1;
	public Vector2 initialMouse = Vector2.zero;

	public bool forcedRestart = false;
	public GameObject gameObject;
	public GameObject hoverGameObject;
	public bool lockedToScreen, dragableObject;

	/*
	*	Returns true if inside a time-frame where a touch event can be 
	*	changed into a tap-event
	*/
	public bool AllowedChange()
	{
		// The tap window is 0.2 seconds from startTime.
		if(startTime + .2f < Time.time)
		{
			return false;
		}
		return true;
	}

	/*
	*	If a player has pinched, and moved a third finger immediatly, the 
	*	difference value will have been changed. forcedRestart will be set
	*	to avoid the pinch-movement to interpret this wrongly
	*/
	public void SetDifference()
	{
		forcedRestart = true;		
	}

	/*
	*	Returns true if a forced restart was pending, and clears it
	*/
	public bool ForcedRestart(Touch[] touches)
	{
		if(!forcedRestart)
		{
			return false;
		}
		else
		{
			forcedRestart = false;
			return true;
		}
	}

	/*
	*	Returns the time since the gesture was started
	*/
	public float GetTime()
	{
		return Time.time - startTime;
	}	

#region UnityThings

	public Vector3 GetStartPosition(float z = 0)
	{
		if(initial != null)
		{
			return GetCameraCoordination(new Vector3(initial[0].position.x, initial[0].position.y, 0), z);
		}
		else
		{
			return GetCameraCoordination(new Vector3(initialMouse.x, initialMouse.y, 0), z);
		}
	}

	public Vector3 GetPosition(float z = 0)
	{
		return GetCameraCoordination(new Vector3(position.x, position.y, 0), z);
	}

	public Vector3 GetCameraTranslation()
	{
		// The camera moves against the finger, scaled by cameraMoveSpeed. A 10-pixel drag right at
		// speed 0.05 gives -0.5 on x.
		return new Vector3((lastPosition.x - position.x) * Singleton<TouchEventHandler>.instance.cameraMoveSpeed,
								  (lastPosition.y - position.y) * Singleton<TouchEventHandler>.instance.cameraMoveSpeed, 0);
	}

	/*
	*	Returns the cameras world coordination from the emited vector
	*/
	private Vector3 GetCameraCoordination(Vector3 points, float z = 0)
	{
		points = Camera.main.ScreenToWorldPoint(points);
		// The depth from the screen conversion is discarded and replaced by the requested z.
		points = new Vector3(points.x, points.y, z);
		return points;
	}
#endregion

}
