using Canis.entities;
using Canis.utils.ids;

namespace Canis.messages
{
	/// <summary>
	/// The whole state of a game: its players and its entity tree (rooted at the playmat).
	/// </summary>
	public class SerializedGameState : GameMessage
	{
		public AccountID[] PlayerAccounts;
		public SerializedEntity Entities;
	}
}
