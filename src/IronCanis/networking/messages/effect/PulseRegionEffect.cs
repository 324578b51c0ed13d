using IronCanis.data;

namespace IronCanis.networking.messages.effect
{
	/// <summary>
	/// An area pulses to draw the eye.
	/// </summary>
	public class PulseRegionEffect
	{
		public IronNodeIndex Node;
	}
}
