using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine stand-in, player prefs and game state for each test.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests");
		PlayerPrefs.DeleteAll();
		AndroidJavaObject.calls.Clear();
		Application.evaluatedScripts.Clear();
		GPGMultiplayer.sent.Clear();
		GPGMultiplayer.participants.Clear();
		GPGMultiplayer.invitations.Clear();
		PlayGameServices.log.Clear();
		ObjectPooling.ClearAll();
		InGameStatics.reset();
		PlayerCarControl.currentSpeed = 0f;
		PlayerCarControl.isRivalDeath = false;
		RivalControl.rivalCount = 0;
		MultiPlayerHelper.selectedVehicleIndex = 0;
		GameData.IsVungleVideoEnded = false;
		GameOverMenu.isShowDialogWindow = false;
		GameData.PatternCount = GameData.PatternIndex = 0;
		PlayGameServices.acceptSignIn = true;
		FB.acceptLogin = true;
		CameraControl.isRivalDeath = false;
		MultiPlayerHelper.isGameInMultiPlayer = false;
		MultiPlayerHelper.isRoomCreator = false;
		MultiPlayerHelper.MP_CONN_CURRENT_STATE = 0;
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_MAINMENU;
		// The three assignments after the load set these values whatever the saved data held.
		GameData.LoadGameData();
		GameData.currentAdConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertiseConfig>(GameData.DEFAULT_AD_CONFIG);
		GameData.CurrentPlayerType = PlayerType.RACER;
		GameData.CurrentGameType = GameType.SINGLE;
		Gh.init();
	}
}

/// <summary>Starts the game as the host does: the scenes registered, the garage loaded, input typed.</summary>
public abstract class GameTest : EngineTest
{
	protected GameTest()
	{
		FlatRoad.Use();
		Scenes.Register();
		PlayerLoop.LoadLevelNow("GarageScene");
		Frames(30);
	}

	protected static void Frames(int count) { PlayerLoop.RunFrames(count); }

	/// <summary>A typed host command.</summary>
	protected static void Run(string command) { Assert.True(Program.Run(command.Split(' ')), command); }

	/// <summary>A typed host command, then time for the next menu to slide in.</summary>
	protected static void Do(string command)
	{
		Run(command);
		Frames(40);
	}

	protected static void Click(string textOrStyle)
	{
		// Find only sees the last finished pass, so the failure message lists every record of that
		// pass.
		Assert.True(GUI.Find(textOrStyle).HasValue, "no '" + textOrStyle + "' on the screen: " + string.Join("; ", GUI.drawn));
		Do("click " + textOrStyle);
	}

	/// <summary>
	/// Matches the exact text of a record of any kind, labels included.
	/// </summary>
	protected static bool Shows(string text) { return GUI.drawn.Any(r => r.text == text); }

	protected static string Text(string name)
	{
		// First throws when no text mesh has that name.
		return UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>().First(t => t.name == name).Text;
	}

	/// <summary>
	/// Null when no object of that type exists.
	/// </summary>
	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(); }

	/// <summary>Drives until the condition holds; false when it never does.</summary>
	protected static bool DriveUntil(GameObject car, float speed, System.Func<bool> condition, int maxFrames)
	{
		// The condition is checked only after each ten-frame chunk, so it can overshoot: maxFrames
		// 25 runs chunks at i = 0, 10 and 20, up to 30 frames.
		for (int i = 0; i < maxFrames; i += 10)
		{
			FlatRoad.Drive(car, speed, 10);
			if (condition()) return true;
		}
		return false;
	}

	/// <summary>Straight into a race, as the location screen does.</summary>
	protected static void StartRace(int car, PlayerType side)
	{
		GameData.CurrentPlayerType = side;
		GameData.CURRENT_CAR_INDEX = car;
		GameData.SELECTED_LOCATION = 0;
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
		PlayerPrefs.SetInt("isTipHelpShowed", 1);
		PlayerLoop.LoadLevelNow("GameSceneLoading");
		Frames(10);
	}
}
