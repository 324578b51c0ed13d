using Networking.selection;

namespace solnerex.core.match.selection.messages
{
	/// <summary>
	/// Turns the rules engine's preference for a target into the strength it is hinted with.
	/// </summary>
	public static class TargetPreferenceConversion
	{
		public static TargetStrength PreferenceToStrength(int preference)
		{
			return preference > 0 ? TargetStrength.Strong : TargetStrength.Weak;
		}
	}
}
