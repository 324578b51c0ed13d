using System.Collections.Generic;
using Canis.utils.ids;

namespace Canis
{
	/// <summary>
	/// What a match is started with: its id, random seed, players and named options.
	/// </summary>
	public class MatchInitData
	{
		public GameID gameID;
		public int randomSeed;
		public List<PlayerMatchInitData> players = new List<PlayerMatchInitData>();
		public Dictionary<string, string> options = new Dictionary<string, string>();

		public MatchInitData(GameID gameID)
		{
			this.gameID = gameID;
		}

		public string ValueForOption(string key, string defaultValue)
		{
			return options.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public void AddOption(string key, string value)
		{
			options[key] = value;
		}

		/// <summary>
		/// A copy whose players and options can be changed without touching this one.
		/// </summary>
		public virtual MatchInitData Clone()
		{
			var clone = (MatchInitData)MemberwiseClone();
			clone.players = new List<PlayerMatchInitData>();
			foreach (PlayerMatchInitData player in players)
			{
				clone.players.Add(player.Clone());
			}
			clone.options = new Dictionary<string, string>(options);
			return clone;
		}
	}
}
