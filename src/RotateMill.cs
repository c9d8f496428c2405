using UnityEngine;

public class RotateMill : MonoBehaviour {

	// Update is called once per frame
	void Update () {
			// Turns 100 degrees per second about world Y, independent of frame rate.
			transform.Rotate(0,100*Time.deltaTime,0,Space.World);
	}
}
