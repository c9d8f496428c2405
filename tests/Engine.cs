using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine stand-in, player prefs and game state for each test.</summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.DeleteAll();
		AndroidJavaObject.calls.Clear();
		Application.evaluatedScripts.Clear();
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_MAINMENU;
		GameData.LoadGameData();
		GameData.currentAdConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<AdvertiseConfig>(GameData.DEFAULT_AD_CONFIG);
		GameData.CurrentPlayerType = PlayerType.RACER;
		GameData.CurrentGameType = GameType.SINGLE;
		Gh.init();
	}
}
