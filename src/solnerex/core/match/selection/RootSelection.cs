using System;
using System.Collections.Generic;
using Networking.selection.messages;
using Networking.selection.targetresponse;
using UnityEngine;

namespace solnerex.core.match.selection
{
	/// <summary>
	/// The root of an offer built from a selection message. Advance moves from the current node to
	/// the next one, or past the last node writes the response message through the factory's
	/// session writer; Cancel goes back up to the parent, or from the root itself sends the
	/// cancelled response.
	/// </summary>
	public abstract class RootSelection : SelectionNode, ISelectionRoot
	{
		protected readonly ISelectionNodeFactory factory;

		protected RootSelection(SelectionMessage message, ISelectionNodeFactory factory) : base(null, null, message.Prompt)
		{
			this.factory = factory;
		}

		public override ISelectionRoot Root => this;

		public ISelectionNode Current { get; private set; }

		public abstract int Counter { get; }

		public override string Kind => GetKind();

		protected abstract string GetKind();

		public event Action<ISelectionNode> OnChoiceEntered;

		public event Action OnSelectionSent;

		public override void Enter(bool fromCancel)
		{
			Current = this;
			base.Enter(fromCancel);
		}

		public void Advance()
		{
			var current = (SelectionNode)Current;
			if (!current.MayAdvance)
			{
				Debug.LogWarning($"Selection {Kind} may not advance from {current.Kind}");
				return;
			}
			ISelectionNode next = current.NodeToAdvanceTo();
			if (next != null)
			{
				moveTo(next, false);
			}
			else
			{
				send(false);
			}
		}

		public void Cancel()
		{
			if (!Current.MayCancel)
			{
				Debug.LogWarning($"Selection {Kind} may not cancel from {Current.Kind}");
				return;
			}
			if (Current == this)
			{
				send(true);
			}
			else
			{
				moveTo(Current.Parent, true);
			}
		}

		private void moveTo(ISelectionNode node, bool fromCancel)
		{
			Current = node;
			OnChoiceEntered?.Invoke(node);
			node.Enter(fromCancel);
		}

		private void send(bool cancelled)
		{
			factory.SessionWriter.Write(getResponseMessage(cancelled));
			OnSelectionSent?.Invoke();
		}

		protected abstract object getResponseMessage(bool cancelled);

		/// <summary>
		/// The responses of the target nodes from the root's child down to the current node.
		/// </summary>
		protected List<TargetResponse> getResponses()
		{
			var responses = new List<TargetResponse>();
			for (ISelectionNode node = Current; node != null && node != this; node = node.Parent)
			{
				if (node is TargetInfoNode targetNode)
				{
					responses.Insert(0, targetNode.Response);
				}
			}
			return responses;
		}
	}
}
