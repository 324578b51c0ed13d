using Canis;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.networking.protobuf;

namespace IronCanis.match
{
	/// <summary>
	/// A seat of a match of this game: its name, house and, for the computer, its difficulty.
	/// </summary>
	public class IronPlayerMatchInitData : PlayerMatchInitData
	{
		public string Name;
		public FamilyHouses StartingHouse;
		public int Difficulty;
		public bool IsVassal;
		public IronAIPlayer.Types.Personality Personality;
		public float Trustworthiness;
		public float Agreeableness;

		/// <summary>
		/// A human player.
		/// </summary>
		public IronPlayerMatchInitData(string name, AccountID accountID)
		{
			Name = name;
			this.accountID = accountID;
			isHuman = true;
		}

		/// <summary>
		/// A computer player of that difficulty.
		/// </summary>
		public IronPlayerMatchInitData(int difficulty, AccountID accountID)
		{
			Difficulty = difficulty;
			this.accountID = accountID;
		}

		/// <summary>
		/// A computer player of that difficulty whose account is not known yet.
		/// </summary>
		public IronPlayerMatchInitData(int difficulty) : this(difficulty, null)
		{
		}

		/// <summary>
		/// A computer player that is a vassal, or not.
		/// </summary>
		public IronPlayerMatchInitData(bool isVassal)
		{
			IsVassal = isVassal;
		}

		public bool IsAI => !isHuman;
	}
}
