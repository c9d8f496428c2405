/*
 * Converts between an 800x480 reference layout, screen pixels and width-normalised coordinates,
 * using static factors from the screen size.
 */
using UnityEngine;

public class Gh : MonoBehaviour {
	private static float xCoef;
	private static float yCoef;
	private static float normXCoef;
    public static float guiRadio = 0;
    private static float scnCoefW;
    private static float scnCoefY;
	void Awake(){
      init();
	}

    /// <summary>
    /// The factors change only here; Awake calls this. For a 1600x960 screen, getX(100) returns 200
    /// and ScnToNormY(480) returns 0.5.
    /// </summary>
    public static void init()
    {
        guiRadio = (float)Screen.width / Screen.height;
        xCoef = Screen.width / 800f;
        yCoef = Screen.height / 480f;
		scnCoefW  =guiRadio / Screen.width; 
	    scnCoefY = 1f / Screen.height;
	    normXCoef = guiRadio / 1.599374f;

    }
	public static float getX(float val){
		return val * xCoef;
	}
	
	public static float getY(float val){
		return val * yCoef;
	}

	public static float getNormX(float val){
		return normXCoef * val;
	}
	public static float ScnToNormX(float val){
		return val * scnCoefW;
	}
	public static float ScnToNormY(float val){
		return val * scnCoefY;
	}

}
