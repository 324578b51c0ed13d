using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace solnerex.core.endorsement
{
	/// <summary>
	/// Puts each request to its subscribed handlers in turn; a request any of them denies is denied.
	/// </summary>
	public class SubscribableEndorser<T> : MonoBehaviour where T : Request
	{
		private readonly List<IRequestHandler<T>> handlers = new List<IRequestHandler<T>>();

		public void Subscribe(IRequestHandler<T> handler)
		{
			handlers.Add(handler);
		}

		public void Unsubscribe(IRequestHandler<T> handler)
		{
			handlers.Remove(handler);
		}

		public IEnumerator Endorse(T request)
		{
			foreach (IRequestHandler<T> handler in handlers.ToArray())
			{
				yield return handler.Handle(request);
			}
		}
	}
}
