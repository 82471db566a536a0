/*
 * After DelaySeconds without touches, bobs the object between its start position and 10 units
 * above it. A touch anywhere snaps it back and restarts the delay, and re-enabling resets the
 * timers.
 */
using UnityEngine;

public class HighlightButton : MonoBehaviour 
{
	public float DelaySeconds;
	private float secondsDelayed;
	private const float lerpTime = 1f;
	
	private Transform trans;
	private Vector3 originalPos;
	private Vector3 posIncrease;
	
	private float cumulatedTime;
	private float ratio = 0;
	private bool switched;
	
	void OnEnable()
	{
		trans.localPosition = originalPos;
		secondsDelayed = 0;
		cumulatedTime = 0;
		ratio = 0;
	}

	// Use this for initialization
	void Awake () 
	{
		Singleton<TouchEventHandler>.instance.TouchEvent += TouchHandler;
		
		trans = transform;
		originalPos = trans.localPosition;
		posIncrease = originalPos + new Vector3(0f, 10f, 0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		Highlighter();
	}
	
	private void Highlighter()
	{
		if(secondsDelayed < DelaySeconds)
		{
			secondsDelayed += Time.deltaTime;
			return;
		}

		if(!switched)
		{
			// The step grows with ratio, as deltaTime times (1 + ratio): at ratio 0.5, a 0.02 s
			// frame adds 0.03.
			cumulatedTime += (Time.deltaTime + (Time.deltaTime * ratio));
			if(ratio >= 1)
			switched = !switched;
		}
		else
		{
			cumulatedTime -= (Time.deltaTime + (Time.deltaTime * ratio));
			if(ratio <= 0)
			switched = !switched;
		}

		// Ratio can overshoot 1 or dip below 0 by one step before direction flips, but
		// Vector3.Lerp clamps it, so the position stays between the two ends.
		ratio = cumulatedTime / lerpTime;
		
		trans.localPosition = Vector3.Lerp(originalPos, posIncrease, ratio);
	}
	
	private void TouchHandler(TouchGesture touchGesture)
	{
		trans.localPosition = originalPos;
		secondsDelayed = 0;
	}

	void OnDestroy()
	{
		if (Singleton<TouchEventHandler>.instance != null)
		{
			Singleton<TouchEventHandler>.instance.TouchEvent -= TouchHandler;
		}
	}
}
