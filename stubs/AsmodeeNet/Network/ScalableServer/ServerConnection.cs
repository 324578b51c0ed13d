// Stand-in for the publisher SDK (AsmodeeNet): the connection to the game server; what the server sends arrives one
// frame later, as over a network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Network.RestApi;
using com.daysofwonder;
using com.daysofwonder.async;
using UnityEngine;

namespace AsmodeeNet.Network.ScalableServer
{
    public class ServerConnection
    {
        private readonly GameServer server;
        private readonly AuthenticationWorkflow authentication;
        private readonly Queue<Action> inbox = new Queue<Action>();
        private long packetId;
        private float nextBeat;

        /// <summary>
        /// Raised every few seconds, when the server sends its regular updates.
        /// </summary>
        internal event Action Beat;

        /// <summary>
        /// Raised on the frame the connection comes (true) or goes (false).
        /// </summary>
        internal event Action<bool> ConnectionChanged;

        private ConnectionState lastState;

        public event Action<GameCreatedRequest, long> GameCreatedRequestReceived;
        public event Action<InvitationAnsweredRequest, long> InvitationAnsweredRequestReceived;
        public event Action<GameStatusReportRequest, long> GameStatusReportRequestReceived;
        public event Action<ErrorRequest, long> ErrorRequestReceived;
        public event Action<PlayerReplacedRequest, long> PlayerReplacedRequestReceived;
        public event Action<AsyncBuddyAddedRequest, long> AsyncBuddyAddedRequestReceived;
        public event Action<AsyncBuddyRemovedRequest, long> AsyncBuddyRemovedRequestReceived;
        public event Action<AsyncIgnoreAddedRequest, long> AsyncIgnoreAddedRequestReceived;
        public event Action<AsyncIgnoreRemovedRequest, long> AsyncIgnoreRemovedRequestReceived;
        public event Action<AsyncIgnoreListContentRequest, long> AsyncIgnoreListContentRequestReceived;
        public event Action<PlayerPresenceUpdateRequest, long> PlayerPresenceUpdateRequestReceived;
        public event Action<ClocksStatusRequest, long> ClocksStatusRequestReceived;
        public event Action<PlayerIdleProgressRequest, long> PlayerIdleProgressRequestReceived;
        public event Action<ActionCommitedRequest, long> ActionCommitedRequestReceived;

        /// <summary>
        /// The in-process server takes no user data once a game is played, so these never come.
        /// </summary>
        public event Action<GameUserDataUpdatedRequest, long> GameUserDataUpdatedRequestReceived;
        public event Action<UserDataUpdatedRequest, long> UserDataUpdatedRequestReceived;

        /// <summary>
        /// The game this client last said it looks at.
        /// </summary>
        public long SwitchedToGameId { get; private set; }

        public ServerConnection(GameServer server, AuthenticationWorkflow authentication, RestServer restServer)
        {
            this.server = server;
            this.authentication = authentication;
            server.GameCreated += (wwwId, request) => deliverTo(wwwId, () => GameCreatedRequestReceived?.Invoke(request, ++packetId));
            server.InvitationAnswered += (wwwId, answer) => deliverTo(wwwId, () => InvitationAnsweredRequestReceived?.Invoke(answer, ++packetId));
            server.PlayerReplaced += (wwwId, request) => deliverTo(wwwId, () => PlayerReplacedRequestReceived?.Invoke(request, ++packetId));
            server.PresenceUpdated += (wwwId, request) => deliverTo(wwwId, () => PlayerPresenceUpdateRequestReceived?.Invoke(request, ++packetId));
            server.IdleProgressed += (wwwId, request) => deliverTo(wwwId, () => PlayerIdleProgressRequestReceived?.Invoke(request, ++packetId));
            server.ActionCommitted += (wwwId, request) => deliverTo(wwwId, () => ActionCommitedRequestReceived?.Invoke(request, ++packetId));
            restServer.BuddyChanged += (userId, buddyId, added) => deliverTo(userId, () =>
            {
                if (added)
                {
                    AsyncBuddyAddedRequestReceived?.Invoke(new AsyncBuddyAddedRequest { BuddyId = buddyId }, ++packetId);
                }
                else
                {
                    AsyncBuddyRemovedRequestReceived?.Invoke(new AsyncBuddyRemovedRequest { BuddyId = buddyId }, ++packetId);
                }
            });
        }

        /// <summary>
        /// Connected while the signed-in account is online on the game server.
        /// </summary>
        public ConnectionState ConnectionState => authentication.AuthenticatedPlayer != null && server.Online.Contains(authentication.AuthenticatedPlayer) ? ConnectionState.Connected : ConnectionState.Disconnected;

