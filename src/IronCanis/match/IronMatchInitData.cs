using System.Collections.Generic;
using System.Linq;
using Canis;
using Canis.utils.ids;

namespace IronCanis.match
{
	/// <summary>
	/// What a match of this game is started with: the scenario, the expansions in play, whether it
	/// resumes a saved state, and its seats (ironPlayers, also listed in players).
	/// </summary>
	public class IronMatchInitData : MatchInitData
	{
		public string scenarioID;
		public bool IsReconnect;
		public long CreatedBy;
		public bool FeastForCrows;
		public bool DanceWithDragons;
		public bool TidesOfBattle;
		public bool IsRanked;

		/// <summary>
		/// The castles a house must hold to win: the standard game's seven unless the match says otherwise.
		/// </summary>
		public int CastlesToWin = 7;

		/// <summary>
		/// An online game played live (turns on a clock), not by correspondence.
		/// </summary>
		public bool IsLiveGame;

		/// <summary>
		/// The game's actions as the client last held them, handed on when an online game reloads.
		/// </summary>
		public Google.Protobuf.Collections.RepeatedField<string> GameActionsSnapshot;
		public List<IronPlayerMatchInitData> ironPlayers = new List<IronPlayerMatchInitData>();

		/// <summary>
		/// The saved state to resume from (IsReconnect), as the rules engine wrote it.
		/// </summary>
		public byte[] ironGameState;

		public IronMatchInitData(GameID gameID) : base(gameID)
		{
		}

		public void AddIronPlayer(IronPlayerMatchInitData player)
		{
			ironPlayers.Add(player);
			players.Add(player);
		}

		public override MatchInitData Clone()
		{
			var clone = (IronMatchInitData)base.Clone();
			clone.ironPlayers = clone.players.OfType<IronPlayerMatchInitData>().ToList();
			return clone;
		}
	}
}
