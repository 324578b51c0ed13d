using Canis.utils.localization;

namespace Networking.selection.targetinformation
{
	/// <summary>
	/// What the player must pick once an entity is chosen. Only Selected informations are offered.
	/// </summary>
	public abstract class TargetInformation
	{
		public bool Selected = true;
		public bool Forced;
		public LocalizableTextVariables Prompt;
	}
}
