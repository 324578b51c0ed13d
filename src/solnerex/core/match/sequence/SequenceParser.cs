using System.Collections.Generic;
using Canis.messages.sequence;
using UnityEngine;

namespace solnerex.core.match.sequence
{
	/// <summary>
	/// Groups a game's message stream into elements: a message outside any sequence is an element
	/// of its own; a SequenceStarted opens a sequence that takes in what follows (nested sequences
	/// too) until its SequenceEnded. Count is the number of whole elements ready to be taken.
	/// </summary>
	public class SequenceParser
	{
		private readonly bool logMessages;
		private readonly Stack<SequenceElement> open = new Stack<SequenceElement>();
		private readonly Queue<SequenceElement> ready = new Queue<SequenceElement>();

		/// <param name="logMessages">Print each message as it comes in.</param>
		public SequenceParser(bool logMessages)
		{
			this.logMessages = logMessages;
		}

		public int Count => ready.Count;

		public void Enqueue(SequenceMessage message)
		{
			if (logMessages)
			{
				Debug.Log("SequenceParser: " + message.Msg);
			}
			switch (message.Msg)
			{
				case SequenceStarted started:
					open.Push(new SequenceElement(started));
					break;
				case SequenceEnded _:
					add(open.Pop());
					break;
				default:
					add(new SequenceElement(message.Msg));
					break;
			}
		}

		public SequenceElement Dequeue()
		{
			return ready.Dequeue();
		}

		private void add(SequenceElement element)
		{
			if (open.Count > 0)
			{
				open.Peek().Children.Add(element);
			}
			else
			{
				ready.Enqueue(element);
			}
		}
	}
}
