/*
 * Lets scenario scripts be built as a tree of components whose GetAction turns them into Canis
 * actions for a match. Groups gather the actions of their child components, skipping null,
 * inactive or disabled ones, and wrap them as a plain chain, a turn setup, a chain started once by
 * an event, or a run-one-per-event conditional. ScenarioCutScene is the leaf that shows a cut
 * scene by key.
 */
namespace cutscenes
{
	using System.Collections.Generic;
	using System.Text;
	using Canis;
	using Canis.actions;
	using IronCanis;
	using iron.match;
	using Logging;
	using UnityEngine;
	using YawpCanis.actions;

	public class ScenarioAction : MonoBehaviour
	{
		public bool disable;

		public virtual Action GetAction(Match match)
		{
			// Every concrete scenario component must override this, because the base throws.
			throw new System.Exception("Please override me!");
		}
	}

	public class ScenarioActionGroup : ScenarioAction
	{
		public List<ScenarioAction> scenarioActions;
		
		public override Action GetAction(Match match)
		{
			return new ChainedAction(match, this.GetActions(match));
		}

		protected List<Action> GetActions(Match match)
		{
			var actions = new List<Action>();
			// A disabled group returns an empty list; otherwise scenarioActions must be non-null.
			// activeSelf checks only the child's own flag, not its parents'.
			if (!this.disable)
			{
				foreach (var sa in this.scenarioActions)
				{
					if (sa == null || !sa.gameObject.activeSelf || sa.disable)
						continue;

					var a = sa.GetAction(match);
					actions.Add(a);
				}
			}

			return actions;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine(this.getHeader());
			if (this.scenarioActions != null)
			{
				foreach (var action in this.scenarioActions)
				{
					// Lists the same children GetActions would use, so the text matches what runs.
					if (action != null && action.gameObject.activeSelf && !action.disable)
						sb.AppendLine(action.ToString());
				}
			}

			return sb.ToString();
		}

		protected virtual string getHeader() { return this.GetType().ToString(); }
	}

	public class ScenarioActionGroupBase : ScenarioActionGroup
	{ }

	public class ScenarioCutScene : ScenarioAction
	{
		public string cutSceneKey;
		public override Action GetAction(Match match)
		{
			return new ShowCutSceneAction(match, this.cutSceneKey);
		}

		public override string ToString()
		{
			return "CutScene:" + cutSceneKey;
		}
	}

	public class ScenarioTurn : ScenarioActionGroup
	{
		public int playerNum;
		public int turn;

		public override Action GetAction(Match match)
		{
			return new ScenarioTurnSetup(match, this.GetActions(match), this.playerNum, this.turn);
		}
	}

	public class ScenarioIronPhaseNumber : ScenarioActionGroup
	{
		[SerializeField]
		private Phases phase;

		[SerializeField]
		private int turn;

		public override Action GetAction(Match match)
		{
			// The event name is the phase's enum member name, an underscore and the turn: turn 3
			// gives "<name>_3", and a phase value with no enum name gives "_3".
			return ActionDecorators.WhenOnce(base.GetAction(match), new Canis.events.Event(string.Format("{0}_{1}", System.Enum.GetName(typeof(Phases), this.phase), turn)));
		}

		protected override string getHeader() { return string.Format(this.GetType().ToString() + " event:{0}", string.Format("{0}_{1}", System.Enum.GetName(typeof(Phases), this.phase), turn)); }
	}

	public class ScenarioWhenOnce : ScenarioActionGroup
	{
		public string eventName;

		public override Action GetAction(Match match)
		{
			return ActionDecorators.WhenOnce(base.GetAction(match), new Canis.events.Event(this.eventName));
		}

		protected override string getHeader() { return string.Format(this.GetType().ToString() + " event:{0}", this.eventName); }
	}

	public class ScenarioRunOnePerEvent : ScenarioActionGroup
	{
		public string eventID;

		public override Action GetAction(Match match)
		{
			return new RunOnePerEventConditional(match, this.GetActions(match), this.eventID);
		}
	}
}
