/*
 * Holds display details for one match, drawn from a GameConfiguration and its protobuf-encoded
 * Data payload. UpdateWith compares each field with the incoming value and calls markDirty only
 * when something differs, so subscribers redraw only on real changes. The constructor sets
 * InProgress first and then runs UpdateWith with no inProgress value, so that field is never
 * compared during construction.
 */
using com.daysofwonder.async;
using solnerex.core.data.composition;
using IronCanis.networking.protobuf;
using Player = com.daysofwonder.Player;

namespace iron.asmodee
{
	public class GameDetailsComponent : VersionedDataComponent
	{
		public bool TidesOfBattleOn { get; private set; }

		public IronGameConfiguration.Types.Expansions ExpansionFlags { get; private set; }
		public bool IsHouseSelectionEnabled { get; private set; }

		public long GameId { get; private set; }
		public string GameName { get; private set; }
		public bool InProgress { get; private set; }
		public int MinKarma { get; private set; }
		public int MinRank { get; private set; }
		public int PlayerClock { get; private set; }
		public bool Private { get; private set; }
		public bool IsFriendGame { get; private set; }
		
		public bool DanceWithDragonsEnabled => this.ExpansionFlags == IronGameConfiguration.Types.Expansions.DanceWithDragons;
		public bool FeastForCrowsEnabled => this.ExpansionFlags == IronGameConfiguration.Types.Expansions.FeastForCrows;
		/// <summary>
		/// This reads the configuration stored by the most recent UpdateWith, not a cached copy.
		/// </summary>
		public bool IsLiveGame => this.configuration.GameMode == GameConfiguration.Types.GameMode.Live;

		private GameConfiguration configuration;
		
		public GameDetailsComponent(long gameId, GameConfiguration configuration, bool inProgress)
		{
			this.InProgress = inProgress;
			UpdateWith(gameId, configuration);
		}

		/// <summary>
		/// When inProgress is null, the current InProgress is left as it is. This lets callers
		/// refresh the configuration without knowing the progress state.
		/// </summary>
		public void UpdateWith(long gameId, GameConfiguration configuration, bool? inProgress = null)
		{
			// The reference is replaced without calling markDirty, so a change that only affects
			// GameMode does not on its own make subscribers redraw IsLiveGame.
			this.configuration = configuration;
			if (inProgress != null && InProgress != inProgress)
			{
				InProgress = inProgress.Value;
				markDirty();
			}

			if (this.GameId != gameId)
			{
				this.GameId = gameId;
				markDirty();
			}

			if (this.GameName != configuration.Name)
			{
				this.GameName = configuration.Name;
				markDirty();
			}
			
			if (this.MinKarma != configuration.MinKarma)
			{
				this.MinKarma = configuration.MinKarma;
				markDirty();
			}

			if (this.MinRank != configuration.MinRankscore)
			{
				this.MinRank = configuration.MinRankscore;
				markDirty();
			}

			if (this.PlayerClock != configuration.Timeout)
			{
				this.PlayerClock = configuration.Timeout;
				markDirty();
			}

			if (this.Private != configuration.Private)
			{
				this.Private = configuration.Private;
				markDirty();
			}

			// The Data payload is decoded again on every call. The four fields below come from
			// this decoded message, not from the outer configuration.
			var ironConfiguration = IronGameConfiguration.Parser.ParseFrom(configuration.Data);
			if (TidesOfBattleOn != ironConfiguration.TidesOfBattle)
			{
				TidesOfBattleOn = ironConfiguration.TidesOfBattle;
				markDirty();
			}

			if (ExpansionFlags != ironConfiguration.ExpansionFlags)
			{
				ExpansionFlags = ironConfiguration.ExpansionFlags;
				markDirty();
			}

			if (IsFriendGame != ironConfiguration.IsFriendGame)
			{
				IsFriendGame = ironConfiguration.IsFriendGame;
				markDirty();
			}
			
			if (IsHouseSelectionEnabled != ironConfiguration.IsHouseSelectionEnabled)
			{
				IsHouseSelectionEnabled = ironConfiguration.IsHouseSelectionEnabled;
				markDirty();
			}
		}
	}
}
