using UnityEngine;
using System.Collections;

public class BattleFieldZoomStart : MonoBehaviour 
{
	float zoomAmount = 0.65f;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine(zoomtest());
	}

	// Smoothstep easing to interpolate between current view and zoom focused view to smooth out the camera movements
	float SmoothStep(float x)  
	{
		// Maps 0..1 onto 0..1 with zero slope at both ends. For example, 0.25 gives 0.15625.
		return x * x * (3 - 2 * x);
	}

	IEnumerator zoomtest()
	{
		BattlefieldInteractions bfi = BattlefieldInteractions.GetBattlefieldInteractions();

		// Waits up to 2 seconds after level load for a selected tile. Without one, no zoom
		// happens.
		while(bfi.GetSelectedTile() == null && Time.timeSinceLevelLoad<2)
		{
			yield return new WaitForEndOfFrame();
		}
		if(bfi.GetSelectedTile() != null && Singleton<CameraController>.instance)
		{
			// Touch interaction stays locked through the 1 second wait and the zoom.
			Singleton<TouchEventHandler>.instance.interactionLocked = true;
			float t = 0;
			float zoom = Singleton<CameraController>.instance.zoom;
		    yield return new WaitForSeconds(1f);

		    // Zoom around selected tile
		    Singleton<CameraController>.instance.TranslateToPosition(bfi.GetSelectedTile().transform.position);
		    while(t < 1.0f)
		    {
				// t rises 0.025 per frame before easing, so the zoom takes 40 frames and ends at
				// zoomAmount.
				Singleton<CameraController>.instance.ZoomCamera(Mathf.Lerp(zoom,zoomAmount,SmoothStep(t += 0.025f)));
		        yield return new WaitForEndOfFrame();
		    }
			Singleton<TouchEventHandler>.instance.interactionLocked = false;
		}
	}
}
