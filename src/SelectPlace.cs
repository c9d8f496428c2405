/*
 * Location screen. Arrow buttons step placeIndex through three places, and the place image or
 * Start button launches the game. loadGame records the chosen location, sets the target state,
 * runs the multiplayer hand-off for the room creator, loads the loading scene and logs analytics.
 * The back path depends on GameType: single play just returns to car selection, while multiplayer
 * first cancels the match.
 */
using UnityEngine;

public class SelectPlace : BaseMenuControl {
	
	public Texture titleTexture;
	public GUIStyle label, button, leftArrowBtn, rightArrowBtn;
	public GUIStyle place1Btn, place2Btn, place3Btn;
	
	private bool isPlaceClicked;
	private int selectedPlace = -1;
	
	/// <summary>
	/// Reset in EnableMenu. It makes the random multiplayer picks happen once per visit to this
	/// menu.
	/// </summary>
	private bool isSendSelection;
	/// <summary>
	/// Kept within 0 to 2 because each arrow is drawn only when a step in its direction stays in
	/// range.
	/// </summary>
	private int placeIndex;

	public override void StartMenu() {	
	}

	public override void EnableMenu() {
		
		button.fontSize = (int)Gh.getX(30);
		
		isPlaceClicked = false;
		isSendSelection = false;
	}
	
	public override void DisableMenu() {
		
	}
	
	public override void UpdateMenu() {
		if(Application.platform == RuntimePlatform.Android){	// On Android, go back steps
			if(Input.GetKeyDown(KeyCode.Escape)){
				if(GameData.CurrentGameType == GameType.MULTI){
					// In a multiplayer game the match is cancelled before leaving, matching the
					// Leave The Match button.
					MultiPlayerHelper.cancelMultiplayer ();
				}
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
			}
		}
	}
	
	private void doMultiplayerJobs(){
		if(MultiPlayerHelper.isGameInMultiPlayer && MultiPlayerHelper.isRoomCreator){

			if(!isSendSelection){
				isSendSelection = true;

				// Integer Random.Range excludes its max. The start line is 0 to 3, the vehicle 0
				// to 9 and the pattern 0 to 4.
				MultiPlayerHelper.selectedStartLine = Random.Range(0, 4);
				MultiPlayerHelper.selectedVehicleIndex = Random.Range(0, 10);
				MultiPlayerHelper.selectedPattern = Random.Range(0, 5);
			}
			// This is sent on every call, even when the random picks were already made.
			MultiPlayerHelper.sendRealTimeMessageSELECTIONS(GameData.CURRENT_CAR_INDEX, GameData.SELECTED_LOCATION);
		}
	}

	public override void GuiMenu() {
		GUI.DrawTexture(new Rect(Gh.getX(0f), Gh.getY(0f + animYOffset), Gh.getX(300),Gh.getY(60)), titleTexture);
		
		label.fontSize = (int)Gh.getX(50);	
		GUI.Label(new Rect(Gh.getX(25f), Gh.getY(30f + animYOffset), Gh.getX(0f), Gh.getY(0f)), "LOCATIONS", label);	
		
		if(placeIndex>0){
			if(GUI.Button(new Rect(Gh.getX(20f), Gh.getY(200f + animYOffset), Gh.getX(100f), Gh.getX(100f)), string.Empty, leftArrowBtn)){
				placeIndex--;
				GameData.SaveGameData();
			}
		}
		
		if(placeIndex<2){
			if(GUI.Button(new Rect(Gh.getX(685f), Gh.getY(200f + animYOffset), Gh.getX(100f), Gh.getX(100f)), string.Empty, rightArrowBtn)){
				placeIndex++;
				GameData.SaveGameData();
			}
		}
	
		// Only the image for the current place is drawn. Clicking it starts the game just like
		// Start.
		switch(placeIndex){
			case 0:
				if(GUI.Button(new Rect(Gh.getX(275), Gh.getY(100f), Gh.getX(250), Gh.getY(250f)), string.Empty, place1Btn)){
					loadGame();
				}
				break;
			case 1:
				if(GUI.Button(new Rect(Gh.getX(275), Gh.getY(100f), Gh.getX(250), Gh.getY(250f)), string.Empty, place2Btn)){
					loadGame();
				}
				break;
			case 2:
				if(GUI.Button(new Rect(Gh.getX(275), Gh.getY(100f), Gh.getX(250), Gh.getY(250f)), string.Empty, place3Btn)){
					loadGame();
				}
				break;
		}
		
		if(GameData.CurrentGameType == GameType.SINGLE){
			if(GUI.Button(new Rect(Gh.getX(20f), Gh.getY(410 + animYOffset), Gh.getX(175f), Gh.getY(50f)), "Back", button)){
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
			}
		}else{
			if(GUI.Button(new Rect(Gh.getX(20f), Gh.getY(410 + animYOffset), Gh.getX(175f), Gh.getY(50f)), "Leave The Match", button)){
				MultiPlayerHelper.cancelMultiplayer ();
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
			}
		}
		
		if(GUI.Button(new Rect(Gh.getX(620f), Gh.getY(420 + animYOffset), Gh.getX(175f), Gh.getY(50f)), "Start", button)){
			loadGame();
		}
	}
	
	private void loadGame(){
		// Cycles the count 1, 2, 1, 2. From 2 it becomes 3 and is reset to 1. From 0 it becomes 1.
		CameraControl.musicCount++;
		if(CameraControl.musicCount>2){
			CameraControl.musicCount=1;
		}
	
		// This must be set before doMultiplayerJobs, so the sent selection carries the place just
		// chosen.
		GameData.SELECTED_LOCATION = placeIndex;
		
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
			
		doMultiplayerJobs();
		
		Application.LoadLevel("GameSceneLoading");
			
		GameData.trackEvent("game", "play", "frommainmenu", 1L);
		// The label is one-based: placeIndex 2 is logged as "place3".
		GameData.trackEvent("gamelocation", "select", "place" + (placeIndex + 1), 1L);
	}
}
