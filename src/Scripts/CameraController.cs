using UnityEngine;

/// <summary>
/// The battle camera: drag pans, pinch / mouse wheel / +- keys zoom within TouchEventHandler's limits.
/// zoom scales the camera's view (1 = as the scene set it, smaller = closer).
/// </summary>
public class CameraController : Singleton<CameraController>
{
	public delegate void OnZoom(float zoom);
	public event OnZoom ZoomEvent;

	public float zoom = 1f;

	private float baseSize;
	private float baseFieldOfView;
	private float gestureStartZoom = 1f;
	private TouchGesture zoomGesture;

	void Awake()
	{
		baseSize = camera.orthographicSize;
		baseFieldOfView = camera.fieldOfView;
	}

	/// <summary>
	/// Pans by the drag: the board follows the finger.
	/// </summary>
	public void MoveCamera(TouchGesture touchGesture)
	{
		Vector3 translation = touchGesture.GetCameraTranslation() * zoom;
		transform.position += GroundDirection(transform.right) * translation.x + GroundDirection(transform.up) * translation.y;
	}

	/// <summary>
	/// Zooms by a pinch or the zoom keys: the gesture's zoomValue is relative to the zoom at its start.
	/// </summary>
	public void ZoomCamera(TouchGesture touchGesture)
	{
		if (!ReferenceEquals(touchGesture, zoomGesture))
		{
			zoomGesture = touchGesture;
			gestureStartZoom = zoom;
		}
		ZoomCamera(gestureStartZoom * touchGesture.zoomValue);
	}

	public void ZoomCamera(float newZoom)
	{
		TouchEventHandler touch = Singleton<TouchEventHandler>.instance;
		SetZoom(Mathf.Clamp(newZoom, touch.maxZoomIn, touch.maxZoomOut));
	}

	/// <summary>
	/// Sets the camera's view size (orthographic size) directly, as a scripted scene does.
	/// </summary>
	public void ZoomCameraTo(float size)
	{
		SetZoom(baseSize > 0 ? size / baseSize : 1f);
	}

	private void SetZoom(float newZoom)
	{
		if (newZoom == zoom)
		{
			return;
		}
		zoom = newZoom;
		camera.orthographicSize = baseSize * zoom;
		camera.fieldOfView = baseFieldOfView * zoom;
		if (ZoomEvent != null)
		{
			ZoomEvent(zoom);
		}
	}

	public void TranslateToPosition(BaseTile tile)
	{
		TranslateToPosition(tile.transform.position);
	}

	/// <summary>
	/// Moves the camera, keeping its height and direction, so that it looks at the point.
	/// </summary>
	public void TranslateToPosition(Vector3 point)
	{
		Vector3 forward = transform.forward;
		if (Mathf.Abs(forward.y) < 0.0001f)
		{
			return;
		}
		float distance = (point.y - transform.position.y) / forward.y;
		transform.position = point - forward * distance;
	}

	private static Vector3 GroundDirection(Vector3 v)
	{
		v.y = 0;
		if (v.sqrMagnitude < 0.0001f)
		{
			return Vector3.zero;
		}
		return v.normalized;
	}
}
