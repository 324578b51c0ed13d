namespace Networking.selection.targetresponse
{
	/// <summary>
	/// The player's answer to one target information.
	/// </summary>
	public abstract class TargetResponse
	{
	}
}
