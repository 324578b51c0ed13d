using System;
using UnityEngine;
using UnityEngine.Events;

namespace solnerex.core.animation
{
	/// <summary>
	/// Named events set up in the scene; FireEvents invokes each one of that name.
	/// </summary>
	public class TriggeredEvents : MonoBehaviour
	{
		[Serializable]
		public class NamedEvent
		{
			public string Name;
			public UnityEvent Event = new UnityEvent();
		}

		[SerializeField]
		private NamedEvent[] events = new NamedEvent[0];

		public void FireEvents(string name)
		{
			foreach (NamedEvent namedEvent in events)
			{
				if (namedEvent.Name == name)
				{
					namedEvent.Event.Invoke();
				}
			}
		}
	}
}