        public void Reconnect()
        {
            Player player = authentication.AuthenticatedPlayer;
            if (player != null)
            {
                server.Connect(player.WWWId, player.Name);
            }
        }

        public void SendSwitchedToGameRequest(long gameId)
        {
            SwitchedToGameId = gameId;
            if (authentication.AuthenticatedPlayer != null)
            {
                server.Watch(authentication.AuthenticatedPlayer, gameId);
            }
        }

        public void SendAnswerInvitationRequest(long gameId, bool accepted, byte[] userData = null)
        {
            server.AnswerInvitation(authentication.AuthenticatedPlayer, gameId, accepted, userData);
        }

        /// <summary>
        /// Asks for the state of one of this player's games: answered with a status report.
        /// </summary>
        public void SendWhatsNewPussycatRequest(long gameId, bool full = false)
        {
            var request = new GameStatusReportRequest { Reports = server.CurrentGames(authentication.AuthenticatedPlayer).FindAll(report => report.GameId == gameId) };
            Deliver(() => GameStatusReportRequestReceived?.Invoke(request, ++packetId));
        }

        /// <summary>
        /// Makes a game with the invited friends (0 for an AI seat); the request's other fields the game leaves unset.
        /// An account that ignores this player is not invited: the server answers with an error.
        /// </summary>
        public void SendEngageGameWithFriendsRequest(GameConfiguration configuration, IList<int> friendIds, params object[] unset)
        {
            if (server.EngageGameWithFriends(authentication.AuthenticatedPlayer, configuration, friendIds) == null)
            {
                Deliver(() => ErrorRequestReceived?.Invoke(new ErrorRequest { Code = ErrorCode.AA_INIT_WITH_ERROR }, ++packetId));
            }
        }

        public void SendAsyncIgnoreListRequest()
        {
            var request = new AsyncIgnoreListContentRequest();
            if (server.Ignored.TryGetValue(authentication.AuthenticatedPlayer.WWWId, out HashSet<int> ignored))
            {
                request.Ignores.Ignore.AddRange(ignored.Select(id => new AsyncIgnore { PlayerId = id }));
            }
            Deliver(() => AsyncIgnoreListContentRequestReceived?.Invoke(request, ++packetId));
        }

        public void SendAsyncIgnoreManagementRequest(AsyncIgnoreManagementRequest.Types.Operation operation, AsyncIgnore ignore)
        {
            if (operation == AsyncIgnoreManagementRequest.Types.Operation.Add)
            {
                server.Ignore(authentication.AuthenticatedPlayer, ignore.PlayerId);
                Deliver(() => AsyncIgnoreAddedRequestReceived?.Invoke(new AsyncIgnoreAddedRequest { PlayerId = ignore.PlayerId }, ++packetId));
            }
            else
            {
                server.Unignore(authentication.AuthenticatedPlayer, ignore.PlayerId);
                Deliver(() => AsyncIgnoreRemovedRequestReceived?.Invoke(new AsyncIgnoreRemovedRequest { PlayerId = ignore.PlayerId }, ++packetId));
            }
        }

        /// <summary>
        /// Asks for the clocks of a game's seats.
        /// </summary>
        public void SendGetClocksRequest(long gameId)
        {
            var request = new ClocksStatusRequest();
            request.Clock.AddRange(server.Find(gameId)?.Clocks ?? new List<StatusReport.Types.PlayerClock>());
            Deliver(() => ClocksStatusRequestReceived?.Invoke(request, ++packetId));
        }

        /// <summary>
        /// Queues what the server sends to this client.
        /// </summary>
        internal void Deliver(Action message)
        {
            inbox.Enqueue(message);
        }

        internal void deliverTo(int wwwId, Action message)
        {
            if (authentication.AuthenticatedPlayer?.WWWId == wwwId)
            {
                Deliver(message);
            }
        }

        /// <summary>
        /// Runs on the host's frames: hands on what arrived since the last frame.
        /// </summary>
        internal IEnumerator Receive()
        {
            while (true)
            {
                if (Time.time >= nextBeat)
                {
                    nextBeat = Time.time + 5f;
                    Beat?.Invoke();
                }
                // The in-process server's idle timer runs on the host's frames.
                server.CheckIdle(Time.unscaledTime);
                if (ConnectionState != lastState)
                {
                    lastState = ConnectionState;
                    ConnectionChanged?.Invoke(lastState == ConnectionState.Connected);
                }
                for (int count = inbox.Count; count > 0; count--)
                {
                    try
                    {
                        inbox.Dequeue()();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                yield return null;
            }
        }
    }
}
