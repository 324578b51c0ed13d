using IronCanis.data;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// A marker points at an area.
	/// </summary>
	public class ShowDoinkerEffect
	{
		public IronNodeIndex Node;
	}
}
