/*
 * While isActive is set, shows network time elapsed since MultiPlayerHelper.resetTime in a GUI
 * label.
 */
using UnityEngine;

public class LogOutputControl : MonoBehaviour {

	public bool isActive=false;
	public GUIStyle label;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI()
	{
		if (isActive)
			GUI.Label(new Rect(50,50,1f,1f),"Time :"+( Network.time - MultiPlayerHelper.resetTime),label);
		
	}
}
