namespace solnerex.core.match.subscriptions
{
	/// <summary>
	/// The framework's subscription type; the game only names it (the raid sequence imports it).
	/// </summary>
	public class Subscription
	{
	}
}
