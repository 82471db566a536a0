/*
 * Scales its transform with the camera zoom: the scale captured in Awake is multiplied by each
 * ZoomEvent value, e.g. an original scale of 2 and a zoom of 1.5 give 3.
 */
using UnityEngine;

public class ZoomGUI : MonoBehaviour
{
    private Transform myTrans;
    private Vector3 originalScale;

    void Awake()
    {
        myTrans = transform;
        originalScale = myTrans.localScale;
    }

    void Start ()
    {
        if (Singleton<CameraController>.instance)
        {
            Singleton<CameraController>.instance.ZoomEvent += instance_ZoomEvent;
        }
        else
        {
            Debug.LogError("Missing an instance of CameraController in scene!");
        }
	}

    void OnDestroy()
    {
        // Finds the controller by a scene search and unsubscribes only if one still exists.
        CameraController cameraController = FindObjectOfType(typeof(CameraController)) as CameraController;
        if (cameraController)
        {
            cameraController.ZoomEvent -= instance_ZoomEvent;
        }
    }

    public void instance_ZoomEvent(float zoom)
    {
        transform.localScale = originalScale * zoom;
    }
}
