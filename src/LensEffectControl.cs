/*
 * Fades a lens mesh in as this object's rotation matches the main camera's, tinting its material
 * grey with that alpha and turning it to face the camera each frame.
 */
using UnityEngine;

public class LensEffectControl : MonoBehaviour {

	private Transform camTrans;
	public Transform lensMesh;
	private float zRot = 0.0f;
	private float oldM;
	private float alphaCoef;

	void Start () {
		camTrans = GameObject.FindGameObjectWithTag ("MainCamera").transform;

	}
	
	// Update is called once per frame
	void Update () {
		Quaternion qA = Quaternion.Euler (camTrans.eulerAngles);
		Quaternion qB = Quaternion.Euler (transform.eulerAngles);
		float t = Mathf.Abs (Quaternion.Dot (qA, qB));
		float minT = 0.85f;
		float divBy = 1/0.15f;
		// Alpha stays zero until the match reaches 0.85, then rises linearly to one at a perfect
		// match; t = 0.925 gives 0.5.
		alphaCoef = Mathf.Max (0.0f, (t - minT) * divBy);
		if (Mathf.Abs (t - oldM) > 0.0f) {
			zRot += t * 25f * Time.deltaTime;
		}
		oldM = t;
		lensMesh.renderer.material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, alphaCoef));

		lensMesh.LookAt (camTrans);
	}
}
