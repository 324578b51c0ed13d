// Stand-in for the publisher's game server (not in the SDK): accounts online, the lobby and its tables, the games
// they became, in-process. Every change is raised to the connections; a test acting as other players calls it directly.
using System;
using System.Collections.Generic;
using System.Linq;
using com.daysofwonder;
using com.daysofwonder.async;
using Google.Protobuf;
using JoinError = com.daysofwonder.async.LobbyJoinDeniedRequest.Types.JoinError;

namespace AsmodeeNet.Network.ScalableServer
{
    public class GameServer
    {
        public class Game
        {
            public GameDetails Details;
            public string Password = "";

            /// <summary>
            /// Null while the table waits in the lobby.
            /// </summary>
            public GameStatus? Status;

            public int ActivePlayer;

            /// <summary>
            /// Null unless invited friends still have to answer.
            /// </summary>
            public InvitationDetails Invitation;
            public readonly List<int> Forfeiters = new List<int>();
            public readonly List<int> Left = new List<int>();

            /// <summary>
            /// Each seat's clock, where the game has clocks.
            /// </summary>
            public readonly List<StatusReport.Types.PlayerClock> Clocks = new List<StatusReport.Types.PlayerClock>();

            /// <summary>
            /// The game's own state as a client last stored it; the server does not read it.
            /// </summary>
            public ByteString Data = ByteString.Empty;

            /// <summary>
            /// Where the game has an idle time: since when (real seconds) the seat to play has not acted, and how far
            /// (percent) through its idle time the seats were last told it is; whether it ran out of idle time since the
            /// last action committed.
            /// </summary>
            public float? IdleSince;
            public int IdleProgress;
            public bool TimedOut;
        }

        /// <summary>
        /// Every account that ever connected, by account id.
        /// </summary>
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();

        public readonly List<Player> Online = new List<Player>();
        public readonly List<Player> LobbyPlayers = new List<Player>();
        public readonly List<Game> Games = new List<Game>();

        /// <summary>
        /// The accounts each account ignores, by account id.
        /// </summary>
        public readonly Dictionary<int, HashSet<int>> Ignored = new Dictionary<int, HashSet<int>>();

        /// <summary>
        /// The game each online account looks at, by account id.
        /// </summary>
        public readonly Dictionary<int, long> Watching = new Dictionary<int, long>();

        /// <summary>
        /// The lobby's tables or players changed.
        /// </summary>
        public event Action LobbyChanged;

        /// <summary>
        /// A player (per-game id) sat at a table.
        /// </summary>
        public event Action<GameDetails, int> PlayerJoined;

        /// <summary>
        /// A game was made: sent to each account id seated in it.
        /// </summary>
        public event Action<int, GameCreatedRequest> GameCreated;

        /// <summary>
        /// A seated player answered an invitation: sent to each account id seated in the game.
        /// </summary>
        public event Action<int, InvitationAnsweredRequest> InvitationAnswered;

        /// <summary>
        /// A seated player was replaced: sent to each account id seated in the game.
        /// </summary>
        public event Action<int, PlayerReplacedRequest> PlayerReplaced;

        /// <summary>
        /// A seated player came, went, or looks at the game or away: sent to each account id seated in the game.
        /// </summary>
        public event Action<int, PlayerPresenceUpdateRequest> PresenceUpdated;

        /// <summary>
        /// The seat to play is idle for half, three quarters or all of the game's idle time: sent to each account id seated in the game.
        /// </summary>
        public event Action<int, PlayerIdleProgressRequest> IdleProgressed;

        /// <summary>
        /// A seat committed an action: sent to each account id seated in the game.
        /// </summary>
        public event Action<int, ActionCommitedRequest> ActionCommitted;

        /// <summary>
        /// A seat (per-game id) stored the game's state: sent to each account id seated in the game.
        /// </summary>
        public event Action<int, Game, int> StateUpdated;

        private long lastGameId;

        /// <summary>
        /// An AI player's seat: no account (WWWId 0).
        /// </summary>
        private readonly Player ai = new Player { Name = "AI" };

        public Player Player(int wwwId, string name = null)
        {
            if (!Players.TryGetValue(wwwId, out Player player))
            {
                Players[wwwId] = player = new Player { WWWId = wwwId, Name = name ?? "Player" + wwwId };
            }
            return player;
        }

