// Stand-in for the rules engine's named game event (Canis.events).
namespace Canis.events
{
	public class Event
	{
		public readonly string Name;

		public Event(string name)
		{
			Name = name;
		}
	}
}
