/*
 * Gives a touch target press feedback. Hold shrinks it to 90% of its starting scale. A tap, or a
 * drag released over the object itself, restores the scale and raises OnButtonTapped after about
 * 30 ms of frame time. Any drag release that starts on it also raises OnButtonDragRelease with the
 * gesture.
 */
using UnityEngine;

public class RCButton : MonoBehaviour
{
	public delegate void ButtonFeedbackEvent();
	public event ButtonFeedbackEvent OnButtonTapped;
	
	public delegate void ButtonDragEvent(TouchGesture g);
	public event ButtonDragEvent OnButtonDragRelease;
	
	private const float waitTime = 0.030f; // Wait amount in seconds.
	
	private GameObject meObj;
	private Transform trans;
	private float cumulatedTime;
	
	private Vector3 originalSize;
	private Vector3 sizeDecrease;
	
	private bool animate;
	
	void Awake()
	{
		meObj = gameObject;
		trans = transform;
		originalSize = trans.localScale;
		// The scale is captured once in Awake. For example, a scale of (2,2,1) gives a held size
		// of (1.8,1.8,0.9).
		sizeDecrease = originalSize * 0.9f;
		
		Singleton<TouchEventHandler>.instance.TouchEvent += instance_TouchEvent;
	}
	
	void instance_TouchEvent(TouchGesture touchGesture)
	{
		if(touchGesture.gameObject == meObj)
		{
			// Check if UI button is tapped
			if(touchGesture.gestureType == GestureType.Tap)
			{
				trans.localScale = originalSize;
				animate = true;
			}
			else if(touchGesture.gestureType == GestureType.DragRelease)
			{
				if(touchGesture.hoverGameObject == meObj)
				{
					animate = true;	
				}
				
				trans.localScale = originalSize;
				
				if(OnButtonDragRelease != null)
				{
					OnButtonDragRelease(touchGesture);
				}
			}
			else if(touchGesture.gestureType == GestureType.Hold)
			{
				trans.localScale = sizeDecrease;
			}
		}
	}
	
	void OnEnable()
	{
		ResetMe();
	}
	
	void OnDestroy()
	{
		if(Singleton<TouchEventHandler>.instance != null)
		{
			Singleton<TouchEventHandler>.instance.TouchEvent -= instance_TouchEvent;
		}
	}
	
	// Resets the animations
	void ResetMe()
	{
		cumulatedTime = 0.0f;
		trans.localScale = originalSize;
	}
	
	void Update()
	{
		// When tapped, wait a certain amount of time before calling the event
		if(animate)
		{
			// Time is checked before it is added. At 60 fps (about 0.0167 s a frame), two frames
			// accumulate 0.033 s and the event fires on the third.
			if(cumulatedTime >= waitTime)
			{
				animate = false;
				ResetMe();
				if(OnButtonTapped != null)
				{
					OnButtonTapped();
				}
			}
			else
			{
				cumulatedTime += Time.deltaTime;
			}
		}
	}
}
