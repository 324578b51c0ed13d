using Canis.utils.ids;

namespace Canis
{
	/// <summary>
	/// A seat of a match: a human (with an account) or the computer.
	/// </summary>
	public class PlayerMatchInitData
	{
		public bool isHuman;
		public AccountID accountID;

		public PlayerMatchInitData Clone()
		{
			return (PlayerMatchInitData)MemberwiseClone();
		}
	}
}