        public Player Connect(int wwwId, string name)
        {
            Player player = Player(wwwId, name);
            if (!Online.Contains(player))
            {
                Online.Add(player);
                presence(player);
            }
            return player;
        }

        public void Disconnect(Player player)
        {
            Online.Remove(player);
            Watching.Remove(player.WWWId);
            LeaveLobby(player);
            presence(player);
        }

        /// <summary>
        /// The account looks at the game (0: at none).
        /// </summary>
        public void Watch(Player player, long gameId)
        {
            Watching[player.WWWId] = gameId;
            presence(player);
        }

        private void presence(Player player)
        {
            foreach (Game game in Games.Where(g => g.Status != null && seatOf(g, player) != null))
            {
                var request = new PlayerPresenceUpdateRequest { GameId = game.Details.GameId };
                foreach (Player seated in game.Details.Players.Where(p => Online.Any(o => o.WWWId == p.WWWId)))
                {
                    request.Present.Add(seated.Id);
                    if (Watching.TryGetValue(seated.WWWId, out long watched) && watched == game.Details.GameId)
                    {
                        request.InGame.Add(seated.Id);
                    }
                }
                foreach (Player seated in game.Details.Players)
                {
                    PresenceUpdated?.Invoke(seated.WWWId, request);
                }
            }
        }

        public void EnterLobby(Player player)
        {
            if (!LobbyPlayers.Contains(player))
            {
                LobbyPlayers.Add(player);
                LobbyChanged?.Invoke();
            }
        }

        public void LeaveLobby(Player player)
        {
            if (LobbyPlayers.Remove(player))
            {
                LobbyChanged?.Invoke();
            }
        }

        public List<GameDetails> LobbyGames => Games.Where(g => g.Status == null).Select(g => copy(g.Details)).ToList();

        public Game Find(long gameId) => Games.FirstOrDefault(g => g.Details.GameId == gameId);

        /// <summary>
        /// Opens a table in the lobby with its creator in the first seat.
        /// </summary>
        public GameDetails CreateGame(Player host, GameConfiguration configuration, string password, byte[] userData = null)
        {
            var game = new Game { Details = new GameDetails { GameId = ++lastGameId, Configuration = configuration }, Password = password ?? "" };
            Games.Add(game);
            seat(game, host, userData);
            LobbyChanged?.Invoke();
            return copy(game.Details);
        }

        /// <summary>
        /// Seats the player at a lobby table, or says why not.
        /// </summary>
        public JoinError? JoinGame(Player player, long gameId, string password, byte[] userData)
        {
            Game game = Find(gameId);
            if (game == null || game.Status != null)
            {
                return JoinError.GameIdNonexistent;
            }
            GameConfiguration configuration = game.Details.Configuration;
            if (game.Password != "" && game.Password != password)
            {
                return JoinError.WrongPassword;
            }
            if (player.Karma < configuration.MinKarma)
            {
                return JoinError.KarmaTooLow;
            }
            if (player.RankScore < configuration.MinRankscore)
            {
                return JoinError.RankTooLow;
            }
            if (seatOf(game, player) != null || game.Details.Players.Count >= configuration.MaxPlayers)
            {
                return JoinError.ServerError;
            }
            int id = seat(game, player, userData);
            PlayerJoined?.Invoke(copy(game.Details), id);
            LobbyChanged?.Invoke();
            return null;
        }

        /// <summary>
        /// Frees the player's seat; a table left empty closes.
        /// </summary>
        public GameDetails LeaveGame(Player player, long gameId)
        {
            Game game = Find(gameId);
            Player seated = game == null || game.Status != null ? null : seatOf(game, player);
            if (seated == null)
            {
                return null;
            }
            game.Details.Players.Remove(seated);
            game.Details.UserData.RemoveAll(data => data.PlayerId == seated.Id);
            if (game.Details.Players.Count == 0)
            {
                Games.Remove(game);
            }
            LobbyChanged?.Invoke();
            return copy(game.Details);
        }

