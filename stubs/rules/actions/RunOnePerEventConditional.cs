// Stand-in for the rules engine's action that runs one of its actions each time an event happens (YawpCanis.actions): kept, not run.
using System.Collections.Generic;
using Canis;

namespace YawpCanis.actions
{
	public class RunOnePerEventConditional : Canis.actions.Action
	{
		public readonly List<Canis.actions.Action> Actions;
		public readonly string EventID;

		public RunOnePerEventConditional(Match match, List<Canis.actions.Action> actions, string eventID)
		{
			Actions = actions;
			EventID = eventID;
		}
	}
}
