namespace Canis.actions
{
	/// <summary>
	/// A scripted step that the rules engine runs in a match (a scenario's rules).
	/// </summary>
	public abstract class Action
	{
	}
}
