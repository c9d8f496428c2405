/*
 * Sets a sun-shaft material's alpha from how far this object's rotation differs from the main
 * camera's.
 */
using UnityEngine;

//sun shaft
[ExecuteInEditMode()]
public class SunShaftEffect : MonoBehaviour {
	
	private Transform camTrans;
	
	void Start () {

		camTrans = GameObject.FindGameObjectWithTag ("MainCamera").transform;
		
	}
	
	// Update is called once per frame
	void Update () {

		
		Quaternion qA = Quaternion.Euler (camTrans.eulerAngles);
		Quaternion qB = Quaternion.Euler (transform.eulerAngles);
		
		float t = Mathf.Abs (Quaternion.Dot (qA, qB));
		
		// Alpha runs from 0.5 at the least matching rotation down to zero when they match.
		renderer.sharedMaterial.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, (1.0f - t)*0.5f));

	}
	
}
