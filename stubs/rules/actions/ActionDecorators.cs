// Stand-in for the rules engine's action decorators (Canis.actions): the decorated action and its event, kept, not run.
namespace Canis.actions
{
	public static class ActionDecorators
	{
		public class WhenOnceAction : Action
		{
			public readonly Action Action;
			public readonly events.Event Event;

			public WhenOnceAction(Action action, events.Event @event)
			{
				Action = action;
				Event = @event;
			}
		}

		// The action runs the first time the event happens.
		public static Action WhenOnce(Action action, events.Event @event)
		{
			return new WhenOnceAction(action, @event);
		}
	}
}
