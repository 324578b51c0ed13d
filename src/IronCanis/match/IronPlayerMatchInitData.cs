using Canis;
using Canis.utils.ids;
using IronCanis.data;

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

		public bool IsAI => !isHuman;
	}
}
