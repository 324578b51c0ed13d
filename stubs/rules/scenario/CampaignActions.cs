// Stand-in for the rules engine's scripted tutorial and campaign rules (IronCanis.match.actions.Campaign): each
// scenario's rules are the engine's and are not rebuilt; the action only names them.
using Canis;
using Canis.actions;

namespace IronCanis.match.actions.Campaign
{
	public abstract class ScenarioRules : Action
	{
	}

	public class Tutorial01Actions : ScenarioRules { public Tutorial01Actions(Match match) { } }
	public class TutorialTwoWinGameAction : ScenarioRules { public TutorialTwoWinGameAction(Match match) { } }
	public class TutorialThreeActions : ScenarioRules { public TutorialThreeActions(Match match) { } }
	public class Campaign01Actions : ScenarioRules { public Campaign01Actions(Match match) { } }
	public class Campaign02Actions : ScenarioRules { public Campaign02Actions(Match match) { } }
	public class Campaign03Actions : ScenarioRules { public Campaign03Actions(Match match) { } }
	public class Campaign03Setup : ScenarioRules { public Campaign03Setup(Match match) { } }
	public class Campaign04Actions : ScenarioRules { public Campaign04Actions(Match match) { } }
	public class Campaign05Actions : ScenarioRules { public Campaign05Actions(Match match) { } }
	public class Campaign06Actions : ScenarioRules { public Campaign06Actions(Match match) { } }
	public class Campaign07Actions : ScenarioRules { public Campaign07Actions(Match match) { } }
	public class Campaign08Actions : ScenarioRules { public Campaign08Actions(Match match) { } }
	public class Campaign09Actions : ScenarioRules { public Campaign09Actions(Match match) { } }
	public class Campaign10Actions : ScenarioRules { public Campaign10Actions(Match match) { } }
	public class Campaign10Setup : ScenarioRules { public Campaign10Setup(Match match) { } }
}
