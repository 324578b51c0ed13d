using Canis.attributes;
using IronCanis.data;
using IronCanis.data.attributes;

namespace IronCanis.match
{
	/// <summary>
	/// An entry of the game log, held as attributes (text, type, players, ...).
	/// </summary>
	public class GameLogMessage : MutableAttributes
	{
		/// <summary>
		/// The kind of entry; an entry without one counts as public.
		/// </summary>
		public LogTypes GetLogType()
		{
			return GetAttribute(IronAttributes.LogType).Value ?? LogTypes.Public;
		}
	}
}
