// Stand-in for the Play Game Services plug-in (sign-in, leaderboards, achievements and the real-time
// multiplayer room): no Google service is reached. It keeps the state its calls set and raises the
// events the scripts wait for, and prints each call; the other player of a room is played by a test
// or the host.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    /// <summary>The plug-in's namespace, which one script names.</summary>
    public static class PlayGamesPlatform { }
}

public enum GPGLeaderboardTimeScope { TODAY, THIS_WEEK, ALL_TIME }
public enum GPGRoomUpdateStatus { Success, Failed }
public class GPGRoom { }

public class GPGMultiplayerParticipant
{
    public string participantId;
    public string displayName;
    public string iconImageUrl;
}

public static class GPGManager
{
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;
    public static event Action<string> profileImageLoadedAtPathEvent;
    internal static void Authenticated(bool ok, string param)
    {
        Action<string> e = ok ? authenticationSucceededEvent : authenticationFailedEvent;
        if (e != null) e(param);
    }
    internal static void ProfileImageLoaded(string path) { if (profileImageLoadedAtPathEvent != null) profileImageLoadedAtPathEvent(path); }
}

public static class PlayGameServices
{
    /// <summary>Whether the sign-in dialog succeeds; a test may make it fail.</summary>
    public static bool acceptSignIn = true;
    public static bool isSignedIn { get; private set; }
    /// <summary>What the player was shown or what was sent, one line each.</summary>
    public static readonly List<string> log = new List<string>();
    public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
    public static readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

    /// <summary>Records and prints what the player was shown or what was sent.</summary>
    static void Log(string line)
    {
        log.Add(line);
        Console.WriteLine("Play Games: " + line);
    }

    public static void authenticate()
    {
        isSignedIn = acceptSignIn;
        Console.WriteLine("Play Games: " + (acceptSignIn ? "signed in" : "sign-in cancelled"));
        GPGManager.Authenticated(acceptSignIn, acceptSignIn ? "local player" : "sign-in cancelled");
    }
    public static void signOut() { isSignedIn = false; Log("signOut"); }
    public static void submitScore(string leaderboardId, long score)
    {
        long best;
        if (!scores.TryGetValue(leaderboardId, out best) || score > best) scores[leaderboardId] = score;
        Log("submitScore " + leaderboardId + " " + score);
    }
    public static void showLeaderboards() { Log("showLeaderboards"); }
    public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope scope) { Log("showLeaderboard " + leaderboardId); }
    public static void showAchievements() { Log("showAchievements"); }
    public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { achievements[achievementId] = 100; Log("unlockAchievement " + achievementId); }
    public static void incrementAchievement(string achievementId, int numSteps)
    {
        int steps;
        achievements.TryGetValue(achievementId, out steps);
        achievements[achievementId] = steps + numSteps;
        Log("incrementAchievement " + achievementId + " " + numSteps);
    }
    public static void loadProfileImageForUri(string uri) { GPGManager.ProfileImageLoaded(uri); }
}

public static class GPGMultiplayerManager
{
    public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomCreatedEvent;
    public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomConnectedEvent;
    public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;
    public static event Action onDisconnectedFromRoomEvent;
    public static event Action onLeftRoomEvent;
    public static event Action<string> onInvitationReceivedEvent;
    public static event Action<bool> onInvitePlayersCompletedEvent;
    public static event Action<bool> onInvitationInboxCompletedEvent;

    internal static void RoomCreated() { if (onRoomCreatedEvent != null) onRoomCreatedEvent(new GPGRoom(), GPGRoomUpdateStatus.Success); }
    internal static void InvitePlayersCompleted(bool ok) { if (onInvitePlayersCompletedEvent != null) onInvitePlayersCompletedEvent(ok); }
    internal static void InvitationInboxCompleted(bool ok) { if (onInvitationInboxCompletedEvent != null) onInvitationInboxCompletedEvent(ok); }
    internal static void LeftRoom() { if (onLeftRoomEvent != null) onLeftRoomEvent(); }

