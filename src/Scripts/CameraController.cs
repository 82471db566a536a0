// declared for the build; behaviour comes with issue 3
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
	public delegate void OnZoom(float zoom);
	public event OnZoom ZoomEvent;

	public float zoom;

	public void TranslateToPosition(Vector3 position)
	{
	}

	public void TranslateToPosition(BaseTile tile)
	{
	}

	public void MoveCamera(TouchGesture touchGesture)
	{
	}

	public void ZoomCamera(TouchGesture touchGesture)
	{
	}

	public void ZoomCamera(float zoom)
	{
	}

	public void ZoomCameraTo(float zoom)
	{
	}
}
