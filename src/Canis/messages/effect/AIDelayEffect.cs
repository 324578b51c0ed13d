namespace Canis.messages.effect
{
	/// <summary>
	/// A pause while the computer plays, longer for a greater magnitude.
	/// </summary>
	public class AIDelayEffect
	{
		public int DelayMagnitude;
	}
}
