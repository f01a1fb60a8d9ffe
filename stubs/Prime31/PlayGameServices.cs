// Stand-in for the Prime31 Google Play Game Services plug-in (a sign-in and game server that can't
// be had here): a local player signs in, the leaderboard is kept in memory, and the duel's rival is
// played from host/'s console (commands rival, invite, rivalleaves).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public class GPGPlayerInfo
    {
        public string name;
        public string playerId;
    }

    public class GPGScore
    {
        public string leaderboardId;
        public long value;
    }

    public class GPGRoom { }

    public enum GPGRoomUpdateStatus { Ok, ClientReconnectRequired, NetworkError, InternalError }

    public class MonoBehaviourGUI : MonoBehaviour { }

    public static class GPGManager
    {
#pragma warning disable 0067
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
        public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;
#pragma warning restore 0067

        internal static void raiseAuthenticated(string playerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId); }

        internal static void raiseScoreLoaded(GPGScore score)
        {
            if (loadCurrentPlayerLeaderboardScoreSucceededEvent != null) loadCurrentPlayerLeaderboardScoreSucceededEvent(score);
        }

        internal static void raiseScoreFailed(string leaderboardId, string error)
        {
            if (loadCurrentPlayerLeaderboardScoreFailedEvent != null) loadCurrentPlayerLeaderboardScoreFailedEvent(leaderboardId, error);
        }
    }

    public static class PlayGameServices
    {
        /// <summary>The local player's name and id: host/'s --player option, else the user name.</summary>
        internal static string localPlayer = Environment.UserName;
        static GPGPlayerInfo signedIn;
        static readonly Dictionary<string, long> leaderboards = new Dictionary<string, long>();

        public static bool isSignedIn() { return signedIn != null; }

        public static void attemptSilentAuthentication()
        {
            signedIn = new GPGPlayerInfo { name = localPlayer, playerId = localPlayer };
            Later.Run(() => GPGManager.raiseAuthenticated(signedIn.playerId));
        }

        public static GPGPlayerInfo getLocalPlayerInfo() { return signedIn; }

        /// <summary>
        /// Each submit replaces the kept score, even with a lower one, and scoreTag is ignored; a
        /// Google Play leaderboard keeps the player's best score.
        /// </summary>
        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            leaderboards[leaderboardId] = score;
            Console.WriteLine("[leaderboard] " + leaderboardId + " = " + score);
        }

        /// <summary>Answers with the kept score, or, where none is kept, fails with "STATUS_OK".</summary>
        public static void loadCurrentPlayerLeaderboardScore(string leaderboardId)
        {
            long value;
            if (leaderboards.TryGetValue(leaderboardId, out value))
                Later.Run(() => GPGManager.raiseScoreLoaded(new GPGScore { leaderboardId = leaderboardId, value = value }));
            else
                Later.Run(() => GPGManager.raiseScoreFailed(leaderboardId, "STATUS_OK"));
        }
    }

    public static class GPGMultiplayerManager
    {
#pragma warning disable 0067
        public static event Action<string> onInvitationReceivedEvent;
        public static event Action<string> onInvitationRemovedEvent;
        public static event Action<bool> onInvitationInboxCompletedEvent;
        public static event Action<bool> onInvitePlayersCompletedEvent;
        public static event Action<string> onP2PConnectedEvent;
        public static event Action<string> onP2PDisconnectedEvent;
        public static event Action<string> onPeerDeclinedEvent;
        public static event Action<string> onPeerDisconnectedEvent;
        public static event Action<GPGRoom, GPGRoomUpdateStatus> onRoomConnectedEvent;
        public static event Action onDisconnectedFromRoomEvent;
        public static event Action onLeftRoomEvent;
        public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;
#pragma warning restore 0067

        internal const string rival = "rival";
        static int invitations;

        internal static void raiseInvitePlayersCompleted() { if (onInvitePlayersCompletedEvent != null) onInvitePlayersCompletedEvent(true); }
        internal static void raiseInvitationInboxCompleted() { if (onInvitationInboxCompletedEvent != null) onInvitationInboxCompletedEvent(true); }
        internal static void raiseP2PConnected() { if (onP2PConnectedEvent != null) onP2PConnectedEvent(rival); }
        internal static void raiseLeftRoom() { if (onLeftRoomEvent != null) onLeftRoomEvent(); }

        /// <summary>host/'s rival command: the rival sends this text.</summary>
        internal static void rivalSends(string text)
        {
            if (onRealTimeMessageReceivedEvent != null) onRealTimeMessageReceivedEvent(rival, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>host/'s invite command.</summary>
        internal static void invitationArrives()
        {
            if (onInvitationReceivedEvent != null) onInvitationReceivedEvent("invitation-" + ++invitations);
        }

        /// <summary>host/'s rivalleaves command.</summary>
        internal static void rivalLeaves() { if (onPeerDisconnectedEvent != null) onPeerDisconnectedEvent(rival); }
    }

    public static class GPGMultiplayer
    {
        public static void showPlayerSelector(int minOpponents, int maxOpponents, int variant)
        {
            Later.Run(() =>
            {
                GPGMultiplayerManager.raiseInvitePlayersCompleted();
                Later.Run(GPGMultiplayerManager.raiseP2PConnected);
            });
        }

        /// <summary>
        /// The auto-match counts, bit mask and variant are ignored. No matching takes place, and
        /// the one rival is reported connected from Later's queue.
        /// </summary>
        public static void createRoomProgrammatically(int minAutoMatchPlayers, int maxAutoMatchPlayers, long exclusiveBitMask, int variant)
        {
            Later.Run(GPGMultiplayerManager.raiseP2PConnected);
        }

        public static void showInvitationInbox()
        {
            Later.Run(() =>
            {
                GPGMultiplayerManager.raiseInvitationInboxCompleted();
                Later.Run(GPGMultiplayerManager.raiseP2PConnected);
            });
        }

        public static void leaveRoom() { Later.Run(GPGMultiplayerManager.raiseLeftRoom); }

        /// <summary>
        /// Nothing is sent to a peer; the message is only decoded as UTF-8 and printed for host/'s
        /// console.
        /// </summary>
        public static void sendReliableRealtimeMessage(string participantId, byte[] message)
        {
            Console.WriteLine("[to " + participantId + "] " + Encoding.UTF8.GetString(message));
        }
    }
}
