using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
	static GameObject Player() { return GameObject.FindGameObjectWithTag("Player"); }

	[Fact]
	public void RaceStartsWithTheChosenCarCameraTrafficPoolAndRoadAhead()
	{
		GameData.CurrentPlayerType = PlayerType.POLICE;
		GameData.CURRENT_CAR_INDEX = 3;
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
		// With the tip help flagged as shown, 20 frames take the loading scene into play state.
		PlayerPrefs.SetInt("isTipHelpShowed", 1);
		PlayerLoop.LoadLevelNow("GameSceneLoading");
		GUIText mission = UnityEngine.Object.FindObjectsOfType<GUIText>().First(t => t.name == "missionText");
		Frames(20);
		Assert.Equal("Eliminate Racers", mission.text);
		Assert.Equal(GameStates.GAME_STATE_PLAY, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(3, Player().GetComponent<PlayerCarControl>().carIndex);
		Transform cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Assert.True(cam.position.z < Player().transform.position.z);
		Assert.Equal(30, ObjectPooling.objList.Count(o => o.tag == "vehicle" && !o.activeSelf));
		float[] roads = ObjectPooling.objList.Where(o => o.tag == "road" && o.activeSelf).Select(o => o.transform.position.z).OrderBy(z => z).ToArray();
		// Road pieces sit 609 apart, at 0, 609 and 1218. Once the player passes the first piece,
		// it is reused at 1218 + 609 = 1827.
		Assert.Equal(new[] { 0f, 609f, 1218f }, roads);

		Assert.True(DriveUntil(Player(), 200f, () => ObjectPooling.objList.Any(o => o.tag == "vehicle" && o.activeSelf), 1200));
		Assert.True(DriveUntil(Player(), 200f, () => !ObjectPooling.objList.Any(o => o.tag == "road" && o.activeSelf && o.transform.position.z == 0f), 1200));
		float[] after = ObjectPooling.objList.Where(o => o.tag == "road" && o.activeSelf).Select(o => o.transform.position.z).OrderBy(z => z).ToArray();
		Assert.Equal(new[] { 609f, 1218f, 1827f }, after);
	}

	[Fact]
	public void HudShowsSpeedDistanceScoreComboAndCyclesTheCamera()
	{
		StartRace(0, PlayerType.RACER);
		FlatRoad.Drive(Player(), 100f, 120);
		Assert.Equal("100 km/h", Text("speedText"));
		Assert.Equal(string.Format("{0:0.00} km", InGameStatics.distance), Text("distanceText"));
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>(), t => t.name.StartsWith("combo"));
		// A tap at (95, 445), near the top left, must not pause the game; the pause button is
		// further left, at (35, 445).
		Do("tap 95 445");
		Assert.Equal(GameStates.GAME_STATE_PLAY, GameStates.CURRENT_GAME_STATE);
		InGameStatics.IncCloseOverTakeCount();
		Frames(2);
		Assert.Equal(InGameStatics.score.ToString(), Text("scoreText"));
		// One close overtake shows combo 1, and after 200 more frames the combo labels are gone.
		Assert.Equal("1", Text("comboText"));
		Assert.Equal("Combo", Text("comboTitleText"));
		Frames(200);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>(), t => t.name.StartsWith("combo"));
		GameData.metricType = 1;
		Frames(2);
		// With metric type 1, 100 km/h shows as 62 mph (100 × 0.621 ≈ 62.1), and the distance is
		// given in miles.
		Assert.Equal("62 mph", Text("speedText"));
		Assert.EndsWith(" mi", Text("distanceText"));

		int cameraType = GameData.CAMERA_TYPE;
		Do("tap 765 445");
		// The tap at (765, 445) steps the camera type through three values, wrapping 2 back to 0.
		Assert.Equal((cameraType + 1) % 3, GameData.CAMERA_TYPE);
		Click("Brake Area");
		Assert.Equal(1, PlayerPrefs.GetInt("isBrakeHelpShowed", 0));
	}

	[Fact]
	public void PauseResumeCountdownSettingsAndMainMenu()
	{
		StartRace(0, PlayerType.RACER);
		Do("tap 35 445");
		Assert.Equal(GameStates.GAME_STATE_PAUSE_MENU, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(0f, Time.timeScale);
		Click("Settings");
		Assert.Equal(GameStates.GAME_STATE_SETTINGS, GameStates.CURRENT_GAME_STATE);
		Click("Finish");
		Assert.Equal(GameStates.GAME_STATE_PAUSE_MENU, GameStates.CURRENT_GAME_STATE);

		// Resume is clicked through the command-line entry point. The countdown then shows 3, 2,
		// 1, 0 at 31-frame steps before play resumes at a time scale of 1.
		Program.Run(new[] { "click", "Resume" });
		Frames(2);
		Assert.Equal("3", Text("countText"));
		Frames(31);
		Assert.Equal("2", Text("countText"));
		Frames(31);
		Assert.Equal("1", Text("countText"));
		Frames(31);
		Assert.Equal("0", Text("countText"));
		Frames(31);
		Assert.Equal(GameStates.GAME_STATE_PLAY, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(1f, Time.timeScale);

		Do("tap 35 445");
		// Main Menu loads GarageScene with car selection as the state, and the time scale is back
		// to 1 even though pause had set it to 0.
		Click("Main Menu");
		Frames(5);
		Assert.Equal("GarageScene", Application.loadedLevelName);
		Assert.Equal(GameStates.GAME_STATE_SELECTCAR, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void KeyboardSteersAcceleratesAndBrakes()
	{
		StartRace(0, PlayerType.RACER);
		PlayerCarControl car = Player().GetComponent<PlayerCarControl>();
		Do("hold K");
		Do("hold A");
		FlatRoad.Drive(Player(), 80f, 10);
		// Holding A steers left (negative angle) and D steers right (positive). W gives motor
		// torque with no brake, while S sets isBreak and applies brake torque only.
		Assert.True(PlayerCarControl.steeringAngle < 0f);
		Do("release A");
		Do("hold D");
		FlatRoad.Drive(Player(), 80f, 30);
		Assert.True(PlayerCarControl.steeringAngle > 0f);
		Do("release D");
		Do("hold W");
		Assert.True(car.rlWheelCollider.motorTorque > 0f);
		Assert.Equal(0f, car.rlWheelCollider.brakeTorque);
		Do("release W");
		Do("hold S");
		Assert.True(PlayerCarControl.isBreak);
		Assert.Equal(0f, car.rlWheelCollider.motorTorque);
		Assert.True(car.rlWheelCollider.brakeTorque > 0f);
	}

	[Theory]
	[InlineData(SteerMode.TOUCH, AcceMode.MANUEL)]
	[InlineData(SteerMode.SWIPE, AcceMode.MANUEL)]
	[InlineData(SteerMode.TILT, AcceMode.AUTO)]
	public void TouchSwipeAndTiltFollowTheSteeringAndAccelerationModes(SteerMode steer, AcceMode acce)
	{
		GameData.CurrentSteerMode = steer;
		GameData.CurrentAcceMode = acce;
		StartRace(0, PlayerType.RACER);
		PlayerCarControl car = Player().GetComponent<PlayerCarControl>();
		if (steer == SteerMode.TILT)
		{
			Do("tilt -0.5");
		}
		else
		{
			// Touch steering drags the finger left from x 200 to 50, swipe steering makes a
			// shorter drag to 100, and tilt uses −0.5. Each must steer left and accelerate.
			Do("touch 200 100");
			Do(steer == SteerMode.SWIPE ? "touch 100 100" : "touch 50 100");
		}
		FlatRoad.Drive(Player(), 80f, 5);
		Assert.True(PlayerCarControl.steeringAngle < 0f);
		Assert.True(car.isVerticalMove);
		Assert.True(car.rlWheelCollider.motorTorque > 0f);
		Do("untouch");
		// A touch at x 600, on the right of the 800-wide screen, brakes and stops vertical
		// movement in every mode.
		Do("touch 600 100");
		FlatRoad.Drive(Player(), 80f, 5);
		Assert.True(PlayerCarControl.isBreak);
		Assert.False(car.isVerticalMove);
		Assert.True(car.rlWheelCollider.brakeTorque > 0f);
	}

	[Fact]
	public void NearMissesAtSpeedScoreCombosAndTimeAddsScore()
	{
		StartRace(0, PlayerType.RACER);
		Assert.True(DriveUntil(Player(), 160f, () => GameObject.FindGameObjectsWithTag("vehicle").Length > 0, 1200));
		int before = InGameStatics.score;
		Run("pass");
		Run("drive 160 20");
		Run("pass");
		Run("drive 160 20");
		Run("pass");
		// Three passes score 100, 200 and 300, so at least 600 in total; the floating +100, +200
		// and +300 texts confirm each step.
		Assert.True(InGameStatics.score >= before + 600);
		Assert.Equal(3, InGameStatics.closeOverTakeComboCount);
		Assert.Equal("3", Text("comboText"));
		foreach (string points in new[] { "+100", "+200", "+300" })
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>(), t => t.Text == points);
		Run("drive 160 200");
		Assert.Equal(0, InGameStatics.closeOverTakeComboCount);
		// 200 frames without a pass reset the combo, and the score has risen by at least a further
		// 3 × 25.
		Assert.True(InGameStatics.score >= before + 600 + 3 * 25);
		Assert.True(InGameStatics.distanceInHighSpeed > 0.1f);

		Run("drive 100 10");
		int passes = InGameStatics.closeOverTakeCount;
		// At 100 the pass no longer counts, so a close overtake needs more speed than that.
		Run("pass");
		Assert.Equal(passes, InGameStatics.closeOverTakeCount);
	}

	[Fact]
	public void PoliceChaseARacerAndADefeatedRivalCountsForACop()
	{
		StartRace(0, PlayerType.RACER);
		// Each half starts at a distance of 0.2. Police must appear for a racer, and rivals for a
		// cop, within 600 frames.
		InGameStatics.distance = 0.2f;
		Assert.True(DriveUntil(Player(), 150f, () => GameObject.FindGameObjectsWithTag("police").Length > 0, 600));
		GameObject police = GameObject.FindGameObjectsWithTag("police").First();
		// A racer standing still for 600 frames leaves the police car alive.
		Run("drive 0 600");
		Assert.False(police.GetComponent<PoliceControl>().isDeath);

		StartRace(0, PlayerType.POLICE);
		InGameStatics.distance = 0.2f;
		Assert.True(DriveUntil(Player(), 150f, () => GameObject.FindGameObjectsWithTag("rival").Length > 0, 600));
		GameObject rival = GameObject.FindGameObjectsWithTag("rival").First();
		Assert.NotNull(rival.GetComponentsInChildren<AvatarInfoControl>().FirstOrDefault());
		// Three hits on the rival defeat it, which counts one defeat and shows Racer Eliminated
		// with +1000.
		for (int i = 0; i < 3; i++) Run("hit rival");
		Frames(2);
		Assert.Equal(1, InGameStatics.defeatedCount);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>(), t => t.Text == "Racer Eliminated");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<EasyFontTextMesh>(), t => t.Text == "+1000");
	}

	[Fact]
	public void ACarRolledOntoItsSideEndsTheRun()
	{
		StartRace(0, PlayerType.RACER);
		// A roll of 200° about z ends the run on the very next frame.
		Player().transform.localEulerAngles = new Vector3(0f, 0f, 200f);
		Frames(1);
		Assert.Equal(GameStates.GAME_STATE_GAMEOVER, GameStates.CURRENT_GAME_STATE);
	}

	[Fact]
	public void CrashSlowMotionAndGameOverPayCreditsOnceAndSaveTheBestScore()
	{
		// Keeping only ADMob in the interstitial list leads the game over to call showAd.
		GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().RemoveAll(a => a.getName() != "ADMob");
		StartRace(0, PlayerType.RACER);
		Assert.True(DriveUntil(Player(), 150f, () => GameObject.FindGameObjectsWithTag("vehicle").Length > 0, 1200));
		// With 3 close overtakes, a score of 2500 and no high-speed distance or defeats, the crash
		// pays 60 credits.
		InGameStatics.closeOverTakeCount = 3;
		InGameStatics.score = 2500;
		InGameStatics.distanceInHighSpeed = InGameStatics.defeatedCount = 0;
		Run("hit vehicle");
		Assert.Equal(GameStates.GAME_STATE_GAMEOVER, GameStates.CURRENT_GAME_STATE);
		Frames(30);
		// The crash runs in slow motion (time scale below 1), and reaching the game-over menu
		// restores the scale to 1.
		Assert.True(Time.timeScale < 1f);
		Frames(400);
		Assert.Equal(GameStates.GAME_STATE_GAMEOVER_MENU, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(60, GameData.EarnedCredit);
		Assert.Equal(2500, GameData.Score1);
		Assert.Equal(2500, PlayerPrefs.GetInt("Score1", 0));
		Assert.Contains("showAd()", AndroidJavaObject.calls);
		Frames(300);
		Assert.Equal("60", Text("totalText"));
		Assert.Equal("2500", Text("scoreText"));
		Assert.True(GUI.Find("tombikAdBtn").HasValue || GUI.Find("flashAdBtn").HasValue);
		Click("Close");
		Assert.True(GUI.Find("vungleBtn").HasValue);
		Click("giftBtn");
		Assert.Contains("best_score", Kiip.moments);
		// The crashed car has stopped, as the physics engine would report, so no timed score follows the restart.
		PlayerCarControl.currentSpeed = 0f;
		// Restarting clears the score but pays no credits again, so EarnedCredit stays at 60.
		Click("Restart");
		Frames(5);
		Assert.Equal(GameStates.GAME_STATE_PLAY, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(60, GameData.EarnedCredit);
		Assert.Equal(0, InGameStatics.score);

		// Multiplayer games have counted past the interstitial slot: the next single game over shows the ad.
		AndroidJavaObject.calls.Clear();
		GameData.PatternCount = 5;
		// Setting the state directly re-enters the game-over menu, and five frames let it show the
		// ad and reset PatternCount to 0.
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_GAMEOVER_MENU;
		Frames(5);
		Assert.Contains("showAd()", AndroidJavaObject.calls);
		Assert.Equal(0, GameData.PatternCount);
	}
}
