using System.Collections.Generic;
using Canis.utils.localization;
using Networking.selection.messages;

namespace IronCanis.networking.messages
{
	/// <summary>
	/// Pick units to move and where: each MoveKey is a set of units and the destinations they may
	/// take. IsInvalidLoc names why the last pick was refused.
	/// </summary>
	public class MoveSelectionRequired : SelectionMessage
	{
		public List<MoveKey> TargetMap = new List<MoveKey>();
		public LocalizableText IsInvalidLoc;
	}
}
