/*
 * Tracks who sits in a match: the human seats, the AI seats, the free spots, whose turn it is, and
 * invitation acceptance. It can be built from lobby GameDetails, which have no status report, or
 * from a live StatusReport. When a status report is present, its decoded game state provides the
 * player lists. Otherwise the lists are rebuilt from the configuration and the pregame data. Each
 * UpdateWith ends with markDirty, so subscribers redraw even when no counts changed.
 */
using System.Collections.Generic;
using System.Linq;
using AsmodeeNet.Foundation;
using solnerex.core.data.composition;
using IronCanis.data;
using IronCanis.networking.protobuf;
using com.daysofwonder.async;
using iron.util;
using Player = com.daysofwonder.Player;

namespace iron.asmodee
{
	public class GamePlayersComponent : VersionedDataComponent
	{
		public int AvailableSpots { get; private set; }
		public int TotalSpots { get; private set; }
		public bool LocalPlayerInGame { get; private set; }

		public List<Player> Players { get; }
		public List<IronAIPlayer> AIPlayers { get; private set; }
		public List<IronHumanPlayer> HumanPlayers { get; private set; }
		public bool IsLocalPlayersTurn => localPlayerId != -1 && IsPlayerIDsTurn(localPlayerId);
		/// <summary>
		/// In Pregame, every player still listed as required but not yet updated counts as on turn.
		/// For example, required {1,2,3} and updated {2} gives 1 and 3. Outside Pregame, only
		/// activePlayer counts.
		/// </summary>
		public bool IsPlayerIDsTurn(int playerId) => this.statusReport?.Status == GameStatus.Pregame ? SimultaneousSelectingPlayers.Any(a => a == playerId) : playerId == this.activePlayer;
		public int ActivePlayer => this.activePlayer;
		
		private IEnumerable<int> SimultaneousSelectingPlayers => this.statusReport?.Status == GameStatus.Pregame ? this.statusReport.PlayerUserDataRequired.Except(this.statusReport.PlayerUserDataUpdated) : Enumerable.Empty<int>();

		public IEnumerable<PlayerPregameData> PlayerPregameData => this.playerPregameData;

		private int activePlayer = -1;
		
		private IEnumerable<PlayerPregameData> playerPregameData;
		private InvitationDetails invitationDetails;
		
		private StatusReport statusReport;
		private int localPlayerId;

		/// <summary>
		/// With no statusReport, UpdateWith takes the inactive-game path and uses the given players
		/// to prune empty human seats.
		/// </summary>
		public GamePlayersComponent(GameDetails gameDetails)
		{
			Players = new List<Player>();
			AIPlayers = new List<IronAIPlayer>();
			UpdateWith(gameDetails.Configuration, gameDetails.Players.ToList(), gameDetails.UserData);
		}

		/// <summary>
		/// UpdateWith(statusReport, players) overwrites activePlayer with
		/// statusReport.ActivePlayer, so the activePlayer argument does not survive construction.
		/// </summary>
		public GamePlayersComponent(StatusReport statusReport, List<Player> players, int activePlayer)
		{
			this.activePlayer = activePlayer;
			this.statusReport = statusReport;
			Players = new List<Player>();
			AIPlayers = new List<IronAIPlayer>();

			UpdateWith(statusReport, players);
		}
		
		public bool HasLocalPlayerAcceptedInvitation() => HasAcceptedInvitation(this.localPlayerId);

