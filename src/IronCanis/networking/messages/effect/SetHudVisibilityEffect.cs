namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The player HUD is shown.
	/// </summary>
	public class SetHudVisibilityEffect
	{
	}
}
