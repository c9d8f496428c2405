/*
 * Drives the in-race flow from the shared game state. Each frame, Update measures real elapsed
 * time, switches a dropped multiplayer session to the left-multiplayer state, and opens the menu
 * that matches the current state. On game over it runs a slow-motion sequence that eases the time
 * scale down and back before moving to the game over menu. In multiplayer, the room creator runs
 * the match clock and the damage checks that end the race.
 */
using UnityEngine;

public class PlayGameLogics : MonoBehaviour
{
	public GameObject gameOverMenu;

	public GameObject inGameMenu;

	public GameObject pauseMenu;

	public GameObject resumeMenu;

	public GameObject settingsMenu;

	public GameObject multiStartMenu;

	public GameObject gameOverTempMenu;

	public GameObject leftMultiMenu;

	private int goState;

	private float goInterval;

	private float menuDeltaTime;

	private float oldMenuTime;

	private float startMultiMenuDelay;

	private float countDownDelay;

	private void Start()
	{
		this.oldMenuTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Resetting the reference here keeps time spent disabled out of the first menuDeltaTime after
	/// re-enabling.
	/// </summary>
	public void OnEnable()
	{
		this.oldMenuTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		// Uses real time rather than Time.deltaTime so the counters below keep running while
		// gameoverSlowMotion drives timeScale toward 0.
		this.menuDeltaTime = Time.realtimeSinceStartup - this.oldMenuTime;
		this.oldMenuTime = Time.realtimeSinceStartup;
		if (GameData.CurrentGameType == GameType.MULTI && !MultiPlayerHelper.isGameInMultiPlayer)
		{
			GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_LEFT_MULTIPLAYER;
		}
		switch (GameStates.CURRENT_GAME_STATE)
		{
		case GameStates.GAME_STATE_READTOPLAY:
			this.countDownDelay = 0f;
			if (GameData.CurrentGameType == GameType.SINGLE)
			{
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_PLAY;
			}
			else
			{
				// Multiplayer waits here: the damage counters are cleared every frame, and the
				// start menu appears once 0.5 s of real time has built up. The delay resets when
				// play begins.
				MultiPlayerHelper.otherDamageCount = 0f;
				MultiPlayerHelper.myDamageCount = 0f;
				this.startMultiMenuDelay += this.menuDeltaTime;
				if (!this.multiStartMenu.activeSelf && this.startMultiMenuDelay > 0.5f)
				{
					this.multiStartMenu.SetActive(true);
				}
			}
			break;
		case GameStates.GAME_STATE_PLAY:
			if (!this.inGameMenu.activeSelf)
			{
				this.inGameMenu.SetActive(true);
			}
			this.startMultiMenuDelay = 0f;
			if (GameData.CurrentGameType == GameType.MULTI)
			{
				this.doTimeLimitedJobs();
			}
			break;
		case GameStates.GAME_STATE_GAMEOVER:
			if (GameData.CurrentGameType == GameType.MULTI && !this.gameOverTempMenu.activeSelf)
			{
				this.gameOverTempMenu.SetActive(true);
			}
			this.gameoverSlowMotion();
			break;
		case GameStates.GAME_STATE_GAMEOVER_MENU:
			if (!this.gameOverMenu.activeSelf)
			{
				this.gameOverMenu.SetActive(true);
			}
			break;
		case GameStates.GAME_STATE_PAUSE_MENU:
			if (!this.pauseMenu.activeSelf)
			{
				this.pauseMenu.SetActive(true);
			}
			break;
		case GameStates.GAME_STATE_RESUME:
			if (!this.resumeMenu.activeSelf)
			{
				this.resumeMenu.SetActive(true);
			}
			break;
		case GameStates.GAME_STATE_SETTINGS:
			if (!this.settingsMenu.activeSelf)
			{
				this.settingsMenu.SetActive(true);
			}
			break;
		case GameStates.GAME_STATE_LEFT_MULTIPLAYER:
			if (!this.leftMultiMenu.activeSelf)
			{
				this.leftMultiMenu.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// Steps through goState: ease timeScale toward 0 until it reaches 0.05 or below, hold for 0.25
	/// s, ease back above 0.99 and snap to 1, then after 2 more seconds open the game over menu,
	/// play this object's sound and stop any recording. At 60 frames per second each frame keeps
	/// 92% of the scale, so going from 1 to 0.05 takes about 36 frames.
	/// </summary>
	private void gameoverSlowMotion()
	{
		this.goInterval += this.menuDeltaTime;
		switch (this.goState)
		{
		case 0:
			CameraControl.isMotionBlur = true;
			Time.timeScale = Mathf.Lerp(Time.timeScale, 0f, 5f * this.menuDeltaTime);
			if (Time.timeScale <= 0.05f)
			{
				this.goState = 1;
				this.goInterval = 0f;
			}
			break;
		case 1:
			if (this.goInterval >= 0.25f)
			{
				this.goState = 2;
			}
			break;
		case 2:
			CameraControl.isMotionBlur = false;
			Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, 5f * this.menuDeltaTime);
			if (Time.timeScale > 0.99f)
			{
				this.goInterval = 0f;
				Time.timeScale = 1f;
				this.goState = 3;
			}
			break;
		case 3:
			if (this.goInterval >= 2f)
			{
				this.goInterval = 0f;
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER_MENU;
				if (GameData.IsSound)
				{
					audio.volume = GameData.SoundLevel;
					audio.Play();
				}
				if (Everyplay.IsRecording())
				{
					Everyplay.StopRecording();
				}
			}
			break;
		}
		// Scales the physics step with the time scale, for example 0.001 s at a scale of 0.05.
		// This keeps physics at 50 steps per real second.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}

	/// <summary>
	/// Only the room creator counts. MultiTimeCount drops by one per real second and never goes
	/// below 0. The race ends at 0, when a racer has taken two hits, or when police have dealt two.
	/// The crash point is recorded for the camera before switching to GAMEOVER.
	/// </summary>
	private void doTimeLimitedJobs()
	{
		if (MultiPlayerHelper.isRoomCreator)
		{
			this.countDownDelay += this.menuDeltaTime;
			if (this.countDownDelay >= 1f)
			{
				this.countDownDelay = 0f;
				MultiPlayerHelper.MultiTimeCount--;
				if (MultiPlayerHelper.MultiTimeCount < 0)
				{
					MultiPlayerHelper.MultiTimeCount = 0;
				}
			}
			bool gameend = false;
			if (MultiPlayerHelper.MultiTimeCount <= 0)
			{
				gameend = true;
			}
			switch (GameData.CurrentPlayerType)
			{
			case PlayerType.RACER:
				if (MultiPlayerHelper.myDamageCount >= GameData.MAX_MULTI_DAMAGE_COUNT)
				{
					gameend = true;
				}
				break;
			case PlayerType.POLICE:
				if (MultiPlayerHelper.otherDamageCount >= GameData.MAX_MULTI_DAMAGE_COUNT)
				{
					gameend = true;
				}
				break;
			}
			if (gameend)
			{
				CameraControl.crashPoint = PlayerCarControl.currentPos;
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER;
			}
		}
	}

	public void OnApplicationPause(bool paused)
	{
		// A paused value of false means the application has just resumed, and a multiplayer race
		// is then treated as left.
		if (!paused)
		{
			if (GameData.CurrentGameType == GameType.MULTI)
			{
				GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_LEFT_MULTIPLAYER;
			}
		}
	}
}
