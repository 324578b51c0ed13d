// Stand-in for the rules engine's turn set-up action (YawpCanis.actions): the actions for one player's turn, kept, not run.
using System.Collections.Generic;
using Canis;

namespace YawpCanis.actions
{
	public class ScenarioTurnSetup : Canis.actions.Action
	{
		public readonly List<Canis.actions.Action> Actions;
		public readonly int PlayerNum;
		public readonly int Turn;

		public ScenarioTurnSetup(Match match, List<Canis.actions.Action> actions, int playerNum, int turn)
		{
			Actions = actions;
			PlayerNum = playerNum;
			Turn = turn;
		}
	}
}
