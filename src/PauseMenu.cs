/*
 * Shows the pause screen and stops game time while it is open. The Main Menu button clears object
 * pooling and loads the garage loading scene with car selection as the target, after a short
 * delay. Settings and Resume only change the game state. On Android, the back key also resumes.
 */
using UnityEngine;

public class PauseMenu : BaseMenuControl
{
	public GUIStyle label;
	public GUIStyle button;
	public Texture titleTexture;
	
	private bool isGotoMainMenu;
	private	float delay;
	
	public override void StartMenu ()
	{
	}

	public override void EnableMenu ()
	{
		button.fontSize = (int)Gh.getX(25);
		// A time scale of zero stops scaled game time until DisableMenu sets it back to 1.
		Time.timeScale=0;
	}
	
	public override void DisableMenu ()
	{
		// Time stays frozen when resuming or opening Settings, so it is only
		// restored when leaving for any other state.
		if(GameStates.CURRENT_GAME_STATE != GameStates.GAME_STATE_RESUME && GameStates.CURRENT_GAME_STATE != GameStates.GAME_STATE_SETTINGS)
		{
			Time.timeScale=1;
		}
	}

	public override void UpdateMenu ()
	{
		// This flag is set by the Main Menu button. The scene load waits until more than 0.15 of
		// menu delta time has built up after the press.
		if(isGotoMainMenu)
		{
			delay += menuDeltaTime;
			if(delay > 0.15f)
			{
				GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_SELECTCAR;
				Application.LoadLevel("GarageSceneLoading");
			}
		}
		
		// On Android the back key works like the Resume button.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_RESUME;
			}
		}
	}

	public override void GuiMenu ()
	{
		GUI.DrawTexture (new Rect(Gh.getX(0), Gh.getY(0 + animYOffset), Gh.getX(300), Gh.getY(60)), titleTexture);
		label.fontSize = (int)Gh.getX(50);
		GUI.Label (new Rect(Gh.getX(25), Gh.getY(30 + animYOffset), Gh.getX(0), Gh.getY(0)), "PAUSED", label);
		
		if(GUI.Button(new Rect(Gh.getX(312),Gh.getY(200 + animYOffset),Gh.getX(175),Gh.getY(50)),"Main Menu",button))
		{
			ObjectPooling.ClearAll();
			isGotoMainMenu = true;
		}
		
		if(GUI.Button(new Rect(Gh.getX(312),Gh.getY(270 + animYOffset),Gh.getX(175),Gh.getY(50)),"Settings",button))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SETTINGS;
			// Settings records the pause menu as the previous state.
			GameStates.PREV_GAME_STATE = GameStates.GAME_STATE_PAUSE_MENU;
		}
		
		if(GUI.Button(new Rect(Gh.getX(312),Gh.getY(340 + animYOffset),Gh.getX(175),Gh.getY(50)),"Resume",button))
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_RESUME;
		}
	}
}
