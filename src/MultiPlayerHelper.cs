/*
 * Keeps one persistent component that links GPGMultiplayer room events to a two-player match.
 * Static methods start a quick match or the invitation flow, and the room-connected handler picks
 * the opponent, decides which side is room creator and announces the start. Every outgoing message
 * is an int id followed by fields written with sendSh. The receive handler reads that id with sh,
 * reads the same fields in the same order into the static other* and selected* fields, then raises
 * the matching static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerHelper : MonoBehaviour
{
	/// <summary>
	/// Every raise in this class passes string.Empty, so handlers take their data from the static
	/// fields, not from the argument.
	/// </summary>
	public delegate void MultiPlayerAction(string param);

	public const int MP_CONN_STATE_DISCONNECTED = 0;

	public const int MP_CONN_STATE_WAITING = 1;

	public const int MP_CONN_STATE_OK = 2;

	public const int MP_STATE_MENU = 0;

	public const int MP_STATE_RACE = 1;

	public const int MP_STATE_GAMEOVER = 0;

	public const int MP_STATE_LEFT_GAME = 0;

	/// <summary>
	/// Message ids are written as the first int of every real-time message and the receive switch
	/// dispatches on them, so a new id needs both a send method and a case there.
	/// </summary>
	private const int RT_MSG_ID_STATE = 0;

	private const int RT_MSG_ID_SELECTIONS = 1;

	private const int RT_MSG_ID_POSITION = 2;

	private const int RT_MSG_ID_CREATOR = 3;

	private const int RT_MSG_ID_TIME_REQUEST = 4;

	private const int RT_MSG_ID_TIME_RESPONSE = 5;

	/// <summary>
	/// Countdown shared by both players: only the room creator's value travels in position
	/// messages, and the other side overwrites its copy with it.
	/// </summary>
	public static int MultiTimeCount = GameData.MAX_MULTI_TIMECOUNT;

	public static bool isGameInMultiPlayer = false;

	/// <summary>
	/// True on the side whose participant id compares greater than the opponent's, decided when the
	/// room connects in the garage, or set by an incoming creator message.
	/// </summary>
	public static bool isRoomCreator = false;

	public static bool isQuickMatch = false;

	public static int MP_CONN_CURRENT_STATE = 0;

	public static int MP_YOUR_CURRENT_STATE = 0;

	public static int MP_OTHER_CURRENT_STATE = 0;

	public static int selectedArea = 0;

	public static int selectedCar = 0;

	public static int selectedStartLine = 0;

	public static int selectedVehicleIndex = 0;

	public static int selectedPattern = 0;

	public static int selectedMode = 0;

	public static Vector3 otherPosition = Vector3.zero;

	public static Quaternion otherRotation = Quaternion.identity;

	public static Vector3 otherVelocity = Vector3.zero;

	public static Vector3 otherAngularVelocity = Vector3.zero;

	public static int otherSpeed = 0;

	public static bool otherIsBrake = false;

	public static bool otherIsVerticalMove = false;

	public static float otherDamageCount = 0f;

	public static float myDamageCount = 0f;

	public static int otherScore = 0;

	public static double otherTime = 0.0;

	/// <summary>
	/// Network.time taken when the room connects in the garage; every time sent to the opponent is
	/// measured from it.
	/// </summary>
	public static double resetTime = 0.0;

	/// <summary>
	/// Holds the elapsed time the opponent reported in a time response.
	/// </summary>
	public static double requestedTime = 0.0;

	/// <summary>
	/// Stamped when a time request goes out.
	/// </summary>
	public static double recordedTime = 0.0;

	public static double otherDelay = 0.0;

	public static double otherLastStateTime = 0.0;

	public static GPGMultiplayerParticipant opponentParticipant = null;

	public static GPGMultiplayerParticipant currentParticipant = null;

	/// <summary>
	/// Reading and writing use separate buffers because answering a time request from inside the
	/// receive handler clears sendSh, which would otherwise wipe the message still being read.
	/// </summary>
	private static SerializerHelper sh = new SerializerHelper();

	private static SerializerHelper sendSh = new SerializerHelper();

	public static event MultiPlayerAction OnPositionMessageReceived;

	public static event MultiPlayerAction OnStateMessageReceived;

	public static event MultiPlayerAction OnSelectionMessageReceived;

	public static event MultiPlayerAction OnMultiPlayerStarted;

	public static event MultiPlayerAction OnDisconnectedOrLeftRoom;

	public static event MultiPlayerAction OnInvitationInboxCompletedEvent;

	public static event MultiPlayerAction OnInvitationReceived;

	public static event MultiPlayerAction OnTimeRequestReceived;

	private void Awake()
	{
		// Keeps the object alive across scene loads, so the subscriptions made in OnEnable stay
		// attached from the garage through the loading and game scenes.
		DontDestroyOnLoad(transform.gameObject);
	}

	private void OnEnable()
	{
		// Each handler added here is removed in OnDisable; keeping the pairs matched stops a
		// re-enabled object from getting every event twice.
		GPGMultiplayerManager.onRoomConnectedEvent += onRoomConnectedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onDisconnectedFromRoomEvent += onDisconnectedOrLeftRoom;
		GPGMultiplayerManager.onLeftRoomEvent += onDisconnectedOrLeftRoom;
		GPGMultiplayerManager.onInvitationReceivedEvent += onInvitationReceived;
		GPGMultiplayerManager.onInvitePlayersCompletedEvent += onInvitePlayersCompletedEvent;
		GPGMultiplayerManager.onInvitationInboxCompletedEvent += onInvitationInboxCompletedEvent;
		GPGMultiplayerManager.onRoomCreatedEvent += onRoomCreatedEvent;
	}

	private void OnDisable()
	{
		GPGMultiplayerManager.onRoomConnectedEvent -= onRoomConnectedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onDisconnectedFromRoomEvent -= onDisconnectedOrLeftRoom;
		GPGMultiplayerManager.onLeftRoomEvent -= onDisconnectedOrLeftRoom;
		GPGMultiplayerManager.onInvitationReceivedEvent -= onInvitationReceived;
		GPGMultiplayerManager.onInvitePlayersCompletedEvent -= onInvitePlayersCompletedEvent;
		GPGMultiplayerManager.onInvitationInboxCompletedEvent -= onInvitationInboxCompletedEvent;
		GPGMultiplayerManager.onRoomCreatedEvent -= onRoomCreatedEvent;
	}

	public static void showPlayerSelector()
	{
		isQuickMatch = false;
		// Asks for exactly one opponent, which onRoomConnectedEvent relies on when it reads
		// participants 0 and 1.
		GPGMultiplayer.showPlayerSelector(1, 1);
		MP_OTHER_CURRENT_STATE = MP_STATE_MENU;
	}

	public static void startQuickMatch()
	{
		isQuickMatch = true;
		GPGMultiplayer.createRoomProgrammatically(1, 1, 0L);
		// Stays waiting until onRoomConnectedEvent reports success.
		MP_CONN_CURRENT_STATE = MP_CONN_STATE_WAITING;
		MP_OTHER_CURRENT_STATE = MP_STATE_MENU;
	}

	public static void showInvitationInbox()
	{
		GPGMultiplayer.showInvitationInbox();
	}

	private void onInvitationInboxCompletedEvent(bool success)
	{
		// Only a successful inbox choice moves to waiting and notifies listeners; a cancelled one
		// changes nothing.
		if (success)
		{
			MP_CONN_CURRENT_STATE = MP_CONN_STATE_WAITING;
			MP_OTHER_CURRENT_STATE = MP_STATE_MENU;
			if (OnInvitationInboxCompletedEvent != null)
			{
				OnInvitationInboxCompletedEvent(string.Empty);
			}
		}
	}

	private void onInvitePlayersCompletedEvent(bool success)
	{
		if (success)
		{
			MP_CONN_CURRENT_STATE = MP_CONN_STATE_WAITING;
			MP_OTHER_CURRENT_STATE = MP_STATE_MENU;
		}
	}

	/// <summary>
	/// Room creation does nothing here; all setup waits for the connected event.
	/// </summary>
	private void onRoomCreatedEvent(GPGRoom room, GPGRoomUpdateStatus status)
	{
	}

	private void onRoomConnectedEvent(GPGRoom room, GPGRoomUpdateStatus status)
	{
		// Any status other than Success leaves all state untouched.
		if (status == GPGRoomUpdateStatus.Success)
		{
			isGameInMultiPlayer = true;
			MP_CONN_CURRENT_STATE = MP_CONN_STATE_OK;
			isRoomCreator = false;
			// Per-match values are reset so a new match does not inherit the last one's delay or
			// countdown.
			otherDelay = 0.0;
			MultiTimeCount = GameData.MAX_MULTI_TIMECOUNT;
			// Outside GarageScene only the connection flags change; opponent lookup, creator
			// choice, the friend reward and the start event happen only when connecting from the
			// garage.
			if (Application.loadedLevelName.Equals("GarageScene"))
			{
				resetTime = Network.time;
				MP_YOUR_CURRENT_STATE = MP_STATE_MENU;
				List<GPGMultiplayerParticipant> participants = GPGMultiplayer.getParticipants();
				// Both sides run the same comparison on the same two ids, so the side holding the
				// greater id becomes creator: with "b" locally and "a" for the opponent,
				// "b".CompareTo("a") is positive and this side is creator, while the other side
				// gets a negative result.
				int firstToSecond = participants[0].participantId.CompareTo(participants[1].participantId);
				int secondToFirst = participants[1].participantId.CompareTo(participants[0].participantId);
				if (participants[0].participantId.Equals(GPGMultiplayer.getCurrentPlayerParticipantId()))
				{
					opponentParticipant = participants[1];
					currentParticipant = participants[0];
					if (firstToSecond > 0)
					{
						isRoomCreator = true;
					}
				}
				else
				{
					opponentParticipant = participants[0];
					currentParticipant = participants[1];
					if (secondToFirst > 0)
					{
						isRoomCreator = true;
					}
				}
				if (!isQuickMatch)
				{
					// The saved list makes the 5000 credit a one-time reward per opponent name in
					// invited matches; quick matches never touch it.
					string friendNameList = PlayerPrefs.GetString("friendNameList", string.Empty);
					// Names are stored each followed by a comma.
					if (Array.IndexOf(friendNameList.Split(','), opponentParticipant.displayName) < 0)
					{
						friendNameList += opponentParticipant.displayName + ",";
						PlayerPrefs.SetString("friendNameList", friendNameList);
						GameData.EarnedCredit += 5000;
						GameData.SaveGameData();
						SelectCar.showTempDialog("Congratulations! You Earned 5000 Credit");
					}
				}
				Debug.Log("HW_MP: onRoomConnectedEvent = isRoomCreator:" + isRoomCreator);
				if (OnMultiPlayerStarted != null)
				{
					OnMultiPlayerStarted(string.Empty);
				}
			}
		}
	}

	private void onDisconnectedOrLeftRoom()
	{
		// Serves both the disconnected and the left-room events, calling leaveRoom either way
		// before telling listeners.
		isGameInMultiPlayer = false;
		MP_CONN_CURRENT_STATE = MP_CONN_STATE_DISCONNECTED;
		GPGMultiplayer.leaveRoom();
		if (OnDisconnectedOrLeftRoom != null)
		{
			OnDisconnectedOrLeftRoom(string.Empty);
		}
	}

	private void onInvitationReceived(string participantId)
	{
		if (OnInvitationReceived != null)
		{
			OnInvitationReceived(string.Empty);
		}
		// The inviter's id is only logged; listeners get no id.
		Debug.Log("HW_MP: onInvitationReceived = participantId:" + participantId);
	}

	public static void sendRealTimeMessageSTATE(int state)
	{
		sendSh.clear();
		sendSh.Serialize(RT_MSG_ID_STATE);
		sendSh.Serialize(state);
		// Sent unreliably, so a lost state message is not resent.
		GPGMultiplayer.sendUnreliableRealtimeMessage(opponentParticipant.participantId, sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageSTATE = state:" + state);
	}

	/// <summary>
	/// The parameters hide the static selectedCar and selectedArea, so the caller's values go out
	/// while start line, vehicle index and pattern come from the statics.
	/// </summary>
	public static void sendRealTimeMessageSELECTIONS(int selectedCar, int selectedArea)
	{
		sendSh.clear();
		sendSh.Serialize(RT_MSG_ID_SELECTIONS);
		sendSh.Serialize(selectedCar);
		sendSh.Serialize(selectedArea);
		sendSh.Serialize(selectedStartLine);
		sendSh.Serialize(selectedVehicleIndex);
		sendSh.Serialize(selectedPattern);
		// Encodes the sender's role as RACER 1 and POLICE 0, while the receiver maps 0 to RACER
		// and 1 to POLICE, so a racer sender makes the receiver police and the reverse. Any other
		// player type writes no role int.
		switch (GameData.CurrentPlayerType)
		{
		case PlayerType.RACER:
			sendSh.Serialize(1);
			break;
		case PlayerType.POLICE:
			sendSh.Serialize(0);
			break;
		}
		// Sent reliably, since the receiver may load the game scene from this message.
		GPGMultiplayer.sendReliableRealtimeMessage(opponentParticipant.participantId, sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageSELECTIONS = selectedCar:" + selectedCar);
	}

	public static void sendRealTimeMessagePOSITION(Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity, float speed, bool isBrake, bool isVerticalMove, float damageCount)
	{
		sendSh.clear();
		sendSh.Serialize(RT_MSG_ID_POSITION);
		sendSh.Serialize(position);
		sendSh.Serialize(rotation);
		sendSh.Serialize(velocity);
		sendSh.Serialize(angularVelocity);
		// Speed travels as an int, so 87.9 arrives as 87.
		sendSh.Serialize((int)speed);
		sendSh.Serialize(isBrake);
		sendSh.Serialize(InGameStatics.score);
		sendSh.Serialize(isVerticalMove);
		sendSh.Serialize(damageCount);
		// Only the creator sends its countdown; the other side writes -1, which the receiver
		// skips, so the creator's timer drives both players.
		if (isRoomCreator)
		{
			sendSh.Serialize(MultiTimeCount);
		}
		else
		{
			sendSh.Serialize(-1);
		}
		// Elapsed time since resetTime: Network.time 130.5 with resetTime 100.0 sends 30.5.
		sendSh.Serialize(Network.time - resetTime);
		GPGMultiplayer.sendUnreliableRealtimeMessage(opponentParticipant.participantId, sendSh.ByteArray);
	}

	private void sendRealTimeMessageCREATOR()
	{
		sendSh.clear();
		sendSh.Serialize(RT_MSG_ID_CREATOR);
		// Carries only the id; on arrival the receiver sets isRoomCreator to true.
		GPGMultiplayer.sendReliableRealtimeMessage(opponentParticipant.participantId, sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageCREATOR = true");
	}

	public static void sendRealTimeMessageTIME_REQUEST()
	{
		sendSh.clear();
		sendSh.Serialize(RT_MSG_ID_TIME_REQUEST);
		// Stamped before sending; the reply's value lands in requestedTime and
		// OnTimeRequestReceived fires, leaving any use of the two times to listeners.
		recordedTime = Network.time;
		GPGMultiplayer.sendUnreliableRealtimeMessage(opponentParticipant.participantId, sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageTIME");
	}

	public static void sendRealTimeMessageTIME_RESPONSE()
	{
		sendSh.clear();
		sendSh.Serialize(RT_MSG_ID_TIME_RESPONSE);
		// Replies with this side's elapsed time since its own resetTime.
		sendSh.Serialize(Network.time - resetTime);
		GPGMultiplayer.sendUnreliableRealtimeMessage(opponentParticipant.participantId, sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageTIME");
	}

	private void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] message)
	{
		// sh is pointed at the incoming bytes; each case must read fields in exactly the order the
		// matching send method wrote them, or every later value comes out shifted.
		sh.setByteArray(message);
		int messageId = sh.DeserializeInt();
		switch (messageId)
		{
		case RT_MSG_ID_STATE:
			isGameInMultiPlayer = true;
			MP_OTHER_CURRENT_STATE = sh.DeserializeInt();
			// The arrival time of the latest state is kept alongside the opponent's state.
			otherLastStateTime = Network.time;
			if (OnStateMessageReceived != null)
			{
				OnStateMessageReceived(string.Empty);
			}
			Debug.Log("HW_MP: onRealTimeMessageReceivedEvent = RT_MSG_ID_STATE:" + MP_OTHER_CURRENT_STATE);
			break;
		case RT_MSG_ID_SELECTIONS:
		{
			isGameInMultiPlayer = true;
			selectedCar = sh.DeserializeInt();
			selectedArea = sh.DeserializeInt();
			selectedStartLine = sh.DeserializeInt();
			selectedVehicleIndex = sh.DeserializeInt();
			selectedPattern = sh.DeserializeInt();
			int playerType = sh.DeserializeInt();
			switch (playerType)
			{
			case 0:
				GameData.CurrentPlayerType = PlayerType.RACER;
				break;
			case 1:
				GameData.CurrentPlayerType = PlayerType.POLICE;
				break;
			}
			if (OnSelectionMessageReceived != null)
			{
				OnSelectionMessageReceived(string.Empty);
			}
			Debug.Log("HW_MP: OnSelectionMessageReceived = selectedCar:" + selectedCar + " Selected Area:" + selectedArea);
			// In the garage this message starts the match: the received area and car become the
			// game's location and car, the target state becomes ready-to-play, and
			// GameSceneLoading is loaded.
			if (isGameInMultiPlayer && Application.loadedLevelName.Equals("GarageScene"))
			{
				GameData.SELECTED_LOCATION = selectedArea;
				GameData.CURRENT_CAR_INDEX = selectedCar;
				GameData.TARGET_GAMESTATE = GameStates.GAME_STATE_READTOPLAY;
				GameData.CurrentGameType = GameType.MULTI;
				Application.LoadLevel("GameSceneLoading");
			}
			break;
		}
		case RT_MSG_ID_POSITION:
			otherPosition = sh.DeserializeVector3();
			otherRotation = sh.DeserializeQuaternion();
			otherVelocity = sh.DeserializeVector3();
			otherAngularVelocity = sh.DeserializeVector3();
			otherSpeed = sh.DeserializeInt();
			otherIsBrake = sh.DeserializeBool();
			otherScore = sh.DeserializeInt();
			otherIsVerticalMove = sh.DeserializeBool();
			otherDamageCount = sh.DeserializeFloat();
			int timeCount = sh.DeserializeInt();
			// A negative count marks a sender that is not creator, so the local countdown is kept.
			if (timeCount >= 0)
			{
				MultiTimeCount = timeCount;
			}
			otherTime = sh.DeserializeDouble();
			if (OnPositionMessageReceived != null)
			{
				OnPositionMessageReceived(string.Empty);
			}
			break;
		case RT_MSG_ID_CREATOR:
			isRoomCreator = true;
			break;
		case RT_MSG_ID_TIME_REQUEST:
			// Answered at once; the request carries nothing more to read.
			sendRealTimeMessageTIME_RESPONSE();
			break;
		case RT_MSG_ID_TIME_RESPONSE:
			requestedTime = sh.DeserializeDouble();
			if (OnTimeRequestReceived != null)
			{
				OnTimeRequestReceived(string.Empty);
			}
			break;
		}
	}

	/// <summary>
	/// Clears the same flags as a disconnect but raises no OnDisconnectedOrLeftRoom event itself.
	/// </summary>
	public static void cancelMultiplayer()
	{
		isGameInMultiPlayer = false;
		MP_CONN_CURRENT_STATE = MP_CONN_STATE_DISCONNECTED;
		GPGMultiplayer.leaveRoom();
	}
}
