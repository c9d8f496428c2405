using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
	static GPGMultiplayerParticipant Player(string id, string name)
	{
		return new GPGMultiplayerParticipant { participantId = id, displayName = name, iconImageUrl = "file:///" + id + ".png" };
	}

	/// <summary>The room reports both players; this device is "p_b", so it creates the room when the other is "p_a".</summary>
	static void Connect(string otherId)
	{
		GPGMultiplayer.currentPlayerParticipantId = "p_b";
		GPGMultiplayer.participants.Clear();
		GPGMultiplayer.participants.AddRange(new[] { Player(otherId, "Bo"), Player("p_b", "Me") });
		GPGMultiplayerManager.RoomConnected(GPGRoomUpdateStatus.Success);
		Frames(40);
	}

	/// <summary>What this device sent last, handed to the receive handler as if the other device sent it.</summary>
	static void Echo(Action send)
	{
		send();
		GPGMultiplayerManager.MessageReceived("p_a", GPGMultiplayer.sent.Last().Item2);
	}

	[Fact]
	public void QuickMatchInviteAndInboxConnectAndTheSelectionsLoadBothGames()
	{
		GameData.isSocialEnabled = true;
		Click("racerBtn");
		Click("Race");
		Click("multiPlayerBtn");
		Click("Continue");
		Click("Invite Your Friends");
		Assert.True(Shows("Waitting For Other Player..."));
		Connect("p_c");
		Connect("p_c");
		Assert.Equal(5000, GameData.GetCredit());
		Assert.Contains("Bo", PlayerPrefs.GetString("friendNameList"));
		Assert.True(Shows("HOST: Bo"));
		Click("Cancel");
		Assert.False(GPGMultiplayer.inRoom);

		Click("Race");
		Click("multiPlayerBtn");
		Click("Invitation Inbox");
		Assert.True(Shows("Waitting For Other Player..."));
		Click("Cancel");
		Click("Race");
		Click("multiPlayerBtn");
		Click("Start Quick Match");
		Connect("p_a");
		Assert.True(MultiPlayerHelper.isRoomCreator);
		Assert.Equal("Bo", MultiPlayerHelper.opponentParticipant.displayName);
		Assert.Equal(GameStates.GAME_STATE_SELECT_PLACE, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(5000, GameData.GetCredit());

		GameData.CURRENT_CAR_INDEX = 0;
		Click("rightArrowBtn");
		Click("place2Btn");
		Tuple<string, byte[], bool> selections = GPGMultiplayer.sent.Last(m => m.Item3);
		Assert.Equal("p_a", selections.Item1);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(GameType.MULTI, GameData.CurrentGameType);

		// The other device, still in its garage, receives the creator's choices.
		PlayerLoop.LoadLevelNow("GarageScene");
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		MultiPlayerHelper.isRoomCreator = false;
		GameData.SELECTED_LOCATION = 0;
		GameData.CurrentGameType = GameType.SINGLE;
		Frames(5);
		GPGMultiplayerManager.MessageReceived("p_b", selections.Item2);
		Frames(5);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(1, GameData.SELECTED_LOCATION);
		Assert.Equal(PlayerType.POLICE, GameData.CurrentPlayerType);
		Assert.Equal(GameStates.GAME_STATE_READTOPLAY, GameStates.CURRENT_GAME_STATE);
	}

	/// <summary>Into a two-player race as the room creator: clocks synchronised, the other device ready, the countdown run.</summary>
	static void StartMultiRace(PlayerType side)
	{
		MultiPlayerHelper.isGameInMultiPlayer = true;
		MultiPlayerHelper.isRoomCreator = true;
		MultiPlayerHelper.MP_OTHER_CURRENT_STATE = 0;
		MultiPlayerHelper.otherDelay = 0;
		MultiPlayerHelper.opponentParticipant = Player("p_a", "Bo");
		MultiPlayerHelper.currentParticipant = Player("p_b", "Me");
		GameData.CurrentGameType = GameType.MULTI;
		GameData.CurrentPlayerType = side;
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
		PlayerPrefs.SetInt("isTipHelpShowed", 1);
		PlayerLoop.LoadLevelNow("GameSceneLoading");
		Frames(4);
		Echo(MultiPlayerHelper.sendRealTimeMessageTIME_RESPONSE);
		Frames(60);
		Assert.Equal(GameStates.GAME_STATE_READTOPLAY, GameStates.CURRENT_GAME_STATE);
		Assert.True(MultiPlayerHelper.otherDelay > 0);
		Assert.Equal("Waitting For Other Player", Text("descText"));
		Echo(() => MultiPlayerHelper.sendRealTimeMessageSTATE(1));
		Frames(2);
		Assert.Equal("3", Text("descText"));
		Frames(150);
		Assert.Equal(GameStates.GAME_STATE_PLAY, GameStates.CURRENT_GAME_STATE);
	}

	[Fact]
	public void RaceCountsDownMovesTheOpponentRunsTheTimerAndTheRacerWinsWhenTimeRunsOut()
	{
		StartMultiRace(PlayerType.RACER);
		GameObject opponent = UnityEngine.Object.FindObjectsOfType<PlayerCarMpControl>().Single(c => c.enabled).gameObject;
		float startZ = opponent.transform.position.z;
		Echo(() => MultiPlayerHelper.sendRealTimeMessagePOSITION(new Vector3(2f, 0f, 60f), Quaternion.identity, Vector3.zero, Vector3.zero, 120f, false, true, 1f));
		Frames(10);
		Assert.True(opponent.transform.position.z > startZ);
		Assert.Equal(1f, MultiPlayerHelper.otherDamageCount);
		Frames(60);
		Assert.Equal(GameData.MAX_MULTI_TIMECOUNT - 1, MultiPlayerHelper.MultiTimeCount);
		Assert.Equal((GameData.MAX_MULTI_TIMECOUNT - 1).ToString(), Text("timeText"));

		MultiPlayerHelper.MultiTimeCount = 1;
		Frames(70);
		Assert.Equal(GameStates.GAME_STATE_GAMEOVER, GameStates.CURRENT_GAME_STATE);
		Assert.True(InGameStatics.isYouWinMulti);
		Assert.Equal("YOU WIN", Text("title"));
		Assert.Equal("(RACER)", Text("currentScore"));
	}

	[Fact]
	public void PoliceWinByDamageWhileTimeRemainsAndALostRoomReturnsToTheGarage()
	{
		StartMultiRace(PlayerType.POLICE);
		Echo(() => MultiPlayerHelper.sendRealTimeMessagePOSITION(new Vector3(2f, 0f, 20f), Quaternion.identity, Vector3.zero, Vector3.zero, 80f, false, true, 2f));
		Frames(5);
		Assert.Equal(GameStates.GAME_STATE_GAMEOVER, GameStates.CURRENT_GAME_STATE);
		Assert.True(InGameStatics.isYouWinMulti);

		GPGMultiplayerManager.Disconnected();
		Frames(5);
		Assert.Equal(GameStates.GAME_STATE_LEFT_MULTIPLAYER, GameStates.CURRENT_GAME_STATE);
		Assert.Equal("MULTIPLAYER MATCH ABORTED", Text("title"));
		Frames(200);
		Assert.Equal("GarageScene", Application.loadedLevelName);
		Assert.Equal(GameStates.GAME_STATE_SELECTCAR, GameStates.CURRENT_GAME_STATE);
	}
}
