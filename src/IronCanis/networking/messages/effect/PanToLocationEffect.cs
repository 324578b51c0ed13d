using IronCanis.data;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// The camera pans to an area.
	/// </summary>
	public class PanToLocationEffect
	{
		public IronNodeIndex Node;
	}
}