        /// <summary>
        /// Turns a table into a game that is played, its seats left free taken by AI players; every seated account is told.
        /// </summary>
        public GameDetails StartGame(long gameId)
        {
            Game game = Find(gameId);
            if (game == null || game.Status != null)
            {
                return null;
            }
            game.Status = GameStatus.StatusPlaying;
            game.ActivePlayer = game.Details.Configuration.FirstPlayer;
            while (game.Details.Players.Count < game.Details.Configuration.MaxPlayers)
            {
                seat(game, ai, null);
            }
            LobbyChanged?.Invoke();
            foreach (Player player in game.Details.Players)
            {
                GameCreated?.Invoke(player.WWWId, new GameCreatedRequest { InvitedBy = 0, LocalPlayerId = player.WWWId, Details = copy(game.Details) });
            }
            return copy(game.Details);
        }

        /// <summary>
        /// Makes a game for the host and the invited accounts (0 for an AI seat); it is played once every friend accepts.
        /// </summary>
        public GameDetails EngageGameWithFriends(Player host, GameConfiguration configuration, IList<int> friendIds)
        {
            if (friendIds.Any(id => Ignored.TryGetValue(id, out HashSet<int> ignored) && ignored.Contains(host.WWWId)))
            {
                return null;
            }
            var game = new Game { Details = new GameDetails { GameId = ++lastGameId, Configuration = configuration }, Status = GameStatus.StatusInitApproved, Invitation = new InvitationDetails() };
            Games.Add(game);
            foreach (Player player in new[] { host }.Concat(friendIds.Select(id => id > 0 ? Player(id) : ai)))
            {
                game.Invitation.Confirmation.Add(new InvitationDetails.Types.Confirmation { PlayerId = seat(game, player, null), Accepted = player == host || player == ai });
            }
            foreach (int friendId in friendIds.Where(id => id > 0))
            {
                GameCreated?.Invoke(friendId, new GameCreatedRequest { InvitedBy = host.WWWId, LocalPlayerId = friendId, Details = copy(game.Details) });
            }
            return copy(game.Details);
        }

        /// <summary>
        /// An invited player accepts (the game is played once all have) or declines (the game is called off).
        /// </summary>
        public InvitationAnsweredRequest AnswerInvitation(Player player, long gameId, bool accepted, byte[] userData)
        {
            Game game = Find(gameId);
            Player seated = game?.Invitation == null ? null : seatOf(game, player);
            if (seated == null)
            {
                return null;
            }
            game.Invitation.Confirmation.Find(c => c.PlayerId == seated.Id).Accepted = accepted;
            if (userData != null)
            {
                game.Details.UserData.Add(new PlayerPregameData { PlayerId = seated.Id, Data = ByteString.CopyFrom(userData) });
            }
            if (!accepted)
            {
                Games.Remove(game);
            }
            else if (game.Invitation.Confirmation.All(c => c.Accepted))
            {
                game.Invitation = null;
                game.Status = GameStatus.StatusPlaying;
                game.ActivePlayer = game.Details.Configuration.FirstPlayer;
            }
            var answer = new InvitationAnsweredRequest { GameId = gameId, PlayerId = seated.Id, Accept = accepted };
            foreach (Player other in game.Details.Players)
            {
                InvitationAnswered?.Invoke(other.WWWId, answer);
            }
            return answer;
        }

        public void Ignore(Player player, int wwwId)
        {
            if (!Ignored.TryGetValue(player.WWWId, out HashSet<int> ignored))
            {
                Ignored[player.WWWId] = ignored = new HashSet<int>();
            }
            ignored.Add(wwwId);
        }

        public void Unignore(Player player, int wwwId)
        {
            if (Ignored.TryGetValue(player.WWWId, out HashSet<int> ignored))
            {
                ignored.Remove(wwwId);
            }
        }

        /// <summary>
        /// The player gives up a game; a table not started yet closes.
        /// </summary>
        public bool Forfeit(Player player, long gameId)
        {
            Game game = Find(gameId);
            Player seated = game == null ? null : seatOf(game, player);
            if (seated == null)
            {
                return false;
            }
            if (game.Status == null)
            {
                Games.Remove(game);
                LobbyChanged?.Invoke();
            }
            else if (!game.Forfeiters.Contains(seated.Id))
            {
                game.Forfeiters.Add(seated.Id);
            }
            return true;
        }