		/// <summary>
		/// Returns true when there are no invitation details at all. When details exist, it returns
		/// true only if a confirmation with this playerId is marked Accepted.
		/// </summary>
		public bool HasAcceptedInvitation(int playerId)
		{
			if (this.invitationDetails != null)
			{
				for (int i = 0; i < this.invitationDetails.Confirmation.Count; i++)
				{
					InvitationDetails.Types.Confirmation confirmation = this.invitationDetails.Confirmation[i];
					if (confirmation.Accepted && confirmation.PlayerId == playerId)
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}

		public void UpdateWith(StatusReport statusReport, List<Player> players)
		{
			this.statusReport = statusReport;
			this.invitationDetails = statusReport.Invitation;
			this.activePlayer = statusReport.ActivePlayer;
			UpdateWith(statusReport.Configuration, players, statusReport.UserData);
		}
		
		public void UpdateWith(GameConfiguration configuration, List<Player> players, IEnumerable<PlayerPregameData> playerPregameData)
		{
			// This must be assigned before setupPlayersForInactiveGame runs, because that method
			// reads playerPregameData.
			this.playerPregameData = playerPregameData;
			var ironConfiguration = IronGameConfiguration.Parser.ParseFrom(configuration.Data);
			AIPlayers.Clear();
			// A status report whose decoded state lacks a Configuration falls back to the game
			// configuration. That fallback call passes no player list, so no human seats are
			// pruned.
			if (this.statusReport != null)
			{
				var statusData = IronGameState.Parser.ParseFrom(this.statusReport.Data);
				if (statusData.Configuration != null)
				{
					HumanPlayers = statusData.Configuration.HumanPlayers.ToList();
					AIPlayers = statusData.Configuration.AiPlayers.ToList();
				}
				else
				{
					setupPlayersForInactiveGame(ironConfiguration);
				}
			}
			else
			{
				setupPlayersForInactiveGame(ironConfiguration, players);
			}
			
			// Example: MaxPlayers 6, 3 humans joined and 2 AIs gives 6 - 3 - 2 = 1. AIs are
			// subtracted only while the remainder is positive, so a full or overfull table reports
			// 0 or less without counting AIs.
			var availableSpots = configuration.MaxPlayers - players.Count;
			if (availableSpots > 0)
			{
				availableSpots -= AIPlayers.Count;
			}
			
			if (this.AvailableSpots != availableSpots)
			{
				this.AvailableSpots = availableSpots;
				markDirty();
			}
			
			if (this.TotalSpots != configuration.MaxPlayers)
			{
				this.TotalSpots = configuration.MaxPlayers;
				markDirty();
			}

			// The local user is matched by comparing the OAuth user id with each Player.WWWId.
			var localPlayerWWWId = CoreApplication.Instance.OAuthGate.UserDetails.UserId;
			var localPlayerInGame = players.Any(player => player.WWWId == localPlayerWWWId);
			if (this.LocalPlayerInGame != localPlayerInGame)
			{
				this.LocalPlayerInGame = localPlayerInGame;
				markDirty();
			}

			// -1 means the local user has no seat, so IsLocalPlayersTurn is false.
			localPlayerId = players.Find(player => player.WWWId == localPlayerWWWId)?.Id ?? -1;
			
			// The list is refilled in place because Players has no setter, so holders of the
			// reference see the new contents.
			Players.Clear();
			Players.AddRange(players);
			markDirty();
		}

		public HashSet<FamilyHouses> GetConsumedHouses()
		{
			return FamilyHouseUtil.GetConsumedHousesForMatch(this.HumanPlayers, this.AIPlayers, playerPregameData);
		}

		/// <summary>
		/// AI seats are sorted by descending Difficulty. Human seats with a positive PlayerId are
		/// dropped when no player in the given list has that WWWId. Seats with PlayerId 0 are kept
		/// as open slots.
		/// </summary>
		private void setupPlayersForInactiveGame(IronGameConfiguration ironGameConfiguration, List<Player> players = null)
		{
			HumanPlayers = ironGameConfiguration.HumanPlayers.ToList();
			AIPlayers = ironGameConfiguration.AiPlayers.OrderByDescending(a => a.Difficulty).ToList();
			if (players != null)
			{
				HumanPlayers.RemoveAll(player => player.PlayerId > 0 && !(players.Select(p => p.WWWId).Contains(player.PlayerId)));
			}
			
			// Each pregame entry with a positive, not-yet-seated PlayerId is added, and the first
			// open slot (PlayerId 0) is removed, so the number of human seats stays the same.
			foreach (var data in playerPregameData)
			{
				var setupPlayer = IronHumanPlayer.Parser.ParseFrom(data.Data);
				if (setupPlayer.PlayerId > 0)
				{
					if (!(HumanPlayers.Select(p => p.PlayerId).Contains(setupPlayer.PlayerId)))
					{
						HumanPlayers.Add(setupPlayer);
						HumanPlayers.RemoveAt(HumanPlayers.IndexOf(HumanPlayers.First(a => a.PlayerId == 0)));
					}
				}
			}
		}

		/// <summary>
		/// The id is matched against IronHumanPlayer.PlayerId, the same value compared with WWWId
		/// above. An unmatched id maps through House.None.
		/// </summary>
		public FamilyHouses GetPlayerHouseByWWWId(int id)
		{
			return FamilyHouseUtil.GetFamilyHouseForProtobufHouse(HumanPlayers.FirstOrDefault(p => p.PlayerId == id)?.House ?? House.None);
		}
	}
}
