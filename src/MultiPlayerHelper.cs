using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerHelper : MonoBehaviour
{
	public delegate void MultiPlayerAction(string param);

	public const int MP_CONN_STATE_DISCONNECTED = 0;

	public const int MP_CONN_STATE_WAITING = 1;

	public const int MP_CONN_STATE_OK = 2;

	public const int MP_STATE_MENU = 0;

	public const int MP_STATE_RACE = 1;

	public const int MP_STATE_GAMEOVER = 0;

	public const int MP_STATE_LEFT_GAME = 0;

	private const int RT_MSG_ID_STATE = 0;

	private const int RT_MSG_ID_SELECTIONS = 1;

	private const int RT_MSG_ID_POSITION = 2;

	private const int RT_MSG_ID_CREATOR = 3;

	private const int RT_MSG_ID_TIME_REQUEST = 4;

	private const int RT_MSG_ID_TIME_RESPONSE = 5;

	public static int MultiTimeCount = GameData.MAX_MULTI_TIMECOUNT;

	public static bool isGameInMultiPlayer = false;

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

	public static double resetTime = 0.0;

	public static double requestedTime = 0.0;

	public static double recordedTime = 0.0;

	public static double otherDelay = 0.0;

	public static double otherLastStateTime = 0.0;

	public static GPGMultiplayerParticipant opponentParticipant = null;

	public static GPGMultiplayerParticipant currentParticipant = null;

	private static SerializerHelper sh = new SerializerHelper();

	private static SerializerHelper sendSh = new SerializerHelper();

	public static event MultiPlayerHelper.MultiPlayerAction OnPositionMessageReceived;

	public static event MultiPlayerHelper.MultiPlayerAction OnStateMessageReceived;

	public static event MultiPlayerHelper.MultiPlayerAction OnSelectionMessageReceived;

	public static event MultiPlayerHelper.MultiPlayerAction OnMultiPlayerStarted;

	public static event MultiPlayerHelper.MultiPlayerAction OnDisconnectedOrLeftRoom;

	public static event MultiPlayerHelper.MultiPlayerAction OnInvitationInboxCompletedEvent;

	public static event MultiPlayerHelper.MultiPlayerAction OnInvitationReceived;

	public static event MultiPlayerHelper.MultiPlayerAction OnTimeRequestReceived;

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.transform.gameObject);
	}

	private void OnEnable()
	{
		GPGMultiplayerManager.onRoomConnectedEvent += new Action<GPGRoom, GPGRoomUpdateStatus>(this.onRoomConnectedEvent);
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += new Action<string, byte[]>(this.onRealTimeMessageReceivedEvent);
		GPGMultiplayerManager.onDisconnectedFromRoomEvent += new Action(this.onDisconnectedOrLeftRoom);
		GPGMultiplayerManager.onLeftRoomEvent += new Action(this.onDisconnectedOrLeftRoom);
		GPGMultiplayerManager.onInvitationReceivedEvent += new Action<string>(this.onInvitationReceived);
		GPGMultiplayerManager.onInvitePlayersCompletedEvent += new Action<bool>(this.onInvitePlayersCompletedEvent);
		GPGMultiplayerManager.onInvitationInboxCompletedEvent += new Action<bool>(this.onInvitationInboxCompletedEvent);
		GPGMultiplayerManager.onRoomCreatedEvent += new Action<GPGRoom, GPGRoomUpdateStatus>(this.onRoomCreatedEvent);
	}

	private void OnDisable()
	{
		GPGMultiplayerManager.onRoomConnectedEvent -= new Action<GPGRoom, GPGRoomUpdateStatus>(this.onRoomConnectedEvent);
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= new Action<string, byte[]>(this.onRealTimeMessageReceivedEvent);
		GPGMultiplayerManager.onDisconnectedFromRoomEvent -= new Action(this.onDisconnectedOrLeftRoom);
		GPGMultiplayerManager.onLeftRoomEvent -= new Action(this.onDisconnectedOrLeftRoom);
		GPGMultiplayerManager.onInvitationReceivedEvent -= new Action<string>(this.onInvitationReceived);
		GPGMultiplayerManager.onInvitePlayersCompletedEvent -= new Action<bool>(this.onInvitePlayersCompletedEvent);
		GPGMultiplayerManager.onInvitationInboxCompletedEvent -= new Action<bool>(this.onInvitationInboxCompletedEvent);
		GPGMultiplayerManager.onRoomCreatedEvent -= new Action<GPGRoom, GPGRoomUpdateStatus>(this.onRoomCreatedEvent);
	}

	public static void showPlayerSelector()
	{
		MultiPlayerHelper.isQuickMatch = false;
		GPGMultiplayer.showPlayerSelector(1, 1);
		MultiPlayerHelper.MP_OTHER_CURRENT_STATE = 0;
	}

	public static void startQuickMatch()
	{
		MultiPlayerHelper.isQuickMatch = true;
		GPGMultiplayer.createRoomProgrammatically(1, 1, 0L);
		MultiPlayerHelper.MP_CONN_CURRENT_STATE = 1;
		MultiPlayerHelper.MP_OTHER_CURRENT_STATE = 0;
	}

	public static void showInvitationInbox()
	{
		GPGMultiplayer.showInvitationInbox();
	}

	private void onInvitationInboxCompletedEvent(bool success)
	{
		if (success)
		{
			MultiPlayerHelper.MP_CONN_CURRENT_STATE = 1;
			MultiPlayerHelper.MP_OTHER_CURRENT_STATE = 0;
			if (MultiPlayerHelper.OnInvitationInboxCompletedEvent != null)
			{
				MultiPlayerHelper.OnInvitationInboxCompletedEvent(string.Empty);
			}
		}
	}

	private void onInvitePlayersCompletedEvent(bool success)
	{
		if (success)
		{
			MultiPlayerHelper.MP_CONN_CURRENT_STATE = 1;
			MultiPlayerHelper.MP_OTHER_CURRENT_STATE = 0;
		}
	}

	private void onRoomCreatedEvent(GPGRoom room, GPGRoomUpdateStatus status)
	{
	}

	private void onRoomConnectedEvent(GPGRoom room, GPGRoomUpdateStatus status)
	{
		if (status == GPGRoomUpdateStatus.Success)
		{
			MultiPlayerHelper.isGameInMultiPlayer = true;
			MultiPlayerHelper.MP_CONN_CURRENT_STATE = 2;
			MultiPlayerHelper.isRoomCreator = false;
			MultiPlayerHelper.otherDelay = 0.0;
			MultiPlayerHelper.MultiTimeCount = GameData.MAX_MULTI_TIMECOUNT;
			if (Application.loadedLevelName.Equals("GarageScene"))
			{
				MultiPlayerHelper.resetTime = Network.time;
				MultiPlayerHelper.MP_YOUR_CURRENT_STATE = 0;
				List<GPGMultiplayerParticipant> participants = GPGMultiplayer.getParticipants();
				int num = participants[0].participantId.CompareTo(participants[1].participantId);
				int num2 = participants[1].participantId.CompareTo(participants[0].participantId);
				if (participants[0].participantId.Equals(GPGMultiplayer.getCurrentPlayerParticipantId()))
				{
					MultiPlayerHelper.opponentParticipant = participants[1];
					MultiPlayerHelper.currentParticipant = participants[0];
					if (num > 0)
					{
						MultiPlayerHelper.isRoomCreator = true;
					}
				}
				else
				{
					MultiPlayerHelper.opponentParticipant = participants[0];
					MultiPlayerHelper.currentParticipant = participants[1];
					if (num2 > 0)
					{
						MultiPlayerHelper.isRoomCreator = true;
					}
				}
				if (!MultiPlayerHelper.isQuickMatch)
				{
					string text = PlayerPrefs.GetString("friendNameList", string.Empty);
					// Names are stored each followed by a comma.
					if (Array.IndexOf(text.Split(','), MultiPlayerHelper.opponentParticipant.displayName) < 0)
					{
						text += MultiPlayerHelper.opponentParticipant.displayName + ",";
						PlayerPrefs.SetString("friendNameList", text);
						GameData.EarnedCredit += 5000;
						GameData.SaveGameData();
						SelectCar.showTempDialog("Congratulations! You Earned 5000 Credit");
					}
				}
				Debug.Log("HW_MP: onRoomConnectedEvent = isRoomCreator:" + MultiPlayerHelper.isRoomCreator);
				if (MultiPlayerHelper.OnMultiPlayerStarted != null)
				{
					MultiPlayerHelper.OnMultiPlayerStarted(string.Empty);
				}
			}
		}
	}

	private void onDisconnectedOrLeftRoom()
	{
		MultiPlayerHelper.isGameInMultiPlayer = false;
		MultiPlayerHelper.MP_CONN_CURRENT_STATE = 0;
		GPGMultiplayer.leaveRoom();
		if (MultiPlayerHelper.OnDisconnectedOrLeftRoom != null)
		{
			MultiPlayerHelper.OnDisconnectedOrLeftRoom(string.Empty);
		}
	}

	private void onInvitationReceived(string participantId)
	{
		if (MultiPlayerHelper.OnInvitationReceived != null)
		{
			MultiPlayerHelper.OnInvitationReceived(string.Empty);
		}
		Debug.Log("HW_MP: onInvitationReceived = participantId:" + participantId);
	}

	public static void sendRealTimeMessageSTATE(int state)
	{
		MultiPlayerHelper.sendSh.clear();
		MultiPlayerHelper.sendSh.Serialize(0);
		MultiPlayerHelper.sendSh.Serialize(state);
		GPGMultiplayer.sendUnreliableRealtimeMessage(MultiPlayerHelper.opponentParticipant.participantId, MultiPlayerHelper.sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageSTATE = state:" + state);
	}

	public static void sendRealTimeMessageSELECTIONS(int selectedCar, int selectedArea)
	{
		MultiPlayerHelper.sendSh.clear();
		MultiPlayerHelper.sendSh.Serialize(1);
		MultiPlayerHelper.sendSh.Serialize(selectedCar);
		MultiPlayerHelper.sendSh.Serialize(selectedArea);
		MultiPlayerHelper.sendSh.Serialize(MultiPlayerHelper.selectedStartLine);
		MultiPlayerHelper.sendSh.Serialize(MultiPlayerHelper.selectedVehicleIndex);
		MultiPlayerHelper.sendSh.Serialize(MultiPlayerHelper.selectedPattern);
		switch (GameData.CurrentPlayerType)
		{
		case PlayerType.RACER:
			MultiPlayerHelper.sendSh.Serialize(1);
			break;
		case PlayerType.POLICE:
			MultiPlayerHelper.sendSh.Serialize(0);
			break;
		}
		GPGMultiplayer.sendReliableRealtimeMessage(MultiPlayerHelper.opponentParticipant.participantId, MultiPlayerHelper.sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageSELECTIONS = selectedCar:" + selectedCar);
	}

	public static void sendRealTimeMessagePOSITION(Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity, float speed, bool isBrake, bool isVerticalMove, float damageCount)
	{
		MultiPlayerHelper.sendSh.clear();
		MultiPlayerHelper.sendSh.Serialize(2);
		MultiPlayerHelper.sendSh.Serialize(position);
		MultiPlayerHelper.sendSh.Serialize(rotation);
		MultiPlayerHelper.sendSh.Serialize(velocity);
		MultiPlayerHelper.sendSh.Serialize(angularVelocity);
		MultiPlayerHelper.sendSh.Serialize((int)speed);
		MultiPlayerHelper.sendSh.Serialize(isBrake);
		MultiPlayerHelper.sendSh.Serialize(InGameStatics.score);
		MultiPlayerHelper.sendSh.Serialize(isVerticalMove);
		MultiPlayerHelper.sendSh.Serialize(damageCount);
		if (MultiPlayerHelper.isRoomCreator)
		{
			MultiPlayerHelper.sendSh.Serialize(MultiPlayerHelper.MultiTimeCount);
		}
		else
		{
			MultiPlayerHelper.sendSh.Serialize(-1);
		}
		MultiPlayerHelper.sendSh.Serialize(Network.time - MultiPlayerHelper.resetTime);
		GPGMultiplayer.sendUnreliableRealtimeMessage(MultiPlayerHelper.opponentParticipant.participantId, MultiPlayerHelper.sendSh.ByteArray);
	}

	private void sendRealTimeMessageCREATOR()
	{
		MultiPlayerHelper.sendSh.clear();
		MultiPlayerHelper.sendSh.Serialize(3);
		GPGMultiplayer.sendReliableRealtimeMessage(MultiPlayerHelper.opponentParticipant.participantId, MultiPlayerHelper.sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageCREATOR = true");
	}

	public static void sendRealTimeMessageTIME_REQUEST()
	{
		MultiPlayerHelper.sendSh.clear();
		MultiPlayerHelper.sendSh.Serialize(4);
		MultiPlayerHelper.recordedTime = Network.time;
		GPGMultiplayer.sendUnreliableRealtimeMessage(MultiPlayerHelper.opponentParticipant.participantId, MultiPlayerHelper.sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageTIME");
	}

	public static void sendRealTimeMessageTIME_RESPONSE()
	{
		MultiPlayerHelper.sendSh.clear();
		MultiPlayerHelper.sendSh.Serialize(5);
		MultiPlayerHelper.sendSh.Serialize(Network.time - MultiPlayerHelper.resetTime);
		GPGMultiplayer.sendUnreliableRealtimeMessage(MultiPlayerHelper.opponentParticipant.participantId, MultiPlayerHelper.sendSh.ByteArray);
		Debug.Log("HW_MP: sendRealTimeMessageTIME");
	}

	private void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] message)
	{
		MultiPlayerHelper.sh.setByteArray(message);
		int num = MultiPlayerHelper.sh.DeserializeInt();
		switch (num)
		{
		case 0:
			MultiPlayerHelper.isGameInMultiPlayer = true;
			MultiPlayerHelper.MP_OTHER_CURRENT_STATE = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.otherLastStateTime = Network.time;
			if (MultiPlayerHelper.OnStateMessageReceived != null)
			{
				MultiPlayerHelper.OnStateMessageReceived(string.Empty);
			}
			Debug.Log("HW_MP: onRealTimeMessageReceivedEvent = RT_MSG_ID_STATE:" + MultiPlayerHelper.MP_OTHER_CURRENT_STATE);
			break;
		case 1:
		{
			MultiPlayerHelper.isGameInMultiPlayer = true;
			MultiPlayerHelper.selectedCar = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.selectedArea = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.selectedStartLine = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.selectedVehicleIndex = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.selectedPattern = MultiPlayerHelper.sh.DeserializeInt();
			int num2 = MultiPlayerHelper.sh.DeserializeInt();
			switch (num2)
			{
			case 0:
				GameData.CurrentPlayerType = PlayerType.RACER;
				break;
			case 1:
				GameData.CurrentPlayerType = PlayerType.POLICE;
				break;
			}
			if (MultiPlayerHelper.OnSelectionMessageReceived != null)
			{
				MultiPlayerHelper.OnSelectionMessageReceived(string.Empty);
			}
			Debug.Log(string.Concat(new object[]
			{
				"HW_MP: OnSelectionMessageReceived = selectedCar:",
				MultiPlayerHelper.selectedCar,
				" Selected Area:",
				MultiPlayerHelper.selectedArea
			}));
			if (MultiPlayerHelper.isGameInMultiPlayer && Application.loadedLevelName.Equals("GarageScene"))
			{
				GameData.SELECTED_LOCATION = MultiPlayerHelper.selectedArea;
				GameData.CURRENT_CAR_INDEX = MultiPlayerHelper.selectedCar;
				GameData.TARGET_GAMESTATE = 6;
				GameData.CurrentGameType = GameType.MULTI;
				Application.LoadLevel("GameSceneLoading");
			}
			break;
		}
		case 2:
			MultiPlayerHelper.otherPosition = MultiPlayerHelper.sh.DeserializeVector3();
			MultiPlayerHelper.otherRotation = MultiPlayerHelper.sh.DeserializeQuaternion();
			MultiPlayerHelper.otherVelocity = MultiPlayerHelper.sh.DeserializeVector3();
			MultiPlayerHelper.otherAngularVelocity = MultiPlayerHelper.sh.DeserializeVector3();
			MultiPlayerHelper.otherSpeed = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.otherIsBrake = MultiPlayerHelper.sh.DeserializeBool();
			MultiPlayerHelper.otherScore = MultiPlayerHelper.sh.DeserializeInt();
			MultiPlayerHelper.otherIsVerticalMove = MultiPlayerHelper.sh.DeserializeBool();
			MultiPlayerHelper.otherDamageCount = MultiPlayerHelper.sh.DeserializeFloat();
			num = MultiPlayerHelper.sh.DeserializeInt();
			if (num >= 0)
			{
				MultiPlayerHelper.MultiTimeCount = num;
			}
			MultiPlayerHelper.otherTime = MultiPlayerHelper.sh.DeserializeDouble();
			if (MultiPlayerHelper.OnPositionMessageReceived != null)
			{
				MultiPlayerHelper.OnPositionMessageReceived(string.Empty);
			}
			break;
		case 3:
			MultiPlayerHelper.isRoomCreator = true;
			break;
		case 4:
			MultiPlayerHelper.sendRealTimeMessageTIME_RESPONSE();
			break;
		case 5:
			MultiPlayerHelper.requestedTime = MultiPlayerHelper.sh.DeserializeDouble();
			if (MultiPlayerHelper.OnTimeRequestReceived != null)
			{
				MultiPlayerHelper.OnTimeRequestReceived(string.Empty);
			}
			break;
		}
	}

	public static void cancelMultiplayer()
	{
		MultiPlayerHelper.isGameInMultiPlayer = false;
		MultiPlayerHelper.MP_CONN_CURRENT_STATE = 0;
		GPGMultiplayer.leaveRoom();
	}
}