    /// <summary>The other player joined: the room reports connected.</summary>
    public static void RoomConnected(GPGRoomUpdateStatus status) { if (onRoomConnectedEvent != null) onRoomConnectedEvent(new GPGRoom(), status); }
    /// <summary>A message from the other player's device arrives.</summary>
    public static void MessageReceived(string senderParticipantId, byte[] message) { if (onRealTimeMessageReceivedEvent != null) onRealTimeMessageReceivedEvent(senderParticipantId, message); }
    /// <summary>The connection to the room was lost.</summary>
    public static void Disconnected() { if (onDisconnectedFromRoomEvent != null) onDisconnectedFromRoomEvent(); }
    /// <summary>An invitation from another player arrives and waits in the inbox.</summary>
    public static void InvitationReceived(GPGMultiplayerParticipant from)
    {
        GPGMultiplayer.invitations.Add(from);
        if (onInvitationReceivedEvent != null) onInvitationReceivedEvent(from.participantId);
    }
}

public static class GPGMultiplayer
{
    /// <summary>The room's players, this device's first; the other one joins through the room.</summary>
    public static readonly List<GPGMultiplayerParticipant> participants = new List<GPGMultiplayerParticipant>();
    public static string currentPlayerParticipantId = "p_local";
    /// <summary>Invitations that arrived and were not accepted yet, oldest first.</summary>
    public static readonly List<GPGMultiplayerParticipant> invitations = new List<GPGMultiplayerParticipant>();
    public static bool inRoom { get; private set; }
    /// <summary>Messages sent to the other device, in order, as (recipient, bytes, reliable).</summary>
    public static readonly List<Tuple<string, byte[], bool>> sent = new List<Tuple<string, byte[], bool>>();

    public static void createRoomProgrammatically(int minOpponents, int maxOpponents, long variant)
    {
        inRoom = true;
        GPGMultiplayerManager.RoomCreated();
    }
    /// <summary>The friend picker: the stand-in's player picks someone, so the invitation goes out.</summary>
    public static void showPlayerSelector(int minOpponents, int maxOpponents)
    {
        inRoom = true;
        GPGMultiplayerManager.InvitePlayersCompleted(true);
    }
    /// <summary>The inbox: the stand-in's player accepts the oldest invitation and joins its room; with none, the inbox closes.</summary>
    public static void showInvitationInbox()
    {
        if (invitations.Count == 0)
        {
            GPGMultiplayerManager.InvitationInboxCompleted(false);
            return;
        }
        GPGMultiplayerParticipant from = invitations[0];
        invitations.RemoveAt(0);
        inRoom = true;
        GPGMultiplayerManager.InvitationInboxCompleted(true);
        Join(from);
    }
    /// <summary>The other player joins: the room's players are this device and that player, and the room reports connected.</summary>
    public static void Join(GPGMultiplayerParticipant other)
    {
        participants.Clear();
        participants.Add(new GPGMultiplayerParticipant { participantId = currentPlayerParticipantId, displayName = "Me" });
        participants.Add(other);
        inRoom = true;
        GPGMultiplayerManager.RoomConnected(GPGRoomUpdateStatus.Success);
    }
    public static void leaveRoom()
    {
        if (!inRoom) return;
        inRoom = false;
        GPGMultiplayerManager.LeftRoom();
    }
    public static List<GPGMultiplayerParticipant> getParticipants() { return new List<GPGMultiplayerParticipant>(participants); }
    public static string getCurrentPlayerParticipantId() { return currentPlayerParticipantId; }
    public static void sendReliableRealtimeMessage(string participantId, byte[] message) { sent.Add(Tuple.Create(participantId, (byte[])message.Clone(), true)); }
    public static void sendUnreliableRealtimeMessage(string participantId, byte[] message) { sent.Add(Tuple.Create(participantId, (byte[])message.Clone(), false)); }
}
