// Stand-in for the rules engine's action that has the client restart the tutorial from its fixed state
// (gamelib.IronCanis.match.actions): kept, not run.
using Canis;
using Canis.actions;

namespace gamelib.IronCanis.match.actions
{
	public class RestoreGameToFixed : Action
	{
		public RestoreGameToFixed(Match match)
		{
		}
	}
}
