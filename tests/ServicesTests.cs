/*
 * Tests the game-wide services without a scene. These are GameData saving and loading settings,
 * scores and credit, and the callbacks the activity makes into GameData and ADListener. They also
 * cover the lifecycle BaseMenuControl gives its menus and the byte messages MultiPlayerHelper
 * sends and reads. Native calls are checked through AndroidJavaObject.calls, and multiplayer
 * messages through GPGMultiplayer.sent.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests : EngineTest
{
	[Fact]
	public void SettingsAndScoresSurviveSaveAndLoad()
	{
		GameData.CurrentSteerMode = SteerMode.TOUCH;
		GameData.CurrentAcceMode = AcceMode.AUTO;
		GameData.MusicLevel = 0.25f;
		GameData.Score2 = 1234;
		GameData.meName = "Ann";
		GameData.isSocialEnabled = true;
		// Every value is changed after saving, so each assert passes only if LoadGameData reads
		// the saved value back.
		GameData.SaveGameData();
		GameData.CurrentSteerMode = SteerMode.TILT;
		GameData.CurrentAcceMode = AcceMode.MANUEL;
		GameData.MusicLevel = 1f;
		GameData.Score2 = 0;
		GameData.meName = string.Empty;
		GameData.isSocialEnabled = false;
		GameData.LoadGameData();
		Assert.Equal(SteerMode.TOUCH, GameData.CurrentSteerMode);
		Assert.Equal(AcceMode.AUTO, GameData.CurrentAcceMode);
		Assert.Equal(0.25f, GameData.MusicLevel);
		Assert.Equal(1234, GameData.Score2);
		Assert.Equal("Ann", GameData.meName);
		Assert.True(GameData.isSocialEnabled);
	}

	[Fact]
	public void CreditNeverGoesBelowZeroOrPastTheIntRange()
	{
		// Credit is earned plus bought minus used, clamped to the int range. 100 + 0 − 300 gives
		// 0, not −200, and two int.MaxValue amounts give int.MaxValue instead of wrapping.
		GameData.EarnedCredit = 100;
		GameData.BuyedCredit = 0;
		GameData.UsedCredit = 300;
		Assert.Equal(0, GameData.GetCredit());
		GameData.EarnedCredit = int.MaxValue;
		GameData.BuyedCredit = int.MaxValue;
		GameData.UsedCredit = 0;
		Assert.Equal(int.MaxValue, GameData.GetCredit());
	}

	[Fact]
	public void NativeCallbacksPayForVideosAndPurchasesOnlyWhenCalled()
	{
		GameData data = new GameObject("GameData").AddComponent<GameData>();
		// A watched flag of 0 pays nothing but still marks the video ended, while 1 pays 1000 and
		// saves EarnedCredit at once.
		data.isVungleVideoWatched("0");
		Assert.Equal(0, GameData.EarnedCredit);
		Assert.True(GameData.IsVungleVideoEnded);
		data.isVungleVideoWatched("1");
		Assert.Equal(1000, GameData.EarnedCredit);
		Assert.Equal(1000, PlayerPrefs.GetInt("EarnedCredit", 0));
		// hwracer_credit_003 adds 100000 bought credit, and an unknown id adds nothing.
		data.setBuyedCredit("hwracer_credit_003");
		data.setBuyedCredit("unknown");
		Assert.Equal(100000, GameData.BuyedCredit);
	}

	[Fact]
	public void AndroidActivityCallsAreLoggedAndAnswerTheDefault()
	{
		// Each call is logged as name(args). The int call answers 0 and the string call nothing,
		// and trackEvent joins its four values with >.
		Assert.Equal(0, GameData.CallAndroidMethodCurrentActivity("showAd", string.Empty));
		Assert.Equal(string.Empty, GameData.CallAndroidMethodCurrentActivityStr("sendServer", "x") ?? string.Empty);
		GameData.trackEvent("car", "buy", "1", 1);
		Assert.Equal(new[] { "showAd()", "sendServer(x)", "trackEvent(car>buy>1>1)" }, AndroidJavaObject.calls);
	}
}

public class AdListenerTests : EngineTest
{
	const string Config = "{\"adverts\":[{\"advertise_type\":\"Banner\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"display_percentage\":100,\"display_status\":false}]},{\"advertise_type\":\"Interstail\",\"display_status\":true,\"advertisers\":[{\"name\":\"ADMob\",\"display_percentage\":60,\"display_status\":true},{\"name\":\"AppLovin\",\"display_percentage\":40,\"display_status\":false}]}]}";

	/// <summary>
	/// Wraps data in a successful ServerResponse serialised with Newtonsoft.Json, the form
	/// updateCurrentAdConfig reads.
	/// </summary>
	static string Reply(string data)
	{
		ServerResponse response = new ServerResponse(true, data);
		return Newtonsoft.Json.JsonConvert.SerializeObject(response);
	}

	[Fact]
	public void ServerConfigIsSavedMadeCurrentAndTellsTheActivity()
	{
		ADListener listener = new GameObject("ADListener").AddComponent<ADListener>();
		// The raw config is saved and becomes both server and current config. Only advertisers
		// with display_status true are kept, so Interstail lists ADMob and drops the one marked
		// false.
		listener.updateCurrentAdConfig(Reply(Config));
		Assert.Equal(Config, PlayerPrefs.GetString("ad_config"));
		Assert.Same(GameData.serverAdConfig, GameData.currentAdConfig);
		Assert.Equal(new[] { "ADMob" }, GameData.currentAdConfig.getAdvertiseItemByType("Interstail").getAdvertiserItems().Select(a => a.getName()));
		// The activity learns in this order that ADMob interstitials stay on and the ADMob banner
		// is off, since that banner advertiser is marked false.
		Assert.Equal(new[] { "setADMobInterstailDisable(false)", "setADMobBannerDisable(true)" }, AndroidJavaObject.calls);
	}

	[Fact]
	public void AnEmptyMessageChangesNothing()
	{
		AdvertiseConfig before = GameData.currentAdConfig;
		ADListener listener = new GameObject("ADListener").AddComponent<ADListener>();
		// Empty and null messages are both ignored: nothing is saved, the current config object is
		// kept and the activity is not called.
		listener.updateCurrentAdConfig(string.Empty);
		listener.updateCurrentAdConfig(null);
		Assert.Same(before, GameData.currentAdConfig);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("ad_config"));
		Assert.Empty(AndroidJavaObject.calls);
	}
}

public class MenuBaseTests : EngineTest
{
	/// <summary>
	/// Counts each lifecycle callback and exposes the protected animYOffset and menuDeltaTime to
	/// the asserts.
	/// </summary>
	class CountingMenu : BaseMenuControl
	{
		public int started, enabledCount, disabledCount, updates, guis;
		public override void StartMenu() { started++; }
		public override void EnableMenu() { enabledCount++; }
		public override void DisableMenu() { disabledCount++; }
		public override void UpdateMenu() { updates++; }
		public override void GuiMenu() { guis++; }
		public float Offset { get { return animYOffset; } }
		public float Delta { get { return menuDeltaTime; } }
	}

	[Fact]
	public void MenuStartsOnceAndSwitchesItselfOffWhenTheStateMovesOn()
	{
		GameObject go = new GameObject("menu");
		// The object is inactive while the component is added, so the menu starts only on
		// activation in the pause-menu state.
		go.SetActive(false);
		CountingMenu menu = go.AddComponent<CountingMenu>();
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_PAUSE_MENU;
		go.SetActive(true);
		// With time stopped, menuDeltaTime must still advance and the animation offset must reach
		// 0 within 60 frames, so menus animate while the game is paused.
		Time.timeScale = 0f;
		PlayerLoop.RunFrames(60);
		Assert.Equal(1, menu.started);
		Assert.Equal(60, menu.updates);
		Assert.True(menu.Delta > 0f);
		Assert.Equal(0f, menu.Offset);
		// Once the state leaves the pause menu, the menu deactivates its own object and calls
		// DisableMenu once. Reactivating calls EnableMenu again but not StartMenu.
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_RESUME;
		PlayerLoop.RunFrame();
		Assert.False(go.activeSelf);
		Assert.Equal(1, menu.disabledCount);
		go.SetActive(true);
		Assert.Equal(1, menu.started);
		Assert.Equal(2, menu.enabledCount);
	}
}

public class MultiplayerMessageTests : EngineTest
{
	[Fact]
	public void StateSelectionsAndPositionReadBackFieldForField()
	{
		new GameObject("MultiPlayerHelper").AddComponent<MultiPlayerHelper>();
		MultiPlayerHelper.opponentParticipant = new GPGMultiplayerParticipant { participantId = "p2", displayName = "Bo" };
		// Takes the bytes of the latest outgoing message so each can be fed back as if the
		// opponent sent it.
		Func<byte[]> last = () => GPGMultiplayer.sent.Last().Item2;

		MultiPlayerHelper.sendRealTimeMessageSTATE(1);
		GPGMultiplayerManager.MessageReceived("p2", last());
		Assert.Equal(1, MultiPlayerHelper.MP_OTHER_CURRENT_STATE);

		MultiPlayerHelper.selectedStartLine = 2;
		MultiPlayerHelper.selectedVehicleIndex = 7;
		MultiPlayerHelper.selectedPattern = 4;
		// Selections are sent reliably. The three extra fields are cleared before receiving, so 2,
		// 7 and 4 must come from the bytes, and the receiver ends up as POLICE.
		MultiPlayerHelper.sendRealTimeMessageSELECTIONS(5, 1);
		Assert.True(GPGMultiplayer.sent.Last().Item3);
		MultiPlayerHelper.selectedStartLine = MultiPlayerHelper.selectedVehicleIndex = MultiPlayerHelper.selectedPattern = 0;
		GPGMultiplayerManager.MessageReceived("p2", last());
		Assert.Equal(new[] { 5, 1, 2, 7, 4 }, new[] { MultiPlayerHelper.selectedCar, MultiPlayerHelper.selectedArea, MultiPlayerHelper.selectedStartLine, MultiPlayerHelper.selectedVehicleIndex, MultiPlayerHelper.selectedPattern });
		Assert.Equal(PlayerType.POLICE, GameData.CurrentPlayerType);

		InGameStatics.score = 4200;
		MultiPlayerHelper.isRoomCreator = true;
		MultiPlayerHelper.MultiTimeCount = 77;
		// MultiTimeCount travels because this side is room creator, and it is cleared before
		// receiving so 77 must come back. Speed 123.6 comes back as 123.
		MultiPlayerHelper.sendRealTimeMessagePOSITION(new Vector3(1, 2, 3), Quaternion.Euler(0, 90, 0), new Vector3(0, 0, 30), Vector3.up, 123.6f, true, false, 1.5f);
		MultiPlayerHelper.MultiTimeCount = 0;
		GPGMultiplayerManager.MessageReceived("p2", last());
		Assert.Equal(new Vector3(1, 2, 3), MultiPlayerHelper.otherPosition);
		Assert.Equal(90f, MultiPlayerHelper.otherRotation.eulerAngles.y, 3);
		Assert.Equal(new Vector3(0, 0, 30), MultiPlayerHelper.otherVelocity);
		Assert.Equal(123, MultiPlayerHelper.otherSpeed);
		Assert.True(MultiPlayerHelper.otherIsBrake);
		Assert.False(MultiPlayerHelper.otherIsVerticalMove);
		Assert.Equal(4200, MultiPlayerHelper.otherScore);
		Assert.Equal(1.5f, MultiPlayerHelper.otherDamageCount);
		Assert.Equal(77, MultiPlayerHelper.MultiTimeCount);
	}
}
