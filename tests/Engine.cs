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
		PlayGameServices.log.Clear();
		ObjectPooling.ClearAll();
		InGameStatics.reset();
		PlayerCarControl.currentSpeed = 0f;
		PlayerCarControl.isRivalDeath = false;
		RivalControl.rivalCount = 0;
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
		Scenes.Register();
		PlayerLoop.LoadLevelNow("GarageScene");
		Frames(30);
	}

	protected static void Frames(int count) { PlayerLoop.RunFrames(count); }

	/// <summary>A typed host command, then time for the next menu to slide in.</summary>
	protected static void Do(string command)
	{
		Assert.True(Program.Run(command.Split(' ')), command);
		Frames(40);
	}

	protected static void Click(string textOrStyle)
	{
		Assert.True(GUI.Find(textOrStyle).HasValue, "no '" + textOrStyle + "' on the screen: " + string.Join("; ", GUI.drawn));
		Do("click " + textOrStyle);
	}

	protected static bool Shows(string text) { return GUI.drawn.Any(r => r.text == text); }

	protected static string Text(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>().First(t => t.name == name).Text;
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(); }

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

/// <summary>What the physics engine would answer on a flat road between two barriers: horizontal rays
/// hit a barrier 10 m away, downward rays hit the road at height 0.</summary>
public static class FlatRoad
{
	public static void Use()
	{
		GameObject barrier = new GameObject("barrier") { tag = "rightSideBarrier" };
		Physics.answer = (origin, direction, mask) =>
		{
			if (direction.y < -0.5f)
				return new RaycastHit { point = new Vector3(origin.x, 0f, origin.z), normal = Vector3.up, distance = origin.y, transform = barrier.transform };
			Vector3 d = direction.normalized;
			return new RaycastHit { point = origin + d * 10f, normal = -d, distance = 10f, transform = barrier.transform };
		};
	}

	/// <summary>Drives until the condition holds; false when it never does.</summary>
	public static bool DriveUntil(GameObject car, float speed, System.Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames; i += 10)
		{
			Drive(car, speed, 10);
			if (condition()) return true;
		}
		return false;
	}

	/// <summary>The player car driven at a speed (km/h): its rear wheel turns and it moves ahead, as the physics engine would.</summary>
	public static void Drive(GameObject car, float speed, int frames)
	{
		PlayerCarControl control = car.GetComponent<PlayerCarControl>();
		control.rlWheelCollider.rpm = speed * 1000f / (control.rlWheelCollider.radius * 2f * Mathf.PI * 60f);
		car.rigidbody.velocity = Vector3.forward * (speed / 3.6f);
		foreach (WheelCollider wheel in new[] { control.flWheelCollider, control.frWheelCollider, control.rlWheelCollider, control.rrWheelCollider })
			wheel.isGrounded = true;
		for (int i = 0; i < frames; i++)
		{
			car.transform.position = car.transform.position + Vector3.forward * (speed / 3.6f * Time.deltaTime);
			PlayerLoop.RunFrame();
		}
	}
}
