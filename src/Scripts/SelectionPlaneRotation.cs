using UnityEngine;

public class SelectionPlaneRotation : MonoBehaviour {

	private const float rotationSpeed = 10.0f;
	private Transform myTrans;
	private Vector3 axis;

	// Use this for initialization
	void Start () {
		axis = new Vector3( 0, 1, 0);
		myTrans = this.transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 10 degrees per second about the local Y axis, independent of frame rate.
		myTrans.Rotate(axis, Time.deltaTime * rotationSpeed);
	}
}