        /// <summary>
        /// A seat (per-game id) of a started game is played by a robot from now on, after the player's leave, forfeit or
        /// timeout.
        /// </summary>
        public void ReplaceByRobot(long gameId, int playerId, PlayerTimeoutRequest.Types.PlayerStatus status)
        {
            Game game = Find(gameId);
            var request = new PlayerReplacedRequest { GameId = gameId, PlayerId = playerId, BecomeRobot = true, Status = status };
            if (status == PlayerTimeoutRequest.Types.PlayerStatus.StatusLeft)
            {
                game.Left.Add(playerId);
            }
            foreach (Player player in game.Details.Players)
            {
                PlayerReplaced?.Invoke(player.WWWId, request);
            }
        }

        /// <summary>
        /// The seat (per-game id) stores the game's state.
        /// </summary>
        public void UpdateState(long gameId, int playerId, ByteString data)
        {
            Game game = Find(gameId);
            if (game != null)
            {
                game.Data = data;
                game.Details.Players.ForEach(player => StateUpdated?.Invoke(player.WWWId, game, playerId));
            }
        }

        /// <summary>
        /// The seat (per-game id) commits an action: the idle time of the seat to play starts again.
        /// </summary>
        public void CommitAction(long gameId, int playerId)
        {
            Game game = Find(gameId);
            (game.IdleSince, game.IdleProgress, game.TimedOut) = (null, 0, false);
            game.Details.Players.ForEach(player => ActionCommitted?.Invoke(player.WWWId, new ActionCommitedRequest { GameId = gameId }));
        }

        /// <summary>
        /// The idle timer, run at the time given (real seconds): tells the seats of each game played with an idle time
        /// when its seat to play has been idle for half, three quarters and all of it; then its idle time starts again.
        /// </summary>
        public void CheckIdle(float now)
        {
            foreach (Game game in Games.Where(g => g.Status == GameStatus.StatusPlaying && g.Details.Configuration.IdleTime > 0))
            {
                int initial = game.Details.Configuration.IdleTime;
                game.IdleSince ??= now;
                int progress = new[] { 100, 75, 50, 0 }.First(p => now - game.IdleSince >= initial * p / 100f);
                if (progress > game.IdleProgress)
                {
                    game.IdleProgress = progress;
                    var request = new PlayerIdleProgressRequest { GameId = game.Details.GameId, PlayerIds = { game.ActivePlayer }, Initial = initial, Progress = progress };
                    game.Details.Players.ForEach(player => IdleProgressed?.Invoke(player.WWWId, request));
                    if (progress == 100)
                    {
                        (game.IdleSince, game.IdleProgress, game.TimedOut) = (now, 0, true);
                    }
                }
            }
        }

        /// <summary>
        /// The state of each started game the account sits in.
        /// </summary>
        public List<StatusReport> CurrentGames(Player player) => Games.Where(g => g.Status != null && seatOf(g, player) != null).Select(g => new StatusReport
        {
            GameId = g.Details.GameId,
            Status = g.Status.Value,
            Configuration = g.Details.Configuration,
            Players = g.Details.Players.ToList(),
            ActivePlayer = g.ActivePlayer,
            Forfeiters = g.Forfeiters.ToList(),
            LeftPlayers = g.Left.ToList(),
            UserData = g.Details.UserData.ToList(),
            Invitation = g.Invitation,
            Data = g.Data
        }).ToList();

        private int seat(Game game, Player player, byte[] userData)
        {
            int id = game.Details.Players.Select(p => p.Id).DefaultIfEmpty(0).Max() + 1;
            game.Details.Players.Add(player.SeatedAs(id));
            if (userData != null)
            {
                game.Details.UserData.Add(new PlayerPregameData { PlayerId = id, Data = ByteString.CopyFrom(userData) });
            }
            return id;
        }

        private static Player seatOf(Game game, Player player) => game.Details.Players.FirstOrDefault(p => p.WWWId == player.WWWId);

        private static GameDetails copy(GameDetails details) => new GameDetails
        {
            GameId = details.GameId,
            Configuration = details.Configuration,
            Players = details.Players.ToList(),
            UserData = details.UserData.ToList()
        };
    }
}
