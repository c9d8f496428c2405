/*
 * Holds the race score and run statistics in static fields. IncCloseOverTakeCount and
 * IncDefeatedCount add points and return the amount added. Update on an instance ages the overtake
 * combo and pays a speed bonus, using that instance's timeout fields against static timers. reset
 * clears a run but leaves maxSpeed and both timers unchanged.
 */
using UnityEngine;

public class InGameStatics : MonoBehaviour 
{
	public static int score = 0;
	
	public static int closeOverTakeCount;
	public static int closeOverTakeComboCount;
	
	public static float distanceInHighSpeed;
	public static float distance;
	public static float distanceInWrongDir;
	
	public static float maxSpeed;
	public static int defeatedCount;
	
	
	/// <summary>
	/// The combo rises by one, capped at 10, and its timer restarts. Points are 100 × combo: the
	/// first overtake gives 100, the third 300, and the tenth onward 1000 each.
	/// </summary>
	public static int IncCloseOverTakeCount()
	{
		closeOverTakeCount++;
		closeOverTakeComboCount = Mathf.Min(10,closeOverTakeComboCount+=1); 
		comboTimeCount = 0;
		
		int currentAddValue = 100*closeOverTakeComboCount;
		score +=currentAddValue;
		return currentAddValue;
	}
	
	public static int IncDefeatedCount()
	{
		defeatedCount++;
		int currentAddValue = 1000;
		score += currentAddValue;
		return currentAddValue;
	}
	
	/// <summary>
	/// The timers are static and so shared by every instance, while the timeouts are per instance.
	/// </summary>
	static float scoreTimeCount;
	public float scoreTimeOut;
	
	static float comboTimeCount;
	public float comboTimeOut;
	
	public static void reset()
	{
		score=0;
		closeOverTakeCount=0;
		closeOverTakeComboCount=0;
		distanceInHighSpeed=0;
		distance=0;
		distanceInWrongDir=0;
		defeatedCount=0;
		isYouWinMulti=false;
		isRecVideo=false;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public static bool isYouWinMulti;
	
	public static bool isRecVideo;
	
	// Update is called once per frame
	void Update () 
	{	
		if(GameStates.CURRENT_GAME_STATE == GameStates.GAME_STATE_PLAY) {
			comboTimeCount+=Time.deltaTime;
			scoreTimeCount+=Time.deltaTime;
			
			// The combo drops to zero once comboTimeOut seconds pass without an overtake.
			if(comboTimeCount>=comboTimeOut) {
				closeOverTakeComboCount=0;
			}
			
			// Every scoreTimeOut seconds: +25 at high speed or more, +10 at 70 or more, nothing
			// below.
			if(scoreTimeCount>=scoreTimeOut) {
				scoreTimeCount=0;
				if(PlayerCarControl.currentSpeed >= GameData.HIGH_SPEED) {
					score += 25;
				} else if(PlayerCarControl.currentSpeed >= 70) {
					score += 10;
				}
			}
		}
	}
}
