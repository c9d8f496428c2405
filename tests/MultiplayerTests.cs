/*
 * Plays both ends of a two-device match in one process. GPGMultiplayer.sent logs what this device
 * sends, and room commands given to Do and Run play the other participant joining, inviting,
 * echoing or leaving. Received messages enter through GPGMultiplayerManager.MessageReceived, so
 * bytes recorded from one side can be replayed as if the opponent sent them. StartMultiRace brings
 * the room creator into a running race, and the race tests build on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
	/// <summary>A message this device sends, then the other player's echo of what was sent since the last one.</summary>
	static void Echo(Action send)
	{
		send();
		Run("room echo");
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
		// Zed joining twice still leaves 5000 credit, so a repeated join pays nothing more, and
		// the name is added to the saved friend list.
		Do("room join Zed");
		Do("room join Zed");
		Assert.Equal(5000, GameData.GetCredit());
		Assert.Contains("Zed", PlayerPrefs.GetString("friendNameList"));
		Assert.True(Shows("HOST: Zed"));
		// Cancel leaves the room.
		Click("Cancel");
		Assert.False(GPGMultiplayer.inRoom);

		Click("Race");
		Click("multiPlayerBtn");
		// The inbox opens without a room. Accepting Zed's invitation makes Zed the opponent and
		// host.
		Click("Invitation Inbox");
		Assert.False(GPGMultiplayer.inRoom);
		Assert.True(Shows("Start Quick Match"));
		Do("room invite Zed");
		Assert.Equal("Zed", MultiPlayerHelper.opponentParticipant.displayName);
		Assert.True(Shows("HOST: Zed"));
		Click("Cancel");
		Click("Race");
		Click("multiPlayerBtn");
		Click("Start Quick Match");
		// In a quick match this device creates the room, so it moves on to choosing the location.
		Do("room join Bo");
		Assert.True(MultiPlayerHelper.isRoomCreator);
		Assert.Equal("Bo", MultiPlayerHelper.opponentParticipant.displayName);
		Assert.Equal(GameStates.GAME_STATE_SELECT_PLACE, GameStates.CURRENT_GAME_STATE);
		Assert.Equal(5000, GameData.GetCredit());

		// Car 0 and location index 1 are what the other device must receive below.
		GameData.CURRENT_CAR_INDEX = 0;
		Click("rightArrowBtn");
		Click("place2Btn");
		// The selections go out as the last reliable message, Item3 true, addressed to Bo's
		// participant id p_Bo.
		Tuple<string, byte[], bool> selections = GPGMultiplayer.sent.Last(m => m.Item3);
		Assert.Equal("p_Bo", selections.Item1);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(GameType.MULTI, GameData.CurrentGameType);

		// The other device, still in its garage, receives the creator's choices.
		PlayerLoop.LoadLevelNow("GarageScene");
		// The receiver is reset to a non-creator in car selection, at location 0, in a single
		// game. That way each value asserted afterwards can only come from the message.
		GameStates.CURRENT_GAME_STATE = GameStates.GAME_STATE_SELECTCAR;
		MultiPlayerHelper.isRoomCreator = false;
		GameData.SELECTED_LOCATION = 0;
		GameData.CurrentGameType = GameType.SINGLE;
		Frames(5);
		// Replaying the creator's bytes takes this device to GameScene at location 1 as the
		// police, the opposite of the creator's racer, waiting in READTOPLAY.
		GPGMultiplayerManager.MessageReceived("p_Bo", selections.Item2);
		Frames(5);
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(1, GameData.SELECTED_LOCATION);
		Assert.Equal(PlayerType.POLICE, GameData.CurrentPlayerType);
		Assert.Equal(GameStates.GAME_STATE_READTOPLAY, GameStates.CURRENT_GAME_STATE);
	}

	/// <summary>Into a two-player race as the room creator: clocks synchronised, the other device ready, the countdown run.</summary>
	static void StartMultiRace(PlayerType side)
	{
		Do("room join Bo");
		Assert.True(MultiPlayerHelper.isRoomCreator);
		GameData.CurrentGameType = GameType.MULTI;
		GameData.CurrentPlayerType = side;
		GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
		PlayerPrefs.SetInt("isTipHelpShowed", 1);
		PlayerLoop.LoadLevelNow("GameSceneLoading");
		Frames(4);
		// After the TIME_RESPONSE echo, otherDelay must be positive while this device still waits
		// for the other player.
		Echo(MultiPlayerHelper.sendRealTimeMessageTIME_RESPONSE);
		Frames(60);
		Assert.Equal(GameStates.GAME_STATE_READTOPLAY, GameStates.CURRENT_GAME_STATE);
		Assert.True(MultiPlayerHelper.otherDelay > 0);
		Assert.Equal("Waitting For Other Player", Text("descText"));
		// The other side's state 1 starts the countdown at 3, and 150 frames later the race is in
		// play.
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
		// Of the PlayerCarMpControl objects, only the enabled one drives the opponent car.
		GameObject opponent = UnityEngine.Object.FindObjectsOfType<PlayerCarMpControl>().Single(c => c.enabled).gameObject;
		float startZ = opponent.transform.position.z;
		// A position 60 along z with damage 1 must move the opponent forward and set
		// otherDamageCount to 1.
		Echo(() => MultiPlayerHelper.sendRealTimeMessagePOSITION(new Vector3(2f, 0f, 60f), Quaternion.identity, Vector3.zero, Vector3.zero, 120f, false, true, 1f));
		Frames(10);
		Assert.True(opponent.transform.position.z > startZ);
		Assert.Equal(1f, MultiPlayerHelper.otherDamageCount);
		// After 60 more frames the race clock has dropped one step below MAX_MULTI_TIMECOUNT and
		// shows it.
		Frames(60);
		Assert.Equal(GameData.MAX_MULTI_TIMECOUNT - 1, MultiPlayerHelper.MultiTimeCount);
		Assert.Equal((GameData.MAX_MULTI_TIMECOUNT - 1).ToString(), Text("timeText"));
		// The room creator's pick of the traffic: any of the ten vehicles.
		MultiPlayerHelper.selectedVehicleIndex = 9;
		// Index 9 is the last of the ten vehicles, and spawning with it must not throw
		// IndexOutOfRangeException.
		Assert.True(DriveUntil(FlatRoad.PlayerCar(), 150f, () => GameObject.FindGameObjectsWithTag("vehicle").Length > 0, 1200));
		Assert.DoesNotContain(PlayerLoop.errors, e => e is IndexOutOfRangeException);
		// Two laps of the ten: the first big vehicle of a wave comes as picked in each lap.
		HashSet<GameObject> active = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("vehicle"));
		List<string> spawned = new List<string>();
		Assert.True(DriveUntil(FlatRoad.PlayerCar(), 150f, () =>
		{
			GameObject[] now = GameObject.FindGameObjectsWithTag("vehicle");
			spawned.AddRange(now.Where(v => !active.Contains(v)).Select(v => v.name));
			active.IntersectWith(now);
			active.UnionWith(now);
			return spawned.Count >= 20;
		}, 3000));
		Assert.Equal(2, spawned.Count(n => n.StartsWith("Vehicle0")));

		// With the clock set to 1 it runs out within 70 frames, and the racer wins on time.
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
		// Damage 2 ends the race at once with a police win, before the clock runs out.
		Echo(() => MultiPlayerHelper.sendRealTimeMessagePOSITION(new Vector3(2f, 0f, 20f), Quaternion.identity, Vector3.zero, Vector3.zero, 80f, false, true, 2f));
		Frames(5);
		Assert.Equal(GameStates.GAME_STATE_GAMEOVER, GameStates.CURRENT_GAME_STATE);
		Assert.True(InGameStatics.isYouWinMulti);

		// Losing the room after game over switches to the aborted state, and 200 frames later the
		// garage is back in car selection.
		Run("room lost");
		Frames(5);
		Assert.Equal(GameStates.GAME_STATE_LEFT_MULTIPLAYER, GameStates.CURRENT_GAME_STATE);
		Assert.Equal("MULTIPLAYER MATCH ABORTED", Text("title"));
		Frames(200);
		Assert.Equal("GarageScene", Application.loadedLevelName);
		Assert.Equal(GameStates.GAME_STATE_SELECTCAR, GameStates.CURRENT_GAME_STATE);
	}
}
